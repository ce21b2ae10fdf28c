namespace BraveRia.Schema.SD
{
    using System;
	using System.Collections;

    /// <summary>
	/// Summary description for Shift.
    /// </summary>
    public class Shift: SchemaBase
    {
		/// <summary>
		/// Maps the stored "used" text to EnumUsedType. Order matters: UsedFalse=0, UsedAlways=1,
		/// UsedTrue=2.
		/// </summary>
		private class CUsedTypeValues: ValidUInt32StringPairs
		{
			public CUsedTypeValues()
			{
				Add((uint)EnumUsedType.UsedFalse, "false");
				Add((uint)EnumUsedType.UsedAlways, "always");
				Add((uint)EnumUsedType.UsedTrue, "true");
			}
		} 

		private enum EnumUsedType
		{
			UsedFalse = 0,
			UsedAlways,
			UsedTrue,
		} 

		private static string s_tag = "shift";
		public static string StaticTag { get { return s_tag; } }
		public override string Tag { get { return s_tag; } }

		private static CUsedTypeValues s_usedType = new CUsedTypeValues();

		private string m_name;
		private Guid m_guid = Guid.Empty;
		public ArrayList Controls = new ArrayList();
		private Guid m_fallback = Guid.Empty;

		private uint m_usedType = (uint)EnumUsedType.UsedTrue;

		public Shift(Base parent) :
			base(parent)
		{
		}

		public static Shift CreateNode(Base parent)
		{
			return new Shift(parent);
		}

		/// <summary>
		/// Throws NullReferenceException when the shift has no assignment list; Index counts
		/// children of that list.
		/// </summary>
		public NodeControl GetChildControl(int Index)
		{
			return ((AssignmentList)FindChildRecursive(AssignmentList.StaticTag)).GetChild(Index) as NodeControl;
		}

		public Guid Guid
		{
			get { return m_guid; }
			set { m_guid = value; }
		}

        public Guid Fallback
        {
			get { return m_fallback; }
			set { m_fallback = value; }
        }

		public string Name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		/// <summary>
		/// Persist for this node.
		/// </summary>
		/// <param name="stream">The input or output stream.</param>
		/// <param name="msgSink">The place to send error messages.</param>
		protected override void Persist(IPersistAttributes stream, IMsgSink msgSink)
		{
			stream.Persist(this, Tag, ref m_guid, Guid.Empty);

			stream.Persist(this, "fallback", ref m_fallback, Guid.Empty);

			stream.Persist(this, "name", ref m_name, null);

			stream.Persist(this, "used", (IValidUInt32StringPairs)s_usedType, ref m_usedType, (uint)EnumUsedType.UsedTrue);
		}

		public bool GotFallback
		{
			get
			{
				// A fallback that points to the shift itself counts as having no fallback, the
				// same as an empty guid.
				return ((m_fallback != Guid.Empty) && (m_fallback != m_guid));
			}
		}

		public override string ToString()
		{
			return m_name;
		}

		/// <summary>
		/// True when the selection set has no ButtonHid in any ButtonCombo, or when the shift has
		/// no selection set at all.
		/// </summary>
		public bool Unshifted()
		{
			SelectionSet selectionSet = FindChild(SelectionSet.StaticTag) as SelectionSet;
			if (null != selectionSet)
			{
				ButtonCombo buttonCombo;
				foreach (Base node in selectionSet)
				{
					buttonCombo = node as ButtonCombo;
					if (null != buttonCombo)
					{
						foreach (Base form in buttonCombo)
						{
							if (form is ButtonHid)
							{
								return false;
							}
						}
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Searches the shift's assignment list for the node of a HID.
		/// </summary>
		/// <param name="hid"> The HID ID</param>
		/// <returns> The HID node, or null </returns>
		public BaseHid FindHid(uint hid)
		{
			// Only the first AssignmentList child is searched; a null from it ends the search.
			foreach (Base layerNode in this)
			{
				AssignmentList assignmentList = layerNode as AssignmentList;
				if (null != assignmentList)
				{
					return BaseHid.FindHid(hid, assignmentList);
				}
			}

			return null;
		}

		public NodeControl FindControl(uint hid)
		{
			foreach (Base layerNode in this)
			{
				AssignmentList assignmentList = layerNode as AssignmentList;
				if (null != assignmentList)
				{
					return NodeControl.FindControl(hid, assignmentList);
				}
			}

			return null;
		}

        /// <summary>
        /// Set or clear the shift command
        /// </summary>
        /// <param name="commandNode"> The command to assign, or null to clear it.</param>
		public void AssignShiftCommand(Command commandNode)
		{
			// A new ShiftCommand is marked to save so it is written out. A null command removes
			// the node by detaching it from its parent.
			ShiftCommand shiftCommand = FindChild(ShiftCommand.StaticTag) as ShiftCommand;
			if (commandNode != null)
			{
				if (null == shiftCommand)
				{
					shiftCommand = ShiftCommand.CreateNode(this);
					shiftCommand.Save = true;
				}
				shiftCommand.CommandNode = commandNode;
			}
			else
			{
				if (null != shiftCommand)
				{
					shiftCommand.Parent = null;
				}
			}
		}

        /// <summary>
        /// Set or clear the shift command
        /// </summary>
        /// <param name="guid"> The command guid, or Guid.Empty to clear it.</param>
		public void AssignShiftCommand(Guid guid)
		{
			ShiftCommand shiftCommand = FindChild(ShiftCommand.StaticTag) as ShiftCommand;
			if (guid != Guid.Empty)
			{
				if (null == shiftCommand)
				{
					shiftCommand = ShiftCommand.CreateNode(this);
					shiftCommand.Save = true;
				}
				shiftCommand.Command = guid;
			}
			else
			{
				if (null != shiftCommand)
				{
					shiftCommand.Parent = null;
				}
			}
		}
    }
}
