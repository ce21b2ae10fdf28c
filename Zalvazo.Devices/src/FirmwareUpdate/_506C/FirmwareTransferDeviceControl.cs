using System;
using Zalvazo.Exceptions;


namespace Zalvazo.Devices.FirmwareUpdate._506C
{
	/// <summary>
	/// Provides methods needed to set device control and interface with it's important features
	/// for data transfer.
	/// </summary>
	
	public class FirmwareTransferDeviceControl : ZalvazoDevice
	{
		#region Constants


		/// <summary>
		/// The upload and download commands share the same request code and index and differ only
		/// in this value.
		/// </summary>
		private const ushort FirmwareUploadValue = 0x506C;					// Start the firmware upload transfer
		private const ushort FirmwareDownValue = 0x506B;					// Start the firmware download transfer
		/// <summary>
		/// Every transfer command sent by this class uses this same index.
		/// </summary>
		private const ushort FirmwareTransferIndex = 351;
		
		private const byte VendorRequestOut = 0x91;
		private const byte VendorRequestIn  = 0x90;

		private const byte Ack  = 0x1;											// For determining the result of upload

		#endregion

		
		public FirmwareTransferDeviceControl(string linkName) : base(linkName) { }
		
		
		
		

		public static Guid InterfaceGuid { get { return FirmwareTransfer.InterfaceGuid; } }

		
		// START UPLOAD
		public bool SendStartFirmwareUpload()
		{
			return VendorCommandOut(VendorRequestOut, FirmwareUploadValue, FirmwareTransferIndex);
		}


		// END UPLOAD
		// checksum is 2 bytes
		public bool SendEndFirmwareUpload(ushort checksum)
		{
			bool result = false;	
			// A single byte receives the device's reply; only the value Ack counts as success.
			byte[] ackBytes = new byte[] { 0 };

			// Throw only if the vendor command fails.
			if (!VendorCommandIn(VendorRequestIn, checksum, FirmwareTransferIndex, ackBytes))
			{
				// A failed command throws, while a device that answers without Ack only makes the
				// method return false.
				throw new DeviceException("Send End firmware transfer vendor command failed.");
			}

			if (ackBytes[0] == Ack)
			{
				result = true; 
			}
			
			return result;
		}

		// START DOWNLOAD
		public bool SendStartFirmwareDownLoad()
		{
			return VendorCommandOut(VendorRequestOut, FirmwareDownValue, FirmwareTransferIndex);
		}
		
		internal override void PR(string msg)
		{
			Device.PR("FirmwareTransferDeviceControl: ", msg);
		}
		
	}
}
