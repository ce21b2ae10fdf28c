/*
 * Schema node for a hat control: a programmable control with a way count of 9 or 5 and a test for
 * one fixed Hid value. The way count is read and written only while the node sits in a control
 * list.
 */
using System;

namespace BraveRia.Schema.SD { 

	public sealed class ControlHat : ControlProgrammable {
		
		#region Static Tag
		private static string s_tag = "hat";
		
		public static string StaticTag {
			get { return s_tag;	}		
		}
		#endregion
		
		public ControlHat(Base parent) : base(parent) {
		}
		
		/// <summary>
		/// True only when Hid equals 65593u. Any other Hid gives false.
		/// </summary>
		public bool IsRealHat {
			get {
				if (65593u == Hid) {
					return true;
				}
				return false;
			}
		}

		public static ControlHat CreateNode(Base parent) {
			return new ControlHat(parent);
		}
		
		#region Schema Tag
		public override String Tag {
			get { return s_tag; }		
		}
		#endregion

		#region Properties
		public uint Way {
			get { return m_way; }
			// A value missing from the way table is dropped without error, so setting 7 keeps the
			// previous value, which is 9 by default.
			set { if (s_wayType.IsValid(value)) { m_way = value; } }
		}
		#endregion
		
		#region Attributes / Persist
		private uint m_way = (uint)EnumWay.Way9;
		
		private enum EnumWay : int {
			Way9 = 9,
			Way5 = 5,
		}
		
		private class CWayValues : ValidUInt32StringPairs {
			public CWayValues() {
				Add((uint)EnumWay.Way9, "9");
				Add((uint)EnumWay.Way5, "5");
			}
		}
		
		private static CWayValues s_wayType = new CWayValues();
		
		protected override void Persist(IPersistAttributes stream, IMsgSink msgSink) {
			base.Persist(stream, msgSink);
			if (InControllist) {
				// The way attribute follows the base programmable attributes and is handled only
				// when InControllist is true. Elsewhere m_way keeps its current value.
				stream.Persist(this, "way", s_wayType, ref m_way, (uint)EnumWay.Way9);
			}
		}
		#endregion
	}
}
