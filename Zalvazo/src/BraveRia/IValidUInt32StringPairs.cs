using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace BraveRia
{
  /// <summary>
  /// Represents a collection of valid numeric values paired with their strings.
  /// </summary>
  public interface IValidUInt32StringPairs
  {
    /// <summary>
    /// Determines if the numeric value is valid.
    /// </summary>
    /// <param name="value">The value to test.</param>
    /// <returns>An indicator of whether the value is valid.</returns>
    bool IsValid(uint value);

    /// <summary>
    /// Determines if the string value is valid.
    /// </summary>
    /// <param name="value">The value to test.</param>
    /// <returns>An indicator of whether the value is valid.</returns>
    bool IsValid(string value);

    /// <summary>
    /// Gets the numeric value for a string.
    /// </summary>
    /// <param name="value">The string value.</param>
    /// <returns>The numeric value.</returns>
    uint UInt32(string value);

    /// <summary>
    /// Gets the string for a numeric value.
    /// </summary>
    /// <param name="value">The numeric value.</param>
    /// <returns>The string value.</returns>
    string String(uint value);

    /// <summary>
    /// Gets the collection of valid strings.
    /// </summary>
    ReadOnlyCollection<string> ValidValues { get; }

    /// <summary>
    /// Gets an enumerator over the value pairs.
    /// </summary>
    /// <returns>The enumerator.</returns>
    IEnumerator<KeyValuePair<uint, string>> GetEnumerator();
  }
}
