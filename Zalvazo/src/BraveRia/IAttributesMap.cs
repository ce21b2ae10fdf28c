using System;
using System.Collections.Generic;

namespace BraveRia
{
  /// <summary>
  /// Represents a map of attributes.
  /// </summary>
  public interface IAttributesMap : IDictionary<string, IAttributeString>, System.Runtime.Serialization.ISerializable, System.Runtime.Serialization.IDeserializationCallback
  {
    /// <summary>
    /// Adds an Attribute String to IAttributeMaps.
    /// </summary>
    /// <param name="key">Key of the map.</param>
    /// <param name="value">Value of the map.</param>
    /// <param name="isBlob">Instantiate this attribute as a 'blob'.</param>
    void AddAttribute(string key, string value, bool isBlob);
  }
}
