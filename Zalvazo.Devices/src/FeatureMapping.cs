namespace Zalvazo.Devices
{
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// This class handles the mapping of buttons to features
	/// </summary>
	public class FeatureMapping : Dictionary<byte, FeatureMapping.Id>
	{
		/// <summary>
		/// Size of a mapping
		/// </summary>
		public const int SIZE = 3;

		/// <summary>
		/// This represents no button being a member of this feature
		/// </summary>
		public const byte UNSELECTED = 255;

		/// <summary>
		/// Reference to the enums that this mapping is linked with
		/// </summary>
		private Enum m_values;

		/// <summary>
		/// Initializes a new instance of the <see cref="FeatureMapping"/> class
		/// </summary>
		/// <param name="values">Name of the array of enums that relate to this set</param>
		public FeatureMapping(Enum values)
		{
			m_values = values;
		}

		/// <summary>
		/// Event raised when existing assignments changed and the mapping must be reloaded into the device.
		/// </summary>
		public event EventHandler ReloadMappingData;

		/// <summary>
		/// Gets the button associated with this featureId
		/// </summary>
		/// <param name="featureId">FeatureId</param>
		/// <param name="id">Assigned button id</param>
		/// <returns>If featureId was found</returns>
		public bool GetFeatureAssignment(Id featureId, out byte id)
		{
			bool ret = false;

			// UNSELECTED (255) is the button id used when the feature has no button.
			id = FeatureMapping.UNSELECTED;

			// The loop does not stop at the first match, so when several buttons hold the feature
			// the last one found is returned.
			foreach (KeyValuePair<byte, Id> i in this)
			{
				if (i.Value == featureId)
				{
					id = i.Key;
					ret = true;
				}
			}

			return ret;
		}

		/// <summary>
		/// Gets the button associated with this featureId
		/// </summary>
		/// <param name="featureId">FeatureId</param>
		/// <returns>(Returned) assigned button id</returns>
		public byte GetFeatureAssignment(Id featureId)
		{
			byte ret = FeatureMapping.UNSELECTED;
			byte id;

			if (GetFeatureAssignment(featureId, out id))
			{
				ret = id;
			}

			return ret;
		}

		/// <summary>
		/// Assigns the feature to the given button, clearing any previous use of either.
		/// </summary>
		/// <param name="buttonId">Button Id</param>
		/// <param name="featureId">FeatureId</param>
		public void SetFeatureAssignment(byte buttonId, Id featureId)
		{
			List<byte> l = new List<byte>();

			// Select all old pairs with either the featureId or the buttonId
			foreach (KeyValuePair<byte, Id> i in this)
			{
				// The clearing list can hold one key twice; setting it to NoAssignment twice is
				// harmless.
				if (i.Key == buttonId)
				{
					l.Add(i.Key);
				}

				if (i.Value == featureId)
				{
					l.Add(i.Key);
				}
			}

			// Set these pairs to no assignment
			foreach (byte br in l)
			{
				// Entries are cleared after the loop, because changing the dictionary while
				// enumerating it would throw.
				this[br] = FeatureMapping.Id.NoAssignment;
			}

			// Passing UNSELECTED only clears; 255 is never stored as a key here.
			if (buttonId != FeatureMapping.UNSELECTED)
			{
				// Set the buttonId to featureId
				this[buttonId] = featureId;
			}

			// The reload event is raised only when an existing pair was overwritten; a first
			// assignment to a new button raises nothing.
			if (l.Count > 0)
			{
				// We have to reload it
				if (ReloadMappingData != null)
				{
					ReloadMappingData(this, null);
				}
			}
		}

		/// <summary>
		/// Serialize to form a series of feature bytes that can be sent to hardware.
		/// </summary>
		/// <returns>Serialized data</returns>
		public List<byte[]> Serialize()
		{
			// Each feature is 0, 0x00, 0x01
			List<byte[]> a = new List<byte[]>();

			// Make sure dictionary is fully populated
			this.AddMissingFeatureMapData();

			foreach (KeyValuePair<byte, Id> i in this)
			{
				byte[] f = new byte[FeatureMapping.SIZE];

				f[0] = i.Key;
				// The id is written big-endian. For example DPIDown (3) on button 4 gives the
				// bytes 04 00 03.
				f[1] = (byte)(((ushort)i.Value >> 8) & 0xFF);
				f[2] = (byte)((ushort)i.Value & 0xFF);

				a.Add(f);
			}

			return a;
		}

		/// <summary>
		/// This function is used to fill in any button that hasn't been mapped with a NoAssignment.
		/// Happens when GetData returns mappings which are new since we last did this. (Newer firmware revision.
		/// </summary>
		private void AddMissingFeatureMapData()
		{
			// Add skeleton button mapping for buttons that have nothing mapped
			foreach (byte i in Enum.GetValues(m_values.GetType()))
			{
				// Casting to byte throws unless the enum type is byte-sized; the 255 member means
				// no button and is skipped.
				if (i == FeatureMapping.UNSELECTED)
				{
					continue;
				}

				if (!this.ContainsKey(i))
				{
					this.Add(i, FeatureMapping.Id.NoAssignment);
				}
			}
		}

		/// <summary>
		/// Id numbers for FeatureMappings. 
		/// </summary>
		public enum Id : ushort
		{
			/// <summary>
			/// No set buttonaAssignment
			/// </summary>
			NoAssignment,

			/// <summary>
			/// DPI Cycle
			/// </summary>
			DPICycle,

			/// <summary>
			/// DPI Up
			/// </summary>
			DPIUp,

			/// <summary>
			/// DPI Down
			/// </summary>
			DPIDown,

			/// <summary>
			/// Precision Aim
			/// </summary>
			PrecisionAim
		}
	}
} // End of namespace
