/*
 * Schema node for a pedal mapping holding gas and brake target values. The class has no access
 * modifier, so it is internal to its assembly.
 */
using System;

namespace BraveRia.Schema.SD { 

	class MapPedal : MappingBase {
		#region Static Tag
		private static string s_tag = "map-pedal";
		
		public static string StaticTag {
			get { return s_tag;	}		
		}
		#endregion
		
		#region Construction
		public MapPedal(Base parent) : base(parent) {
		}
		
		public static MapPedal CreateNode(Base parent) {
			return new MapPedal(parent);
		}
		#endregion
		
		#region Tag
		public override String Tag {
			get { return s_tag; }		
		}
		#endregion
		
		#region Properties
		public uint Gas {
			get { return m_gas; }
			set { m_gas = value; }
		}
		
		public uint Brake {
			get { return m_brake; }
			set { m_brake = value; }
		}
		#endregion
		
		#region Attributes
		uint m_gas;
		uint m_brake;
		
		/// <summary>
		/// Gas goes under gas and Brake under brake, each with 0 as default. These are the only
		/// attributes written.
		/// </summary>
		protected override void Persist(IPersistAttributes stream, IMsgSink msgSink) {
			stream.Persist(this, "gas", ref m_gas, 0);
			stream.Persist(this, "brake", ref m_brake, 0);
		}
		#endregion
	}
}
