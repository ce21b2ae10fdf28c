namespace NorvaDor
{
  /// <summary>
  /// Represents an object that can close inplace edits.
  /// </summary>
  public interface ICloseInplaceEdits
  {
    /// <summary>
    /// Closes the edit option.
    /// </summary>
    /// <param name="cancelled">An indicator of whether the edit was cancelled.</param>
    void Close(bool cancelled);
  }

  /// <summary>
  /// Represents an object that can have inplace edits.
  /// </summary>
  public interface IInplaceEdit
  {
    /// <summary>
    /// Saves the inplace edits.
    /// </summary>
    void SaveInplaceEdits();

    /// <summary>
    /// Closes the inplace editor.
    /// </summary>
    /// <param name="cancelled">An indicator of whether the edit was cancelled.</param>
    void CloseInplaceEditor(bool cancelled);

    /// <summary>
    /// Sets the inplace edit manager.
    /// </summary>
    /// <param name="manager">The manager object.</param>
    void SetManager(InplaceEditManager manager);
  }
}
