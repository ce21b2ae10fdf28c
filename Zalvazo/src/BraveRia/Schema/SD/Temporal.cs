/*
 * A schema node holding a time, a command guid and a parameter. Each is persisted as its own
 * attribute with 0 or Guid.Empty as the default, so an absent attribute reads back as that zero
 * value.
 */
namespace BraveRia.Schema.SD
{
	using System;

	/// <summary>
	/// Summary description for Temporal.
	/// </summary>
	public class Temporal: SchemaBase
	{
		private static string s_tag = "temporal";
		public static string StaticTag { get { return s_tag; } }
		public override string Tag { get { return s_tag; } }

		private uint m_time;
		private Guid m_command;
		private uint m_parameter;

		public Temporal(Base parent) :
			base(parent)
		{
		}

		public static Temporal CreateNode(Base parent)
		{
			return new Temporal(parent);
		}

		public uint Time
		{
			get { return m_time; }
			set { m_time = value; }
		}

		public Guid Command
		{
			get { return m_command; }
			set { m_command = value; }
		}

		public uint Parameter
		{
			get { return m_parameter; }
			set { m_parameter = value; }
		}

		protected override void Persist(IPersistAttributes stream, IMsgSink msgSink)
		{
			// Unlike nodes that store their main value under Tag, every attribute name here is a
			// fixed string.
			stream.Persist(this, "time", ref m_time, 0);

			stream.Persist(this, "command", ref m_command, System.Guid.Empty);

			stream.Persist(this, "parameter", ref m_parameter, 0);
		}
	}
}
