/*
 * Schema node for the controls element, holding NodeControl children in a public list.
 */
using System;
using System.Collections.Generic;

namespace BraveRia.Schema.SD { 
	public class ControlList : SchemaBase {
		#region Static Tag
		private static string s_tag = "controls";
		
		public static string StaticTag {
			get { return s_tag;	}		
		}
		#endregion
		
		#region Construction
		public ControlList(Base parent) : base(parent) {
		}
		
		public static ControlList CreateNode(Base parent) {
			return new ControlList(parent);
		}
		#endregion
		
		#region Tag
		public override String Tag {
			get { return s_tag; }		
		}
		#endregion
		
		#region Save
		/// <summary>
		/// Fixed at true for every control list, whereas ControlProgrammable computes this flag
		/// from its settings.
		/// </summary>
		protected override bool DontSaveIfNoChildrenMarkedAsSave {
			get { return true; }
		}
		#endregion	

		#region Children
		/// <summary>
		/// Public and created empty. Nothing in this class fills it, so callers add and read
		/// controls directly.
		/// </summary>
		public List<NodeControl>  Controls = new List<NodeControl>();
		#endregion	
	}
}
