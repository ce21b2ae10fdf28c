/*
 * Schema node for the controllers element, a container that adds only its tag and a fixed save
 * flag.
 */
using System;

namespace BraveRia.Schema.SD { 
	public class ControllerList : SchemaBase {
		#region Static Tag
		private static string s_tag = "controllers";
		
		public static string StaticTag {
			get { return s_tag;	}		
		}
		#endregion
		
		#region Construction
		public ControllerList(Base parent) : base(parent) {
		}
		
		public static ControllerList CreateNode(Base parent) {
			return new ControllerList(parent);
		}
		#endregion
		
		#region Tag
		public override String Tag {
			get { return s_tag; }		
		}
		#endregion

		#region Save
		/// <summary>
		/// Fixed at true for every controller list, whereas ControlProgrammable computes this flag
		/// from its settings.
		/// </summary>
		protected override bool DontSaveIfNoChildrenMarkedAsSave {
			get { return true; }
		}
		#endregion
	}
}
