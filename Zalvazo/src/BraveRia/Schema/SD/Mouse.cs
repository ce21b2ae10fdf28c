/*
 * Defines schema nodes for mouse pointer settings: one node with a sensitivity, a min and a max
 * for each axis, and two per-axis nodes that take their data, saving and persisting from
 * SensitivityNode and differ only in tag. The SetXSensivity and SetYSensivity methods broadcast a
 * control-data-change event after a real change, so listeners learn of the edit. Plain property
 * setters change the value without any event.
 */
namespace BraveRia.Schema.SD
{
	/// <summary>
	/// Summary description for Mouse.
	/// </summary>
	public sealed class Mouse: SchemaBase, IMousePointer
	{
		private static string s_tag = "mouse";
		public static string StaticTag { get { return s_tag; } }

		/// <summary>
		/// This is not persisted by itself: on a read it is copied from the x sensitivity.
		/// </summary>
		private int m_middleHandlePosition = 1;

		private uint m_x_sensitivity = 1;
		private uint m_y_sensitivity = 1;
		private uint m_x_min = 1;
		private uint m_x_max = 30;
		private uint m_y_min = 1;
		private uint m_y_max = 30;

		public Mouse(Base parent) :
			base(parent)
		{
		}

		public int MiddleHandlePosition
		{
			get { return m_middleHandlePosition; }
			set { m_middleHandlePosition = value; }
		}

		public override string		Tag { get { return s_tag; } }

		public uint XSensitivity
		{
			get { return m_x_sensitivity; }
			set { m_x_sensitivity = value; }
		}

		public uint YSensitivity
		{
			get { return m_y_sensitivity; }
			set { m_y_sensitivity = value; }
		}

		public uint XMin
		{
			get { return m_x_min; }
			set { m_x_min = value; }
		}

		public uint XMax
		{
			get { return m_x_max; }
			set { m_x_max = value; }
		}

		public uint YMin
		{
			get { return m_y_min; }
			set { m_y_min = value; }
		}
		public uint YMax
		{
			get { return m_y_max; }
			set { m_y_max = value; }
		}

		public static Mouse CreateNode(Base parent)
		{
			return new Mouse(parent);
		}

		/// <summary>
		/// The broadcast happens only when the value differs, so setting the same sensitivity twice
		/// raises one event. Set XSensitivity directly to change the value without notifying.
		/// </summary>
		public void SetXSensivity(uint value)
		{
			if (this.XSensitivity == value) return;
			this.XSensitivity = value;
			Zalvazo.ProfileEvents.EventsInstance.Events.ControlDataChange.Broadcast(new Zalvazo.CustomArgs.ControlDataChangeArgs(this));
		}

		public void SetYSensivity(uint value)
		{
			if (this.YSensitivity == value) return;
			this.YSensitivity = value;
			Zalvazo.ProfileEvents.EventsInstance.Events.ControlDataChange.Broadcast(new Zalvazo.CustomArgs.ControlDataChangeArgs(this));
		}

		/// <summary>
		/// Persist for this node.
		/// </summary>
		/// <param name="stream">The input or output stream.</param>
		/// <param name="msgSink">The place to send error messages.</param>
		protected override void Persist(IPersistAttributes stream, IMsgSink msgSink)
		{
			// The defaults are 1 for sensitivity and min and 30 for max, the same as the field
			// initialisers, so a node read without an attribute keeps its starting values.
			stream.PersistDecimal(this, "x-sensitivity", ref m_x_sensitivity, 1);

			if (stream.IsReading)
			{
				// This must follow the x-sensitivity read so that it takes the value just loaded:
				// x-sensitivity 12 gives handle position 12. Placed before the read, it would copy
				// the old value.
				m_middleHandlePosition = (int)m_x_sensitivity;
			}
			stream.PersistDecimal(this, "x-min", ref m_x_min, 1);
			stream.PersistDecimal(this, "x-max", ref m_x_max, 30);
			stream.PersistDecimal(this, "y-sensitivity", ref m_y_sensitivity, 1);
			stream.PersistDecimal(this, "y-min", ref m_y_min, 1);
			stream.PersistDecimal(this, "y-max", ref m_y_max, 30);
		}
	}

	/// <summary>
	/// Only the tag differs from MouseY; sensitivity, min, max and the rule that skips saving at
	/// sensitivity 1 all come from SensitivityNode.
	/// </summary>
	public sealed class MouseX: SensitivityNode
	{
		private static string s_tag = "mouse-x";
		public static string StaticTag { get { return s_tag; } }

		public MouseX(Base parent) :
			base(parent)
		{
		}

		public static MouseX CreateNode(Base parent)
		{
			return new MouseX(parent);
		}

		public override string Tag { get { return s_tag; } }
	}

	public sealed class MouseY: SensitivityNode
	{
		private static string s_tag = "mouse-y";
		public static string StaticTag { get { return s_tag; } }

		public MouseY(Base parent) :
			base(parent)
		{
		}

		public static MouseY CreateNode(Base parent)
		{
			return new MouseY(parent);
		}

		public override string Tag { get { return s_tag; } }
	}
}
