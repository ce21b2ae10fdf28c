using System;
using System.Drawing;
using System.Linq;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using FontStyle = System.Drawing.FontStyle;

namespace Zalvazo.Helpers
{
    public static class GeneralHelpers
    {
        /// <summary>
        /// Copy the embedded resource to the output location giving it a new name
        /// </summary>
        /// <param name="asm">Asm used to get resource</param>
        /// <param name="resourceName">Name of resource to copy to directory</param>
        /// <param name="folder">Folder to output file</param>
        public static void CopyResource(Assembly asm, string resourceName, string folder)
        {
            // The output name keeps only the last two dot-separated parts, so "A.B.logo.png"
            // becomes "logo.png". A name with no dot throws.
            string[] parts = resourceName.Split(new char[] { '.' });
            string newName = parts[parts.Length - 2] + "." + parts[parts.Length - 1];
            CopyResource(asm, resourceName, folder, newName);
        }

        /// <summary>
        /// Copy the embedded resource to the output location giving it a new name
        /// </summary>
        /// <param name="asm">Asm used to get resource</param>
        /// <param name="resourceName">Name of resource to copy to directory</param>
        /// <param name="folder">Folder to output file</param>
        /// <param name="outputFilename">Filename within directory</param>
        public static void CopyResource(Assembly asm, string resourceName, string folder, string outputFilename)
        {
            // A missing resource yields a null stream, and the later access to its Length throws.
            using (Stream resource = asm.GetManifestResourceStream(resourceName))
            {
                using (Stream file = System.IO.File.Create(folder + @"\" + outputFilename))
                {
                    // The resource is read in one call into a buffer the size of the whole stream.
                    byte[] block = new byte[resource.Length];
                    resource.Read(block, 0, block.Length);
                    file.Write(block, 0, block.Length);
                }
            }
        }

        /// <summary>
        /// This function formats the bytes the to a string in correct format, eg. bytes>1024 then 1/1024th of MB, also appends the correct letter
        /// </summary>
        /// <param name="bytes">The bytes to convert to readable string</param>
        /// <returns>A string containing readable value</returns>
        public static string FormatBytesToString(UInt32 bytes)
        {
            if (bytes < 1024)
            {
                return bytes.ToString() + " bytes";
            }
            else if (bytes >= 1024 && bytes < 1048576)
            {
                // The format ".000" drops the leading zero, and values use 1024-based units. For
                // example, 1536 bytes gives "1.500 KB".
                return ((double)bytes / 1024).ToString(".000") + " KB";
            }
            else
            {
                return ((double)bytes / 1048576).ToString(".000") + " MB";
            }  
        }

        public static bool is64BitEnviroment()
        {
            bool retval = false;

            string pa =
                   Environment.GetEnvironmentVariable("PROCESSOR_ARCHITECTURE");
            if (!string.IsNullOrEmpty(pa))
            {
                // Any architecture string without "86" counts as 64-bit. A missing variable gives
                // false.
                retval = !pa.Contains("86");
            }
            return retval;
        }

        public static bool CheckFontSupportsStyle(Font font, FontStyle fontStyle)
        {
            if (CheckAndSetSupportedFontStyle(font, fontStyle) == fontStyle)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// If the requested style is unavailable, falls back in the order Regular, Bold, Italic,
        /// Strikeout, Underline. If none is available, the requested style is returned unchanged.
        /// </summary>
        public static FontStyle CheckAndSetSupportedFontStyle(Font font, FontStyle fontStyle)
        {
            if (!font.FontFamily.IsStyleAvailable(fontStyle))
            {
                if (font.FontFamily.IsStyleAvailable(FontStyle.Regular))
                {
                    fontStyle = FontStyle.Regular;
                }
                else if (font.FontFamily.IsStyleAvailable(FontStyle.Bold))
                {
                    fontStyle = FontStyle.Bold;
                }
                else if (font.FontFamily.IsStyleAvailable(FontStyle.Italic))
                {
                    fontStyle = FontStyle.Italic;
                }
                else if (font.FontFamily.IsStyleAvailable(FontStyle.Strikeout))
                {
                    fontStyle = FontStyle.Strikeout;
                }
                else if (font.FontFamily.IsStyleAvailable(FontStyle.Underline))
                {
                    fontStyle = FontStyle.Underline;
                }
            }

            return fontStyle;
        }

        public static byte[] ToBigEndianByteArray(ushort value)
        {
            return ToByteArray(value, false);
        }

        public static byte[] ToLittleEndianByteArray(ushort value)
        {
            return ToByteArray(value, true);
        }

        /// <summary>Converts a ushort to a big or little endian byte array.</summary>
        public static byte[] ToByteArray(ushort value, bool toLitteEndian)
        {
            byte[] bytes = BitConverter.GetBytes(value);

            // If destination array is not the same endianness as the hosts processor we need to reverse the array
            if (BitConverter.IsLittleEndian != toLitteEndian)
                Array.Reverse(bytes);

            return bytes;
        }

        /// <summary>Converts a ushort to a big or little endian byte array and copies it in place within the destination array.</summary>
        public static void ToByteArray(ushort value, bool toLittleEndian, byte[] destination, int index)
        {
            byte[] data = ToByteArray(value, toLittleEndian);
            Array.Copy(ToByteArray(value, toLittleEndian), 0, destination, index, data.Length);
        }

        /// <summary>Converts a uint to a big or little endian byte array and copies it in place within the destination array.</summary>
        public static void ToByteArray(uint value, bool toLittleEndian, byte[] destination, int index)
        {
            byte[] data = ToByteArray(value, toLittleEndian);
            Array.Copy(ToByteArray(value, toLittleEndian), 0, destination, index, data.Length);
        }

        public static ushort ToUShort(byte[] data, bool sourceIsLittleEndian)
        {
            return ToUShort(data, 0, sourceIsLittleEndian);
        }

        /// <summary>Converts a byte array to a ushort.</summary>
        public static ushort ToUShort(byte[] data, int index, bool sourceLittleEndian)
        {
            byte[] tmp = new byte[2];
            // This needs two bytes from index onwards, otherwise Array.Copy throws.
            Array.Copy(data, index, tmp, 0, 2);

            if (sourceLittleEndian != BitConverter.IsLittleEndian)
                Array.Reverse(tmp);

            return BitConverter.ToUInt16(tmp, 0);
        }

        /// <summary>Converts a uint to a big or little endian byte array.</summary>
        public static byte[] ToByteArray(uint value, bool toLitteEndian)
        {
            byte[] bytes = BitConverter.GetBytes(value);

            // If destination array is not the same endianness as the hosts processor we need to reverse the array
            if (BitConverter.IsLittleEndian != toLitteEndian)
                Array.Reverse(bytes);

            return bytes;
        }

        public static uint ToUInt(byte[] data, bool sourceIsLittleEndian)
        {
            return ToUInt(data, 0, sourceIsLittleEndian);
        }

        /// <summary>Converts a byte array to a uint.</summary>
        public static uint ToUInt(byte[] data, int index, bool sourceLittleEndian)
        {
            byte[] tmp = new byte[4];
            Array.Copy(data, index, tmp, 0, 4);

            if (sourceLittleEndian != BitConverter.IsLittleEndian)
                Array.Reverse(tmp);

            return BitConverter.ToUInt32(tmp, 0);
        }

        /// <summary>
        /// Emits one decimal digit per nibble of the big-endian bytes. For example, 0x1234 gives
        /// "1234". Nibbles above 9 appear as two digits, so 0x00AB gives "001011".
        /// </summary>
        public static string ToBCD(ushort value)
        {
            byte[] data = ToByteArray(value,false);
            byte a, b;
            StringBuilder output = new StringBuilder();
            foreach(byte d in data)
            {
                a = (byte)((d >> 4) & 0xf);
                b = (byte)(d & 0xf);
                output.Append(a);
                output.Append(b);
            }
            return output.ToString();
        }

        /// <summary>
        /// Depth-first search that descends only through Panel children and returns the first
        /// element of type T, or null. Other containers are not searched.
        /// </summary>
        public static UIElement FindInterface<T>(UIElement parent)
        {
            UIElement retval = null;
            // Check if parent is already the desired type
            if(parent is T)
            {
                return parent;
            }

            // Check if parent is a panel
            if(parent is Panel)
            {
                foreach(object child in (parent as Panel).Children)
                {
                    retval = FindInterface<T>(child as UIElement);
                    if (retval != null)
                    {
                        break;
                    }
                }
            }
            return retval;
        }
    }
}
