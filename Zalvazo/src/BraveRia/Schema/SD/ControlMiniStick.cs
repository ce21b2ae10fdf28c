/*
 * Schema node for a mini stick control: a NodeControl that reports itself as not programmable and
 * adds nothing else.
 */
using System;

namespace BraveRia.Schema.SD { 

	public sealed class ControlMiniStick : NodeControl {
		#region Static Tag
		private static string s_tag = "ministick";
		
		public static string StaticTag {
			get { return s_tag;	}		
		}
		#endregion
		#region Construction
		public ControlMiniStick(Base parent) : base(parent) {
		}
		
		public static ControlMiniStick CreateNode(Base parent) {
			return new ControlMiniStick(parent);
		}
		#endregion
		
		#region Tag
		public override String Tag {
			get { return s_tag; }		
		}
		#endregion

		#region Programable
		/// <summary>
		/// Fixed at false. This class derives from NodeControl, not ControlProgrammable, so it has
		/// no role, mapping or envelope settings.
		/// </summary>
		public override bool Programable {
			get { return false; }
		}
		#endregion
	}
}
