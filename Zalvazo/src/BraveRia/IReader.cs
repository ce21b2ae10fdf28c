using System.Linq;
using System.IO;

namespace BraveRia
{
  /// <summary>
  /// Represents an object that can read an input stream file.
  /// </summary>
  public interface IReader
  {
    /// <summary>
    /// Reads data from an input stream.  This method performs a one-pass scan of the file,
    /// using the indicated element handler to interpret events.  This method halts on the
    /// first error and returns the indication of success.
    /// </summary>
    /// <param name="input">The input stream file.</param>
    /// <param name="elementHandler">The object that will handle the one pass scan.</param>
    /// <returns>An indicator of whether the read was a success.</returns>
    bool Read(StreamReader input, IElementHandler elementHandler);

    /// <summary>
    /// Gets a string that describes the error encountered by Read.
    /// </summary>
    string ErrorString { get; }
  }
}
