using System;

namespace BraveRia
{
  /// <summary>
  /// Represents an attribute string.
  /// </summary>
  /// <remarks>
  /// This is done to avoid having to store all the attribute strings in memory when it isn't
  /// needed in most cases.
  /// </remarks>
  public interface IAttributeString
  {
    /// <summary>
    /// Gets a value indicating whether this value is a blob.
    /// </summary>
    bool IsBlob { get; }

    /// <summary>
    /// Gets the length of this string.
    /// </summary>
    int Length { get; }

    /// <summary>
    /// Gets and sets the string..
    /// </summary>
    string String { get; set; }
  }
}
