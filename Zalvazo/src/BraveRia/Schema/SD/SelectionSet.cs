/*
 * Holds the button combos that a shift is matched against. Shift and ShiftList read its
 * ButtonCombo children and their ButtonHid entries.
 */
namespace BraveRia.Schema.SD
{
	/// <summary>
	/// Summary description for SelectionSet.
	/// </summary>
	public sealed class SelectionSet: SchemaBase
	{
		private static string s_tag = "selectionset";
		public static string StaticTag { get { return s_tag; } }
		public override string Tag { get { return s_tag; } }

		public SelectionSet(Base parent) :
			base(parent)
		{
		}

		public static SelectionSet CreateNode(Base parent)
		{
			return new SelectionSet(parent);
		}

		protected override bool DontSaveIfNoChildrenMarkedAsSave { get { return true; } }
	}
}
