/*
 * Schema node for one mouse axis, a ControlProgrammable with its own tag. ControlMousePointer
 * finds these children by Hid to read and set per-axis sensitivity, limits and envelope type.
 */
using System;

namespace BraveRia.Schema.SD { 

	public sealed class ControlMouseAxis : ControlProgrammable {
		#region Static Tag
		private static string s_tag = "mouseaxis";
		
		public static string StaticTag {
			get { return s_tag;	}		
		}
		#endregion
		
		#region Construction
		public ControlMouseAxis(Base parent) : base(parent) {
		}
		
		public static ControlMouseAxis CreateNode(Base parent) {
			return new ControlMouseAxis(parent);
		}
		#endregion
		
		#region Tag
		public override String Tag {
			get { return s_tag; }		
		}
		#endregion
	}
}
