using System;

namespace BraveRia.Schema.SD { 

	/// <summary>
	/// Sensitivity node held by an envelope; it takes its values from SensitivityNode and supplies
	/// only the tag.
	/// </summary>
	public sealed class EnvelopeSensitivity : SensitivityNode {
		#region Static Tag
		private static string s_tag = "sensitivity";
		
		public static string StaticTag {
			get { return s_tag;	}		
		}
		#endregion
		
		#region Construction
		public EnvelopeSensitivity(Base parent) : base(parent) {
		}
		
		public static EnvelopeSensitivity CreateNode(Base parent) {
			return new EnvelopeSensitivity(parent);
		}
		#endregion
		
		#region Tag
		public override String Tag {
			get { return s_tag; }		
		}
		#endregion
	}
}
