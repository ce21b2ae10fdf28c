/*
 * Schema node for a mapping: a mapping type, two target values and a flag. The type and flag are
 * kept as raw uints and cast to and from their enums by the properties. They are persisted through
 * string tables that give each enum member a fixed text, with the targets as plain numbers.
 */
using System;

namespace BraveRia.Schema.SD { 

	public sealed class Mapping : SchemaBase {
		public enum EnumMappingType {
			MapNoMapping,
			MapAxisToAxis,
			MapAxisToHatHorz,
			MapAxisToHatVert,
			MapAxisToAnalogBtn,
			MapAxisToAnalogBtns,
			MapHatToHat,
			MapHatToAxes,
			MapBtnToBtn,
			MapAnalogBtnToAxis,
			MapAnalogBtnToHighAxis,
			MapAnalogBtnToLowAxis,
		}
		
		public enum EnumMapFlag {
			MapFlagNormal,
			MapFlagInvert,
			MapFlagInvertHorz,
			MapFlagInvertVert,
			MapFlagInvertBoth,
			MapFlagMagic,
		}

		/// <summary>
		/// Each uint key is the enum member's position: MapNoMapping is 0, MapAxisToAxis 1, and so
		/// on. Inserting a member into the enum changes the number of every later member.
		/// </summary>
		private class CMappingTypeValues : ValidUInt32StringPairs {
			public CMappingTypeValues() {
				Add((uint) EnumMappingType.MapNoMapping, "nomapping");
				Add((uint) EnumMappingType.MapAxisToAxis, "axis2axis");
				Add((uint) EnumMappingType.MapAxisToHatHorz, "axis2hathorz");
				Add((uint) EnumMappingType.MapAxisToHatVert, "axis2hatvert");
				Add((uint) EnumMappingType.MapAxisToAnalogBtn, "axis2analogbtn");
				Add((uint) EnumMappingType.MapAxisToAnalogBtns, "axis2analogbtns");
				Add((uint) EnumMappingType.MapHatToHat, "hat2hat");
				Add((uint) EnumMappingType.MapHatToAxes, "hat2axes");
				Add((uint) EnumMappingType.MapBtnToBtn, "btn2btn");
				Add((uint) EnumMappingType.MapAnalogBtnToAxis, "analogbtn2axis");
				Add((uint) EnumMappingType.MapAnalogBtnToHighAxis, "analogbtn2highaxis");
				Add((uint) EnumMappingType.MapAnalogBtnToLowAxis, "analogbtn2lowaxis");
			}
		}
		private static CMappingTypeValues s_mappingType = new CMappingTypeValues();

		private class CMapFlagValues : ValidUInt32StringPairs {
			public CMapFlagValues() {
				Add((uint) EnumMapFlag.MapFlagNormal, "normal");
				Add((uint) EnumMapFlag.MapFlagInvert, "invert");
				Add((uint) EnumMapFlag.MapFlagInvertHorz, "inverthorz");
				Add((uint) EnumMapFlag.MapFlagInvertVert, "invertvert");
				Add((uint) EnumMapFlag.MapFlagInvertBoth, "invertboth");
				Add((uint) EnumMapFlag.MapFlagMagic, "magic");
			}
		}
		private static CMapFlagValues s_mapFlag = new CMapFlagValues();

		#region Static Tag
		private static string s_tag = "mapping";
		
		public static string StaticTag {
			get { return s_tag;	}		
		}
		#endregion
		
		#region Construction
		public Mapping(Base parent) : base(parent) {
		}
		
		public static Mapping CreateNode(Base parent) {
			return new Mapping(parent);
		}
		#endregion
		
		#region Tag
		public override String Tag {
			get { return s_tag; }		
		}
		#endregion
		
		#region Properties
		public uint To1 {
			get { return m_to1; }
			set { m_to1 = value; }
		}
		
		public uint To2 {
			get { return m_to2; }
			set { m_to2 = value; }
		}
		
		public EnumMappingType MappingType {
			// The cast does not check range, so a value with no enum member comes back as an
			// unnamed EnumMappingType.
			get { return (EnumMappingType) m_mappingType; }
			set { m_mappingType = (uint) value; }
		}
		
		public EnumMapFlag MapFlag {
			get { return (EnumMapFlag) m_mapFlag; }
			set { m_mapFlag = (uint) value; }
		}
		#endregion
		
		#region Attributes
		uint m_to1;
		uint m_to2;
		uint m_mappingType;
		uint m_mapFlag;
		
		protected override void Persist(IPersistAttributes stream, IMsgSink msgSink) {
			// The mapping type goes under the tag name mapping and the flag under flags. Both pass
			// through their string tables, with default 0, which is nomapping and normal.
			stream.Persist(this, Tag, s_mappingType, ref m_mappingType, 0);
			stream.Persist(this, "to1", ref m_to1, 0);
			stream.Persist(this, "to2", ref m_to2, 0);
			stream.Persist(this, "flags", s_mapFlag, ref m_mapFlag, 0);
		}
		#endregion
	}
}
