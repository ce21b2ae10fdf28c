namespace ValnoVio
{
  /// <summary>
  /// Represents an object that can return the necessary objects to be rendered as a 
  /// document.
  /// </summary>
  public interface IDoc
  {
    /// <summary>
    /// Gets the dirty object.
    /// </summary>
    IDirty GetIDirty { get; }

    /// <summary>
    /// Gets the title object.
    /// </summary>
    ITitle Title { get; }

    /// <summary>
    /// Gets the file object.
    /// </summary>
    RalroRo.IFile File { get; }

  }
}
