/*
 * An event node holding a string value and a type guid, with the type defaulting to
 * MagicBusEvents.AppLaunch. It persists the string under "string", plus the type and the time
 * field inherited from Event.
 */
namespace BraveRia.Schema.SD
{
	using Zalvazo.Devices;
	using System;

	/// <summary>
	/// Summary description for StringAction.
	/// </summary>
	public class StringAction: Event
	{
		private static string s_tag = "string";
		public static string StaticTag { get {return s_tag;} }
		public override string Tag { get {return s_tag;} }

        public static class Types
        {
            /// <summary>
            /// These are static fields, not constants: they take their values from MagicBusEvents
            /// when Types is first used.
            /// </summary>
            public static Guid ShellExec = MagicBusEvents.AppLaunch;
            public static Guid GenericEvent = MagicBusEvents.GenericEvent;
        }

        private Guid m_type = Types.ShellExec;
        private string m_value;

		public StringAction(Base parent) :
			base(parent)
		{
		}

		public static StringAction CreateNode(Base parent)
		{
			return new StringAction(parent);
		}

        public Guid Type
        {
            get { return m_type; }
            set { m_type = value; }
        }

        public string Data
        {
            get { return m_value; }
            set { m_value = value; }
        }

		#region Persist

		protected override void Persist(IPersistAttributes stream, IMsgSink msgSink)
		{
            // Using StaticTag rather than Tag means a subclass that overrides Tag still writes its
            // value under "string".
            stream.Persist(this, StaticTag, ref m_value, string.Empty);

            stream.Persist(this, "type", ref m_type, Types.ShellExec);

            stream.Persist(this, "time", ref m_time, 0);

		}

		#endregion
	}
}
