using System;

namespace BraveRia
{
  /// <summary>
  /// Represents an attribute that holds both a numeric and a string form of its value.
  /// </summary>
  public interface IEnumeratedAttribute
  {
    /// <summary>
    /// Gets and sets the numeric value.
    /// </summary>
    uint UInt32 { get; set; }

    /// <summary>
    /// Gets and sets the string value.
    /// </summary>
    string String { get; set; }
  }
}
