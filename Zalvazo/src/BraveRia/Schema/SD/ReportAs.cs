namespace BraveRia.Schema.SD
{
	/// <summary>
	/// Summary description for ReportAs.
	/// </summary>
	public sealed class ReportAs: SchemaBase
	{
		private static string s_tag = "report-as";
		public static string StaticTag { get { return s_tag; } }
		public override string Tag { get { return s_tag; } }

		/// <summary>
		/// Stored under the node's own tag attribute; 0 is the default and is left out on write.
		/// </summary>
		private uint m_hid;

		public ReportAs(Base parent) :
			base(parent)
		{
		}

		public static ReportAs CreateNode(Base parent)
		{
			return new ReportAs(parent);
		}

		public uint Hid
		{
			get { return m_hid; }
			set { m_hid = value; }
		}

		/// <summary>
		/// Persist for this node.
		/// </summary>
		/// <param name="stream">The input or output stream.</param>
		/// <param name="msgSink">The place to send error messages.</param>
		protected override void Persist(IPersistAttributes stream, IMsgSink msgSink)
		{
			stream.Persist(this, Tag, ref m_hid, 0);
		}
	}
}
