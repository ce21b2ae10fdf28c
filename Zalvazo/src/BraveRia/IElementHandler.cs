using System;
using System.Linq;

namespace BraveRia
{
  /// <summary>
  /// Represents an object that can handle elements from a profile.
  /// </summary>
  public interface IElementHandler
  {
    /// <summary>
    /// Notifier to indicate the we are starting to read the buffer.
    /// </summary>
    void Starting();

    /// <summary>
    /// This method handles opening elements within the buffer.
    /// </summary>
    /// <param name="tag">Element name.</param>
    /// <param name="attributes">Attribute list for the element.</param>
    /// <returns>The indicator of success.</returns>
    bool StartElement(string tag, IAttributesMap attributes);

    /// <summary>
    /// This method handles closing elements within the buffer.
    /// </summary>
    /// <returns>The indicator of success.</returns>
    bool EndElement();

    /// <summary>
    /// Notifier to indicate the we are finished reading the buffer.
    /// </summary>
    void Finished();
  }
}
