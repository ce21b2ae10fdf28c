/*
 * Schema node for a hat mapping holding horizontal and vertical target values, each persisted as
 * its own attribute with 0 as default.
 */
using System;

namespace BraveRia.Schema.SD { 

	public sealed class MapHat : MappingBase {
		#region Static Tag
		private static string s_tag = "map-hat";
		
		public static string StaticTag {
			get { return s_tag;	}		
		}
		#endregion
		
		#region Construction
		public MapHat(Base parent) : base(parent) {
		}
		
		public static MapHat CreateNode(Base parent) {
			return new MapHat(parent);
		}
		#endregion
		
		#region Tag
		public override String Tag {
			get { return s_tag; }		
		}
		#endregion
		
		#region Properties
		public uint Horz {
			get { return m_horz; }
			set { m_horz = value; }
		}
		
		public uint Vert {
			get { return m_vert; }
			set { m_vert = value; }
		}
		#endregion
		
		#region Attributes
		uint m_horz;
		uint m_vert;
		
		/// <summary>
		/// Horz goes under horz and Vert under vert. Nothing else is persisted and base.Persist is
		/// not called.
		/// </summary>
		protected override void Persist(IPersistAttributes stream, IMsgSink msgSink) {
			stream.Persist(this, "horz", ref m_horz, 0);
			stream.Persist(this, "vert", ref m_vert, 0);
		}
		#endregion
	}
}
