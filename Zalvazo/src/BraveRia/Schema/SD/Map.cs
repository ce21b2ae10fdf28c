/*
 * Schema node for a single mapping target value, a MappingBase subclass persisted under its own
 * tag name.
 */
using System;

namespace BraveRia.Schema.SD { 

	public sealed class Map : MappingBase {
		#region Static Tag
		private static string s_tag = "map";
		
		public static string StaticTag {
			get { return s_tag;	}		
		}
		#endregion
		
		#region Construction
		public Map(Base parent) : base(parent) {
		}
		
		public static Map CreateNode(Base parent) {
			return new Map(parent);
		}
		#endregion
		
		#region Tag
		public override String Tag {
			get { return s_tag; }		
		}
		#endregion
		
		#region Properties
		public uint To {
			get { return m_to; }
			set { m_to = value; }
		}
		#endregion
		
		#region Attributes
		uint m_to;
		
		/// <summary>
		/// The target value is the only attribute, written under the tag name map with 0 as
		/// default.
		/// </summary>
		protected override void Persist(IPersistAttributes stream, IMsgSink msgSink) {
			stream.Persist(this, Tag, ref m_to, 0);
		}
		#endregion
	}
}
