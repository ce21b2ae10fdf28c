namespace BraveRia.Schema.SD
{
	/// <summary>
	/// Summary description for SchemaBase.
	/// </summary>
	public abstract class SchemaBase : Base
	{
		protected SchemaBase(Base parent) :
			base(parent) { }

		/// <summary>
		/// Every node in this namespace shares the one SD schema instance.
		/// </summary>
		public override ISchema Schema
		{
			get
			{
				return BraveRia.Schema.SD.Schema.Instance;
			}
		}
	}
}
