/*
 * Schema node for a directional assignment: an Up command, a Down command and a sensitivity, held
 * in a Directional child of a programmable control. The static helpers find or create that child,
 * set or clear one direction and switch the control's role to directional. Save reads true only
 * when the node holds something other than defaults.
 */
using System;

namespace BraveRia.Schema.SD { 

	public class Directional : SchemaBase {
		public enum AxisDirection {
			None = 0,
			Up = 1,
			Down = 2,
		};

		#region Static Tag
		private static string s_tag = "directional";
		
		public static string StaticTag {
			get { return s_tag;	}		
		}
		#endregion
		
		#region Construction
		public Directional(Base parent) : base(parent) {
		}
		
		public static Directional CreateNode(Base parent) {
			return new Directional(parent);
		}
		#endregion
		
		#region Tag
		public override String Tag {
			get { return s_tag; }		
		}
		#endregion
		
		#region Save
		/// <summary>
		/// True only when the base flag is set and the node holds an Up or Down command or a
		/// sensitivity other than 1. Setting Save true on a node with all defaults still reads back
		/// false.
		/// </summary>
		public override bool Save {
			get { 
				if (base.Save == false) {
					return false;
				}
				if (Up != Guid.Empty || Down != Guid.Empty || Sensitivity != 1) {
					return true;
				}
				return false;
			}
			set {
				base.Save = value;
			}
		}
		#endregion

		#region Properties
		public Guid Up {
			get { return m_up; }
			set { m_up = value; }
		}
		
		public Guid Down {
			get { return m_down; }
			set { m_down = value; }
		}

		public uint Sensitivity {
			get { return m_sensitivity; }
			set { m_sensitivity = value; }
		}
		#endregion	

		#region Attributes
		private Guid m_up;
		private Guid m_down;
		private uint m_sensitivity = 1;

		protected override void Persist(IPersistAttributes stream, IMsgSink msgSink) {
			// Sensitivity is written as a decimal under the tag name itself. Up goes under
			// increment and Down under decrement.
			stream.PersistDecimal(this, Tag, ref m_sensitivity, 1);
			stream.Persist(this, "increment", ref m_up, Guid.Empty);
			stream.Persist(this, "decrement", ref m_down, Guid.Empty);
		}
		#endregion

		#region Support Methods

		/// <summary>
		/// Returns the first Directional among node's direct children, or null when there is none.
		/// </summary>
		public static Directional FindDirectionalNode(Base node) {
			Directional ret;
			
			ret = null;
			foreach (Base bb in node) {
				ret = bb as Directional;
				if (ret != null) {
					break;
				}
			}
			return ret;
		}
		
		public static bool AssignCommand(ControlProgrammable control, AxisDirection direction, Guid commandId) {
			Guid guid;
			Directional dir;

			guid = Guid.Empty;

			dir = FindDirectionalNode(control);				
			// The child is created before the direction is checked, so a None direction returns
			// false but leaves the new node in place.
			if (dir == null) {
				dir = CreateNode(control);
			}
			guid = commandId;
			switch (direction) {
			case AxisDirection.Up:
				dir.Up = guid;
				break;
			case AxisDirection.Down:
				dir.Down = guid;
				break;
			default:
				return false;
			}
			// Reached only for Up or Down. Clearing a command through RemoveCommand also sets the
			// role to directional and marks the node for saving.
			control.RoleType = PersistRole.EnumRoleType.RoleDirectional;
			dir.Save = true;
			return true;
		}

		public static bool RemoveCommand(ControlProgrammable control, AxisDirection direction) {
			return AssignCommand(control, direction, Guid.Empty);
		}
		
		public static Guid GetCommand(ControlProgrammable control, AxisDirection direction) {
			Guid guid;
			Directional dir;
			
			guid = Guid.Empty;
			
			dir = FindDirectionalNode(control);				
			if (dir == null) {
				return guid;
			}
			// Any direction other than Up or Down keeps Guid.Empty.
			switch (direction) {
			case AxisDirection.Up:
				guid = dir.Up;
				break;
			case AxisDirection.Down:
				guid = dir.Down;
				break;
			}
			return guid;
		}
		#endregion	
	}
}
