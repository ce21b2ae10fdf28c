/*
 * Stores the envelope type of a node and reads or writes it as an "envelope" string attribute on
 * the node passed in. One shared value table pairs each enum value with a fixed string.
 */
namespace BraveRia.Schema.SD
{
	/// <summary>
	/// Summary description for PersistEnvelopes
	/// </summary>
	public sealed class PersistEnvelopes: IPersist
	{
		public enum EnumEnvelopeType
		{
			EnvelopeFallback = 0,
			EnvelopeUnprogrammed,
			EnvelopeSensitivity,
		}

		private sealed class CEnvelopeTypeValues: ValidUInt32StringPairs
		{
			public CEnvelopeTypeValues()
			{
				Add((uint)EnumEnvelopeType.EnvelopeFallback, "fallback");
				Add((uint)EnumEnvelopeType.EnvelopeUnprogrammed, "unprogrammed");
				Add((uint)EnumEnvelopeType.EnvelopeSensitivity, "sensitivity");
			}
		} 

		/// <summary>
		/// All instances share this table. Its keys are the enum's numeric values, so the enum
		/// members and their strings must stay paired.
		/// </summary>
		private static CEnvelopeTypeValues s_envelopeType = new CEnvelopeTypeValues();
		private uint m_envelopeType;
		public EnumEnvelopeType EnvelopeType
		{
			get { return (EnumEnvelopeType)m_envelopeType; }
			set { m_envelopeType = (uint)value; }
		}

		#region Persist

		public void Persist(Base node, IPersistAttributes stream, IMsgSink msgSink)
		{
			if (null == stream)
			{
				throw new System.ArgumentNullException("stream");
			}

			// A missing attribute reads as EnvelopeFallback.
			stream.Persist(node, "envelope", (IValidUInt32StringPairs)s_envelopeType, ref m_envelopeType, (uint)EnumEnvelopeType.EnvelopeFallback);

		}

		#endregion
	}
}
