/*
 * Stores the mapping type of a node and reads or writes it as a "mapping" string attribute on the
 * node passed in. A shared value table turns each enum value into a fixed string.
 */
namespace BraveRia.Schema.SD
{
	/// <summary>
	/// Summary description for PersistMappings
	/// </summary>
	public sealed class PersistMappings: IPersist
	{
		public enum EnumMappingType
		{
			MappingFallback = 0,
			MappingUnprogrammed,
			MappingSensitivity,
		}

		private sealed class CMappingTypeValues: ValidUInt32StringPairs
		{
			public CMappingTypeValues()
			{
				Add((uint)EnumMappingType.MappingFallback, "fallback");
				Add((uint)EnumMappingType.MappingUnprogrammed, "unprogrammed");
				// The sensitivity member is stored as "maps", not "sensitivity", so stored files
				// use that word for it.
				Add((uint)EnumMappingType.MappingSensitivity, "maps");
			}
		} 

		private static CMappingTypeValues s_mappingType = new CMappingTypeValues();
		private uint m_mappingType;
		public EnumMappingType MappingType
		{
			get { return (EnumMappingType)m_mappingType; }
			set { m_mappingType = (uint)value; }
		}

		#region Persist

		public void Persist(Base node, IPersistAttributes stream, IMsgSink msgSink)
		{
			if (null == stream)
			{
				throw new System.ArgumentNullException("stream");
			}

			// A missing attribute reads as MappingFallback.
			stream.Persist(node, "mapping", (IValidUInt32StringPairs)s_mappingType, ref m_mappingType, (uint)EnumMappingType.MappingFallback);

		}

		#endregion
	}
}
