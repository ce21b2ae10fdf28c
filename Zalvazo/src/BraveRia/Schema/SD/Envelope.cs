/*
 * Schema node for an envelope: range, saturation and dead-zone values, two curve values with curve
 * types, and an invert flag, each persisted as its own attribute. Curve types pass through a
 * string table, so they appear as straight, quadratic or cubic. The properties are plain accessors
 * with no range checks.
 */
using System;

namespace BraveRia.Schema.SD { 

	public sealed class Envelope : SchemaBase {

		public enum EnumCurveType {
			CurveStraight,
			CurveQuadratic,
			CurveCubic,
		}		
	
		#region Static Tag
		private static string s_tag = "envelope";
		
		public static string StaticTag {
			get { return s_tag;	}		
		}
		#endregion
		
		#region Construction
		public Envelope(Base parent) : base(parent) {
		}
		
		public static Envelope CreateNode(Base parent) {
			return new Envelope(parent);
		}
		#endregion
		
		#region Tag
		public override String Tag {
			get { return s_tag; }		
		}
		#endregion

		#region Properties
		public uint LRan {
			get { return m_lRan; }
			set { m_lRan = value; }
		}
		
		public uint CRan {
			get { return m_cRan; }
			set { m_cRan = value; }
		}
		
		public uint HRan {
			get { return m_hRan; }
			set { m_hRan = value; }
		}
		
		public uint LSat {
			get { return m_lSat; }
			set { m_lSat = value; }
		}

		public uint LDead {
			get { return m_lDead; }
			set { m_lDead = value; }
		}

		public uint HSat {
			get { return m_hSat; }
			set { m_hSat = value; }
		}

		public uint HDead {
			get { return m_hDead; }
			set { m_hDead = value; }
		}
        		
		public uint LCurve {
			get { return m_LCurve; }
			set { m_LCurve = value; }
		}
		
		public EnumCurveType LCurveType {
			// The cast does not check range, so a stored value outside 0 to 2 comes back as an
			// unnamed EnumCurveType.
			get { return (EnumCurveType) m_LCurveType; }
			set { m_LCurveType = (uint) value; }
		}
		
		public uint HCurve {
			get { return m_HCurve; }
			set { m_HCurve = value; }
		}
		
		public EnumCurveType HCurveType {
			get { return (EnumCurveType) m_HCurveType; }
			set { m_HCurveType = (uint) value; }
		}
		
		public bool Invert {
			get { return m_invert; }
			set { m_invert = value; }
		}
		#endregion	
		#region Attributes
		/// <summary>
		/// Each field initializer equals the default given to Persist; for example, cran and both
		/// dead values start at 0x8000 on both sides. Keep the two in step when changing a default.
		/// </summary>
		uint m_lRan;
		uint m_cRan = 0x8000;
		uint m_hRan = 0xffff;
		uint m_lSat;
		uint m_lDead = 0x8000;
		uint m_hDead = 0x8000;
		uint m_hSat = 0xffff;
		uint m_LCurve = 0x4000;
		uint m_LCurveType;
		uint m_HCurve = 0x4000;
		uint m_HCurveType;
		bool m_invert;
		
		/// <summary>
		/// Maps each curve type to its attribute text. m_LCurveType and m_HCurveType hold the enum
		/// value, 0 to 2.
		/// </summary>
		private class CCurveTypeValues : ValidUInt32StringPairs {
			public CCurveTypeValues() {
				Add((uint)EnumCurveType.CurveStraight, "straight");
				Add((uint)EnumCurveType.CurveQuadratic, "quadratic");
				Add((uint)EnumCurveType.CurveCubic, "cubic");
			}
		}
		
		private static CCurveTypeValues s_curveType = new CCurveTypeValues();
		
		/// <summary>
		/// Attribute names are the lower-case property names. lcurvetype and hcurvetype are checked
		/// against the curve table, where the default 0 is straight.
		/// </summary>
		protected override void Persist(IPersistAttributes stream, IMsgSink msgSink) {
			stream.Persist(this, "lran", ref m_lRan, 0);
			stream.Persist(this, "cran", ref m_cRan, 0x8000);
			stream.Persist(this, "hran", ref m_hRan, 0xffff);
			stream.Persist(this, "lsat", ref m_lSat, 0);
			stream.Persist(this, "ldead", ref m_lDead, 0x8000);
			stream.Persist(this, "hdead", ref m_hDead, 0x8000);
			stream.Persist(this, "hsat", ref m_hSat, 0xffff);
			stream.Persist(this, "lcurve", ref m_LCurve, 0x4000);
			stream.Persist(this, "lcurvetype", s_curveType, ref m_LCurveType, 0);
			stream.Persist(this, "hcurve", ref m_HCurve, 0x4000);
			stream.Persist(this, "hcurvetype", s_curveType, ref m_HCurveType, 0);
			stream.Persist(this, "invert", ref m_invert, false);
		}		
		#endregion
	}
}
