using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace Zalvazo.Helpers
{
    /// <summary>
    /// Collection of serialisation helper functions.
    /// </summary>
    static public class Serialisation
    {
        /// <summary>
        /// Serialise an object to a memory stream.
        /// </summary>
        static public MemoryStream SerialiseToMemoryStream<T>(T objectToSerialise)
        {
            var bFormatter = new BinaryFormatter();
            var memoryStream = new MemoryStream();

            try
            {
                bFormatter.Serialize(memoryStream, objectToSerialise);
                // Rewind so callers read from the first byte; ConvertMemoryStreamToBase64 reads
                // from the current position.
                memoryStream.Position = 0;

                return memoryStream;
            }
            catch (Exception)
            {
                // Any serialisation failure closes the stream and returns null instead of
                // throwing.
                memoryStream.Close();

                return null;
            }
        }

        /// <summary>
        /// Deserialise an object from a memory stream.
        /// </summary>
        static public T DeserialiseMemoryStream<T>(MemoryStream memoryStreamToDeserialise)
        {
            var bFormatter = new BinaryFormatter();

            try
            {
                // Rewind so a stream still positioned at its end after writing is read from the
                // start.
                memoryStreamToDeserialise.Position = 0;
                var retObj = (T)bFormatter.Deserialize(memoryStreamToDeserialise);
                // The stream is closed only on success; on failure it stays open and default(T) is
                // returned, which is null for reference types.
                memoryStreamToDeserialise.Close();
                return retObj;
            }
            catch
            {
                return default(T);
            }
        }

        /// <summary>
        /// Convert a base 64 string to a memory stream.
        /// </summary>
        static public MemoryStream ConvertBase64ToMemoryStream(string base64DataString)
        {
            // Invalid base64 makes FromBase64String throw FormatException, which is not caught
            // here.
            return new MemoryStream(Convert.FromBase64String(base64DataString));
        }

        /// <summary>
        /// Convert a memory stream to a base 64 string.
        /// </summary>
        static public string ConvertMemoryStreamToBase64(MemoryStream memoryStream)
        {
            try
            {
                // A null stream throws here and is caught, so a failed SerialiseToMemoryStream
                // yields a null string. The stream is closed afterwards and cannot be reused.
                var bytesRead = new byte[memoryStream.Length];
                memoryStream.Read(bytesRead, 0, bytesRead.Length);
                memoryStream.Close();

                return Convert.ToBase64String(bytesRead);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Deserialises the Base64 string to an object.
        /// </summary>
        /// <typeparam name="T">Type of object to deserialise to.</typeparam>
        /// <param name="base64DataString">Base64 string to deserialise.</param>
        /// <returns>Object deserialised from base64DataString.</returns>
        static public T DeserialiseBase64StringToObject<T>(string base64DataString)
        {
            // Malformed base64 throws out of this method, whereas a deserialisation failure
            // returns default(T).
            return DeserialiseMemoryStream<T>(ConvertBase64ToMemoryStream(base64DataString));
        }

        /// <summary>
        /// Serialises the given object to a base64 string.
        /// </summary>
        /// <typeparam name="T">Type of object to deserialise from.</typeparam>
        /// <param name="ObjectToSerialise">Object to serialise to base64.</param>
        /// <returns>Base64 string of ObjectToSerialise.</returns>
        static public string SerialiseObjectAsBase64String<T>(T ObjectToSerialise)
        {
            return ConvertMemoryStreamToBase64(SerialiseToMemoryStream(ObjectToSerialise));
        }
    }
}
