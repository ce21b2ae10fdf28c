using System;

namespace Zalvazo.Devices.FirmwareUpdate._505F
{
	/// <summary>
	/// Device that can be switched into its firmware burning (bootloader) mode
	/// with a vendor command.
	/// </summary>
	public class FirmwareFlammableDevice : ZalvazoDevice, IDisposable
	{
		public FirmwareFlammableDevice(string linkName) : base(linkName) {
			// A device lacking the interface is still built; the mismatch is only logged.
			if (!SupportsInterface(InterfaceGuid))
			{
				PR("FirmwareFlammableDevice: " + linkName + " - Not a bootloader Device");
			}
		}
		
		public static Guid InterfaceGuid
		{
			get { return new Guid("49DEEB98-4F0F-41BA-B61D-05CB75A278DE"); }
		}

		// Values for our state transition
		const int SwitchToBurningDeviceCode = 0x5F;

		public bool SwitchToFirmwareBurningDevice()
		{
			// The device drops off the bus and comes back as a FirmwareBurningDevice, which
			// FirmwareUpload waits for.
			return VendorCommandOut(0x91, 0x505F, SwitchToBurningDeviceCode);
			
		}
	}
}
