/*
 * Schema node for a slider control: a NodeControl that reports itself as not programmable and adds
 * nothing else.
 */
using System;

namespace BraveRia.Schema.SD { 

	public sealed class ControlSlider : NodeControl {
		#region Static Tag
		private static string s_tag = "slider";
		
		public static string StaticTag {
			get { return s_tag;	}		
		}
		#endregion
		#region Construction
		public ControlSlider(Base parent) : base(parent) {
		}
		
		public static ControlSlider CreateNode(Base parent) {
			return new ControlSlider(parent);
		}
		#endregion
		
		#region Tag
		public override String Tag {
			get { return s_tag; }		
		}
		#endregion

		#region Programable
		/// <summary>
		/// Fixed at false. This class is not a ControlProgrammable, so it has no role, mapping or
		/// envelope settings.
		/// </summary>
		public override bool Programable {
			get { return false; }
		}
		#endregion
	}
}
