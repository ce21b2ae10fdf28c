namespace BraveRia.Schema.SD
{
	/// <summary>
	/// Summary description for ShiftCommand.
	/// </summary>
	public sealed class ShiftCommand: NodeCommandAssignment
	{
		private static string s_tag = "shiftcommand";
		public static string StaticTag { get { return s_tag; } }
		public override string Tag { get { return s_tag; } }

		public ShiftCommand(Base parent) :
			base(parent)
		{
		}

		public static ShiftCommand CreateNode(Base parent)
		{
			return new ShiftCommand(parent);
		}

		/// <summary>
		/// Persist for this node.
		/// </summary>
		/// <param name="stream">The input or output stream.</param>
		/// <param name="msgSink">The place to send error messages.</param>
		protected override void Persist(IPersistAttributes stream, IMsgSink msgSink)
		{
			stream.Persist(this, Tag, ref m_command, System.Guid.Empty);

			stream.Persist(this, "parameter", ref m_parameter, 0);
		}
	}
}
