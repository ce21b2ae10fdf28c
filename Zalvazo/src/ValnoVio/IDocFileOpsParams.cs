using System.Windows.Forms;

namespace ValnoVio
{
  /// <summary>
  /// Gathers what document file operations need: the document, dialog hooks, save prompts, retry
  /// decisions after failures, and new, saving and closing notifications.
  /// </summary>
  public interface IDocFileOpsParams
  {
    /// <summary>
    /// Gets the document object.
    /// </summary>
    IDoc Doc { get; }

    /// <summary>
    /// Gets an interface to access dialog-specific settings.
    /// </summary>
    IFileDialogSettings FileDialogSettings { get; }

    /// <summary>
    /// Prompts the user to save a dirty document.
    /// </summary>
    /// <returns>Dialog result</returns>
    DialogResult PromptWantSaveDirtyDoc();

    /// <summary>
    /// Notifies the caller that File::Save or Save As has failed.
    /// </summary>
    /// <returns>Returns true if the caller wants to retry the save.</returns>
    bool FileSaveFailed();

    /// <summary>
    /// Notifies the caller that File::Open has failed.
    /// </summary>
    /// <returns>Returns true if the caller wants to retry the open.</returns>
    bool FileOpenFailed();

    /// <summary>
    /// Notifies the caller that a new document was created.
    /// </summary>
    void OnNewDoc();

    /// <summary>
    /// Notifies the caller that a document is about to be saved.
    /// </summary>
    /// <param name="path">Path of the file being saved</param>
    void OnSavingDoc(string path);

    /// <summary>
    /// Notifies the caller that a document is closing.
    /// </summary>
    void OnClosingDoc();
  }

  /// <summary>
  /// This interface is used to access dialog-specific settings.
  /// </summary>
  public interface IFileDialogSettings
  {
    /// <summary>
    /// Called around each open or save dialog, so the caller can set up the dialog before it is
    /// shown and read it afterwards.
    /// </summary>
    void BeforeShowFileOpenDialog(OpenFileDialog ofd);

    void AfterShowFileOpenDialog(OpenFileDialog ofd);

    void BeforeShowFileSaveDialog(SaveFileDialog sfd);

    void AfterShowFileSaveDialog(SaveFileDialog sfd);
  }
}
