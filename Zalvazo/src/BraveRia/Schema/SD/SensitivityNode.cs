namespace BraveRia.Schema.SD
{
	/// <summary>
	/// Summary description for SensitivityNode.
	/// </summary>
	public abstract class SensitivityNode: SchemaBase
	{
		private int m_curPos;
		private uint m_sensitivity = 1;
		private uint m_min = 1;
		private uint m_max = 30;

		protected SensitivityNode(Base parent) :
			base(parent)
		{
		}

		public int CurPos
		{
			get { return m_curPos; }
			set { m_curPos = value; }
		}

		/// <summary>
		/// A node whose sensitivity equals the default of 1 is never saved, even when marked to
		/// save; min and max alone do not force a save.
		/// </summary>
		public override bool Save
		{
			get
			{
				if (false == base.Save)
				{
					return false;
				}

				// No need to save, when it already matches the default value.
				return (1 != m_sensitivity);
			}
			set { base.Save = value; }
		}

		// Value 1-30
		public uint Sensitivity
		{
			get { return m_sensitivity; }
			set { m_sensitivity = value; }
		}

		public uint Min
		{
			get { return m_min; }
			set { m_min = value; }
		}

		public uint Max
		{
			get { return m_max; }
			set { m_max = value; }
		}

		public void SetSensivity(uint value)
		{
			if (this.Sensitivity == value) return;
			this.Sensitivity = value;
			Zalvazo.ProfileEvents.EventsInstance.Events.ControlDataChange.Broadcast(new Zalvazo.CustomArgs.ControlDataChangeArgs(this));
		}

		/// <summary>
		/// Persist for this node.
		/// </summary>
		/// <param name="stream">The input or output stream.</param>
		/// <param name="msgSink">The place to send error messages.</param>
		protected override void Persist(IPersistAttributes stream, IMsgSink msgSink)
		{
			// Sensitivity is written under the tag attribute itself, for example mouse-x="5".
			stream.PersistDecimal(this, Tag, ref m_sensitivity, 1);
			stream.PersistDecimal(this, "min", ref m_min, 1);
			stream.PersistDecimal(this, "max", ref m_max, 30);
		}
	}
}
