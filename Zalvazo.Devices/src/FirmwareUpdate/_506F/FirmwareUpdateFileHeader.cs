/*
 * Holds a firmware update file header and converts it to and from bytes. Serialize copies the
 * pinned object's memory as set out by the packed sequential layout. Deserialize reads FileSize,
 * InterfaceGuid, Vid, Pid and Rev at offsets 0, 4, 20, 22 and 24, so both depend on the field
 * order.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;


namespace Zalvazo.Devices.FirmwareUpdate._506F
{
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public class FirmwareUpdateFileHeader
	{
		public UInt32 FileSize { get; internal set; }
		
				
		public int Size
		{
			get
			{
				// With 1-byte packing the fields take 4 + 16 + 2 + 2 + 2 = 26 bytes.
				return Marshal.SizeOf(this);
			}
		}
		
		public Guid InterfaceGuid { get; internal set; }
			
		public UInt16 Vid { get; internal set; }
			
		public UInt16 Pid { get; internal set; }
		
		public UInt16 Rev { get; internal set; }
		

		public void Serialize(ref byte[] output)
		{
			Serialize(ref output, 0);
		}
		
		public void Serialize(ref byte[] output, int index)
		{
			// struct to byte array method.	
			GCHandle handle = GCHandle.Alloc(this, GCHandleType.Pinned);
			try
			{
				// Marshal.Copy throws if output lacks Size bytes from index onward.
				Marshal.Copy(handle.AddrOfPinnedObject(), output, index, Size);
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				// Freed in finally so the pin is released even when the copy throws.
				handle.Free();
			}
		}
		
		public void Serialize(BinaryWriter output)
		{
			byte[] bytes = new byte[Size];

			Serialize(ref bytes);
			output.Write(bytes);
		}

		public void Deserialize(byte[] input)
		{
			Deserialize(input, 0);
		}

		public void Deserialize(byte[] input, int index)
		{
			if (index + Size > input.Length)
			{
				// not enough information to fill out the header info, exit.
				throw new ArgumentOutOfRangeException("Not enuough data to fully deserialize the file header.");
			}
			
			FileSize = Helpers.BytesToUint(input, index);			// 4 bytes to unsigned int.
			index += 4;

			byte[] guidArray = new byte[16];
			// new Guid(byte[]) reads the first three groups little-endian.
			Array.Copy(input, index, guidArray, 0, guidArray.Length);	// 16 bytes to GUID
			InterfaceGuid = new Guid(guidArray);
			index += guidArray.Length;

			Vid = Helpers.BytesToUnsignedShort(input, index);		// 2 bytes to unsigned short
			index += 2;

			Pid = Helpers.BytesToUnsignedShort(input, index);		// 2 bytes to unsigned short
			index += 2;

			Rev = Helpers.BytesToUnsignedShort(input, index);		// 2 bytes to unsigned short
			index += 2;

		}
		
		public void Deserialize(BinaryReader input)
		{
			// ReadBytes returns fewer bytes at the end of the stream, which then fails the length
			// check in Deserialize.
			byte[] bytes = input.ReadBytes(Size);
			Deserialize(bytes);
		}
	}
}
