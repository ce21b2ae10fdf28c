/*
 * Gives every node derived from SchemaBase the shared SD schema instance.
 */
using BraveRia;

namespace BraveRia.Schema.SD
{
	public abstract class SchemaBase : Base
	{
		#region ctor
		protected SchemaBase( Base parent )
			: base( parent )
		{
		}
		#endregion
		#region ISchema override
		public override ISchema Schema {
			get { return BraveRia.Schema.SD.Schema.Instance; }
		}
		#endregion
	}
}
