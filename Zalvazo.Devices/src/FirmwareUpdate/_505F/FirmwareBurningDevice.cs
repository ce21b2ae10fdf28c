/*
 * Burns a text firmware file into a bootloader device one line at a time. UploadDldFile and the
 * Stream overload both lead to UploadDldStream, which opens the device handles, reads every line
 * into memory and passes them to SendLinesToDevice. Each line becomes one or two 64-byte packets.
 * SendBootLoaderPacket writes each packet through WriteData, reads a 64-byte reply through
 * ReadData and checks the status bits in reply byte 1. The first failed write, failed read or
 * error bit stops the loop, and UploadDldStream then throws DeviceException.
 */
using System;
using System.IO;
using System.Collections;
using Zalvazo.Exceptions;


namespace Zalvazo.Devices.FirmwareUpdate._505F
{
	/// <summary>
	/// Bootloader device that burns the lines of a firmware file into the device.
	/// </summary>
	public class FirmwareBurningDevice : ZalvazoDevice
	{
		public FirmwareBurningDevice(string linkName) : base(linkName) { }
		
		public static Guid InterfaceGuid
		{
			get { return new Guid("1711692B-5126-40B1-A051-656703E81EC6"); }
		}

		public event EventHandler<ProgressInfoEventArgs> OnProgressUpdated;

		const Byte RESPONSE_BOOTLOAD_MODE           = 0x20;
		const Byte RESPONSE_BOOT_COMPLETED_OK       = 0x01;
		const Byte RESPONSE_IMAGE_VERIFY_ERROR      = 0x02;
		const Byte RESPONSE_FLASH_CHECKSUM_ERROR    = 0x04;
		const Byte RESPONSE_FLASH_PROTECTION_ERROR  = 0x08;
		const Byte RESPONSE_COMM_CHECKSUM_ERROR     = 0x10;
		const Byte RESPONSE_INVALID_BOOTLOADER_KEY  = 0x40;
		const Byte RESPONSE_INVALID_COMMAND_ERROR   = 0x80;

		public void UploadDldFile(String uploadFile)
		{
						
			if (!File.Exists(uploadFile))
			{
				throw new DeviceException("UploadDldFile: File: " + uploadFile + " doesn't exist");
			}
			StreamReader stream = new StreamReader(uploadFile);
			
			// load the file, then open the device
			UploadDldStream(stream);
		}

		public void UploadDldStream(Stream stream)
		{
			UploadDldStream(new StreamReader(stream));
		}

		public void UploadDldStream(StreamReader stream)
		{
			// The replies are read with a timeout, which needs the overlapped handle as well.
			if (!Open(false) || !Open(true))
			{
				// Open(true) is tried only after Open(false) succeeds, and either failure throws
				// before the stream is read.
				throw new DeviceException("UploadDldFile: Failed to open device handle");
			}
			PR("UploadDldFile: device Handle opened");

			// Rewinding and wrapping the base stream in a new reader drops any characters the old
			// reader had already buffered, so reading restarts at the first line. A stream that
			// cannot seek is read from where it stands.
			if (stream.BaseStream.CanSeek)
			{
				stream.BaseStream.Seek(0, SeekOrigin.Begin);
				stream = new StreamReader(stream.BaseStream);
			}
			
			// Read all the lines
			ArrayList dataList = new ArrayList();
			String line;
			while ((line = stream.ReadLine()) != null)
			{
				dataList.Add(line);
			}
			// Closing the reader also closes its base stream, so the caller's stream cannot be
			// read again afterwards.
			stream.Close();
			
			PR("UploadDldFile: Finshed reading firmware file: number of lines: " + dataList.Count);
			PR("UploadDldFile: Firmware file read");

			// send array to device
			PR("Starting to upload lines to device");
			if (!SendLinesToDevice(dataList))
			{
				throw new DeviceException("UploadDldFile: Upload failed.");
			}
		}


		// indices into the 64 byte packet
		const uint INDEX_BLOCK_SEGMENT = 12;
		/// <summary>
		/// Packet layout: bytes 0-9 come straight from the line, the block number goes in 10-11,
		/// the segment in 12, 32 data bytes in 13-44 and the checksum in 45. Bytes 46-63 stay zero.
		/// </summary>
		const uint INDEX_BLOCK_NUMBER  = 10;
		const uint INDEX_DATA_PACKET   = 13;
		const uint INDEX_CHECKSUM      = 45;

		// character indices into a line of the firmware file
		const uint LINE_INDEX_BLOCK_NUMBER  = 20;
		const uint LINE_INDEX_DATA_FIRST_PACKET = 24;
		const uint LINE_INDEX_DATA_SECOND_PACKET = LINE_INDEX_DATA_FIRST_PACKET+64;


		internal override void PR(string msg)
		{
			Device.PR("FirmwareBurningDevice: ", msg);
		}

		/// <summary>
		/// Pair i is read from characters copyFromIndex + 2i and copyFromIndex + 2i + 1; with
		/// copyFromIndex 24 and i 3, characters 30-31 fill copyTo[copyToIndex + 3]. A line too
		/// short makes Substring throw ArgumentOutOfRangeException, and a bad pair makes
		/// Convert.ToByte throw FormatException.
		/// </summary>
		private static void CopyBytes(byte []copyTo, uint copyToIndex, String copyFrom, uint copyFromIndex, uint count, int numberBase)
		{
			for (uint i = 0; i < count; i++)
			{
				copyTo[(int)(copyToIndex + i)] = Convert.ToByte(copyFrom.Substring((int)(copyFromIndex + (i << 1)), 2), numberBase);
			}
		}
		

		/// <summary>
		/// The sum is kept in a byte, so in the default unchecked context it wraps modulo 256:
		/// bytes summing to 300 store 44 at index 45.
		/// </summary>
		private static void InsertCheckSum(byte[] data)
		{
			// create a checksum for the first 45 bytes
			byte cs = 0;
			for (uint i = 0; i < INDEX_CHECKSUM; i++) cs += data[i];
			// and store it right after them
			data[INDEX_CHECKSUM] = cs;
		}

		private bool SendLinesToDevice(ArrayList dataList)
		{
			bool bResult = true;
			byte []dataPkt;
			// One event object is reused and changed for every report, so a listener that keeps it
			// sees later values.
			ProgressInfoEventArgs e = new ProgressInfoEventArgs();
			e.Maximum = dataList.Count;
			e.Minimum = 0;
			if (OnProgressUpdated != null) OnProgressUpdated(this, e);

			// A malformed line throws out of this loop instead of returning false, after earlier
			// packets have already been sent.
			foreach(String line  in dataList)
			{
				dataPkt = new byte[64];

				if (OnProgressUpdated != null)
				{
					e.Value++;
					OnProgressUpdated(this, e);
				}

				// the first 10 bytes (20 characters) of every line are copied as they are
				CopyBytes(dataPkt,  0, line,  0, INDEX_BLOCK_NUMBER, 16);
				// Only a line of exactly 20 characters reaches this branch. It goes out as bytes
				// 0-9, with the other bytes zero and no checksum set.
				if (line.Length <= 20)
				{
					// a line of no more than 20 characters is sent as a single packet
					if (!SendBootLoaderPacket(ref dataPkt))
					{
						bResult = false;
						break;
					}
				}
				else
				{
					// Longer lines carry 64 data bytes, sent as two packets of 32 bytes each.
					dataPkt[INDEX_BLOCK_SEGMENT] = 0;

					// copy the block number
					CopyBytes(dataPkt,  INDEX_BLOCK_NUMBER, line,  LINE_INDEX_BLOCK_NUMBER, 2 , 16);

					// copy the first 32 bytes data
					CopyBytes(dataPkt,  INDEX_DATA_PACKET , line,  LINE_INDEX_DATA_FIRST_PACKET , 32, 16);

					// add the checksum
					InsertCheckSum(dataPkt);

					if (!SendBootLoaderPacket(ref dataPkt))
					{
						bResult = false;
						break;
					}

					// Copy the next 32 bytes
					dataPkt[INDEX_BLOCK_SEGMENT] = 1;

					// copy the block number
					CopyBytes(dataPkt,  INDEX_BLOCK_NUMBER, line,  LINE_INDEX_BLOCK_NUMBER, 2 , 16);

					// copy the second 32 bytes data
					CopyBytes(dataPkt,  INDEX_DATA_PACKET , line,  LINE_INDEX_DATA_SECOND_PACKET , 32, 16);

					// add the checksum
					InsertCheckSum(dataPkt);

					// The second packet keeps bytes 0-9 from the first; only the segment, block
					// number, data and checksum are rewritten.
					if (!SendBootLoaderPacket(ref dataPkt))
					{
						bResult = false;
						break;
					}

				}
			}
			System.GC.Collect();
			PR("SendLinesToDevice: Finished returning " + bResult.ToString());
			return bResult;
		}

		private bool SendBootLoaderPacket(ref byte []dataPkt)
		{
			bool bResult = true;
			int  length = 64;
			
			if (!WriteData(dataPkt)) return false;

			// read the reply to the packet
			byte []inputPkt = new byte[length];
			if (!ReadData(ref inputPkt)) return false;
			
			// Byte 1 of the reply is a set of flags. Bits 0x20 and 0x01 are only logged, any of
			// the other six makes the result false, and every set bit is logged. A reply of 0x21
			// passes, while 0x30 fails on the comm checksum bit.
			if ((inputPkt[1] & RESPONSE_BOOTLOAD_MODE) > 0)
			{
				PR("SendBootLoaderPacket: RESPONSE_BOOTLOAD_MODE");
			}

			if ((inputPkt[1] & RESPONSE_BOOT_COMPLETED_OK) > 0)
			{
				PR("SendBootLoaderPacket: RESPONSE_BOOT_COMPLETED_OK");
			}

			if ((inputPkt[1] & RESPONSE_IMAGE_VERIFY_ERROR) > 0)
			{
				PR("SendBootLoaderPacket: RESPONSE_IMAGE_VERIFY_ERROR");
				bResult = false;
			}
			if ((inputPkt[1] & RESPONSE_FLASH_CHECKSUM_ERROR) > 0)
			{
				PR("SendBootLoaderPacket: RESPONSE_FLASH_CHECKSUM_ERROR");
				bResult = false;
			}
			if ((inputPkt[1] & RESPONSE_FLASH_PROTECTION_ERROR) > 0)
			{
				PR("SendBootLoaderPacket: RESPONSE_FLASH_PROTECTION_ERROR");
				bResult = false;
			}
			if ((inputPkt[1] & RESPONSE_COMM_CHECKSUM_ERROR) > 0)
			{
				PR("SendBootLoaderPacket: RESPONSE_COMM_CHECKSUM_ERROR");
				bResult = false;
			}
			if ((inputPkt[1] & RESPONSE_INVALID_BOOTLOADER_KEY) > 0)
			{
				PR("SendBootLoaderPacket: RESPONSE_INVALID_BOOTLOADER_KEY");
				bResult = false;
			}
			if ((inputPkt[1] & RESPONSE_INVALID_COMMAND_ERROR) > 0)
			{
				PR("SendBootLoaderPacket: RESPONSE_INVALID_COMMAND_ERROR");
				bResult = false;
			}
			
			return bResult;
		}

		private bool WriteData(byte []data)
		{
			Int32 bytesWrote;
			bool bResult = false;

			bResult = Write(data, false, out bytesWrote);
			if (!bResult)
			{
				// When Write reports failure with LastError 997, the write still counts as done if
				// the whole packet was reported written. Any other error fails.
				if (LastError == 997)
				{
					if (bytesWrote != data.Length) 
					{
						bResult = false;
						PR("WriteData: Failed to send all the bytes (" + bytesWrote + " of " + data.Length + ")" );
						PR("WriteData: Error code = " + LastError);
					}
					else
					{
						PR("WriteData: Sent bytes (" + bytesWrote + " of " + data.Length + ")" );
						bResult = true;
					}
				}
				else
				{
					PR("WriteData: Write failed: " + LastError);
				}
				
			}
			else
			{
				PR("WriteData: Sent bytes (" + bytesWrote + " of " + data.Length + ")" );
			}
			PR("WriteData: Returning: " + bResult.ToString());
			return bResult;
		}

		private bool ReadData(ref byte []data)
		{
			Int32 bytesRead = 0;
			bool bResult = false;
			bResult = Read(data, out bytesRead, true);
			if (!bResult)
			{
				if (LastError == 997)
				{
					PR("ReadData: Read Pending");
					if (bytesRead > 0)
					{
						bResult = false;
						PR("ReadData: Error code = " + LastError);
					}
					else
					{
						PR("ReadData: recieved bytes (" + bytesRead + ")" );
					}
					bResult = true;
				}
				else
				{
					PR("ReadData: Read failed: " + LastError);
				}
				
			}
			else
			{
				PR("ReadData: recieved bytes (" + bytesRead + ")" );
			}
			PR("ReadData: Returning: " + (bResult & (bytesRead > 0)).ToString());
			// Whichever branch ran, the reply counts only if at least one byte was read.
			return bResult & (bytesRead > 0);
		}

	}
}
