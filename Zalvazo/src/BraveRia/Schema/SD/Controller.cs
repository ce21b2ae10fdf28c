/*
 * Schema node for a controller, persisting a Guid under the controller tag name and a group name.
 * ToString lists the short names of its Member children. A static search returns the first
 * controller in a tree with a given Guid.
 */
using System;

namespace BraveRia.Schema.SD { 

	public class Controller : SchemaBase {
		#region Static Tag
        private static string s_tag = "controller";

		public static string StaticTag {
			get { return s_tag;	}		
		}
		#endregion
		
		#region Construction
		public Controller(Base parent) : base(parent) {
		}
		
		public static Controller CreateNode(Base parent) {
			return new Controller(parent);
		}
		#endregion
		
		#region Tag
		public override String Tag {
			get { return s_tag; }		
		}
		#endregion

		#region Properties
		/// <summary>
		/// The group of controls that controls one part of the sim.
		/// </summary>
		public string Group {
			get { return m_group; }
			set { m_group = value; }
		}
		/// <summary>
		/// Guid of the controller on which this was based.
		/// </summary>
		public System.Guid Guid {
			get { return m_guid; }
			set { m_guid = value; }
		}
		#endregion
		
		#region Attributes / Persist
		private Guid m_guid = Guid.Empty;
		private string m_group;
		
		protected override void Persist(IPersistAttributes stream, IMsgSink msgSink) {
			stream.Persist(this, Tag, ref m_guid, Guid.Empty);
			stream.Persist(this, "group", ref m_group, null);
		}
		#endregion

		#region Support Methods
		/// <summary>
		/// Rebuilds the name field on every call. Group "G" with Member children "A" and "B" gives
		/// "G (A, B)". Non-Member children are skipped, so children with no Member give "G ()", and
		/// no children gives just "G".
		/// </summary>
		public override string ToString() {
			name = m_group;
			
			if (HasChildren) {
				name += " (";
				bool first = true;

				foreach(Base node in this) {
					Member member;

					member = node as Member;
					if (member != null) {
						if (first) {
							first = false;
						} else {
							name += ", ";
						}
						name += member.ShortName;
					}
				}
				name += ")";
			}

			return name;
		}
        private string name;
                
		/// <summary>
		/// Keeps the Guid and the result in fields because the EnumNodes callback receives only the
		/// node. Find clears m_controller before and after each search.
		/// </summary>
		class FindFirstFromGuid {
			Guid m_guid;
			Controller m_controller;
		
			public Controller Find(Base root, Guid gd) {
				m_guid = gd;
				m_controller = null;
				EnumNodes enumerator;
				enumerator = new EnumNodes();
				enumerator.Enum(root, EnumFindFirstContollerFromGuid);
				Controller ret;
				ret = m_controller;
				m_controller = null;
				return ret;
			}
			
			EnumNodesState EnumFindFirstContollerFromGuid(Base node) {
				EnumNodesState ret;
				ret = EnumNodesState.Continue;
				Controller controller;
				controller = node as Controller;
				if (controller != null && m_guid == controller.Guid) {
					m_controller = controller;
					// QuitEarly ends the enumeration at the first controller whose Guid matches.
					ret = EnumNodesState.QuitEarly;
				}
				return ret;
			}
		}
		static FindFirstFromGuid s_findFirstFromGuid;
		
		/// <summary>
		/// The search object is created on first use and shared by every later call.
		/// </summary>
		public static Controller FindController(Base root, Guid gd) {
			if (s_findFirstFromGuid == null) {
				s_findFirstFromGuid = new FindFirstFromGuid();
			}
			return s_findFirstFromGuid.Find(root, gd);
		}
		#endregion
	}
}
