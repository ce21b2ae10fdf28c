using System.Linq;

namespace RalroRo
{
  /// <summary>
  /// Represents an object that can perform file operations.
  /// </summary>
  public interface IFile
  {
    /// <summary>
    /// Returns true if a new (blank) document is its Open operation property.
    /// </summary>
    /// <returns>An indicator of success.</returns>
    bool New();

    /// <summary>
    /// Opens a profile from a path.
    /// </summary>
    /// <param name="path">Path to the file.</param>
    /// <returns>An indicator of success.</returns>
    bool Open(string path);

    /// <summary>
    /// Open a profile from a profile.
    /// </summary>
    /// <param name="input">The profile to open.</param>
    /// <returns>An indicator of success.</returns>
    bool Open(System.IO.Stream input);

    /// <summary>
    /// Saves the profile.
    /// </summary>
    /// <param name="path">The path of where to save the profile.</param>
    /// <returns>An indicator of success</returns>
    bool Save(string path);

    /// <summary>
    /// Prints the profile.
    /// </summary>
    /// <param name="control">The control printing the profile.</param>
    void Print(System.Windows.Forms.Control control);

    /// <summary>
    /// Resets the document.
    /// </summary>
    void Close();
  }
}
