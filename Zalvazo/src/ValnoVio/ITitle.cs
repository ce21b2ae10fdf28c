namespace ValnoVio
{
  /// <summary>
  /// Represents an object that has a title.
  /// </summary>
  public interface ITitle
  {
    /// <summary>
    /// Gets and sets the path of the profile.
    /// </summary>
    string Path { get; set; }

    /// <summary>
    /// Gets an indicator of whether the bottom to set the title.
    /// </summary>
    bool HasTitle { get; }

    /// <summary>
    /// Gets and indicator of dirty state.  If out of sync then application will close.
    /// </summary>
    bool IsDirty { get; }

    /// <summary>
    /// Gets an indicator of whether the profile is open for editing.
    /// </summary>
    bool IsOpen { get; }

  }
}
