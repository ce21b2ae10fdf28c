namespace Zalvazo.Devices
{
	using System;
	using System.Runtime.InteropServices;

	/// <summary>
	/// Grouped device
	/// </summary>
	public class GroupedDevice : ZalvazoDevice
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="GroupedDevice"/> class
		/// </summary>
		/// <param name="linkName">Link name to HID device</param>
		public GroupedDevice(string linkName)
			: base(linkName)
		{
		}

		/// <summary>
		/// Gets the Interface GUID for the Hid Raw Input Interface for Grouped devices.
		/// </summary>
		public static new Guid InterfaceGuid
		{
			// A new GUID is created on each read; this hides the base InterfaceGuid only when the
			// call is made through GroupedDevice.
			get { return new Guid("EFD7041D-D262-4fb8-9435-3AA13700DF8F"); }
		}

		/// <summary>
		/// Get the Group Id GUID
		/// </summary>
		public Guid GroupId
		{
			get
			{
				byte[] p = this.BuildPacket(FeatureId.DeviceGroup);

				// The reply lays the 16-byte group GUID out from byte 1, straight after the report
				// id.
				if (this.GetFeature(ref p) == ZalvazoDevice.S_OK)
				{
					byte[] g = new byte[16];

					// This needs a feature report length of at least 17 bytes, otherwise the copy
					// throws.
					Array.Copy(p, 1, g, 0, g.Length);

					return new Guid(g);
				}

				// Guid.Empty is returned when the feature could not be read.
				return Guid.Empty;
			}
		}

		/// <summary>
		/// Send group command
		/// </summary>
		/// <param name="device">Device</param>
		/// <param name="instruction">Instruction (Get, Set, Broadcast)</param>
		/// <param name="command">Command</param>
		/// <param name="data">Data</param>
		/// <returns>Outcome</returns>
		public static int SendGroupCommand(HidDevice device, Instruction instruction, Command command, byte[] data)
		{
			byte[] p = GroupedDevice.BuildPacket(device, FeatureId.GroupCommands);

			// Layout: byte 0 is the report id, byte 1 the instruction, byte 2 the command, and
			// data starts at byte 3.
			p[1] = (byte)instruction;
			p[2] = (byte)command;

			if (data != null)
			{
				// Data longer than FeatureReportByteLength minus 3 makes the copy throw.
				Array.Copy(data, 0, p, 3, data.Length);
			}

			return device.SetFeature(p);
		}

		/// <summary>
		/// Send group command without data
		/// </summary>
		/// <param name="instruction">Instruction (Set, Broadcast, Get)</param>
		/// <param name="command">Command</param>
		/// <returns>Outcome</returns>
		public int SendGroupCommand(Instruction instruction, Command command)
		{
			return GroupedDevice.SendGroupCommand(this, instruction, command, null);
		}

		/// <summary>
		/// Send group command
		/// </summary>
		/// <param name="instruction">Instruction (Get, Set, Broadcast)</param>
		/// <param name="command">Command</param>
		/// <param name="data">Data</param>
		/// <returns>Outcome</returns>
		public int SendGroupCommand(Instruction instruction, Command command, byte[] data)
		{
			return GroupedDevice.SendGroupCommand(this, instruction, command, data);
		}

		/// <summary>
		/// Build a feature report packet for the given device
		/// </summary>
		/// <param name="device">Device</param>
		/// <param name="id">Feature id</param>
		/// <returns>Packet with the feature id set</returns>
		private static byte[] BuildPacket(HidDevice device, FeatureId id)
		{
			// The packet is sized to the device's feature report and zero-filled, so unused bytes
			// go out as zero.
			byte[] p = new byte[device.Capabilities.FeatureReportByteLength];
			p[0] = (byte)id;
			return p;
		}

		/// <summary>
		/// Build a feature report packet for this device
		/// </summary>
		/// <param name="id">Feature id</param>
		/// <returns>Packet with the feature id set</returns>
		private byte[] BuildPacket(FeatureId id)
		{
			return GroupedDevice.BuildPacket(this, id);
		}

		/// <summary>
		/// Commands
		/// </summary>
		public enum Command : byte
		{
			/// <summary>
			/// Mode
			/// </summary>
			Mode = 0x01,

			/// <summary>
			/// Led brightness
			/// </summary>
			LedBrightness,

			/// <summary>
			/// Led colour
			/// </summary>
			LedColour
		}

		/// <summary>
		/// Feature Ids
		/// </summary>
		public enum FeatureId : byte
		{
			/// <summary>
			/// Device group
			/// </summary>
			DeviceGroup = 0x08,

			/// <summary>
			/// Group commands
			/// </summary>
			GroupCommands
		}

		/// <summary>
		/// Instructions
		/// </summary>
		public enum Instruction : byte
		{
			/// <summary>
			/// Set value
			/// </summary>
			SetValue = 0x00,

			/// <summary>
			/// Broadcast value
			/// </summary>
			BroadcastValue,

			/// <summary>
			/// Get value
			/// </summary>
			GetValue
		}
	} // End of class
} // End of name space
