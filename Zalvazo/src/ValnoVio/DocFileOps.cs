/*
 * Static helpers that run the new, open, save, save-as and close commands against
 * IDocFileOpsParams, which supplies the document, the prompts and the notification callbacks. New,
 * Open and Close first pass an open, dirty document to DoDirtyDocStuff, and a false result from it
 * stops the command. When a file call fails, FileOpenFailed or FileSaveFailed decides the returned
 * value. A false return means the command was cancelled or a failure was not accepted.
 */
using System;
using System.Windows.Forms;
using ValnoVio;

namespace ValnoVio
{
	public sealed class DocFileOps
	{
		#region Constructors

		/// <summary>
		/// Prevent construction of "static" class
		/// </summary>
		private DocFileOps()
		{
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Returns true once the current document is closed and a new one is created.
		/// </summary>
		public static bool New(IDocFileOpsParams fop)
		{
			bool bRetVal = false;

			if (fop == null)
			{
				throw new ArgumentNullException("fop");
			}

			if (CloseCurrentDoc(fop))
			{
				if (fop.Doc.File.New())
				{
					fop.OnNewDoc();
					bRetVal = true;
				}
			}

			return bRetVal;
		}

		public static bool Open(IDocFileOpsParams fop)
		{
			bool bRetVal = true;

			if (fop == null)
			{
				throw new ArgumentNullException("fop");
			}

			// Open does not use CloseCurrentDoc: the current document is closed only after a file
			// is picked, so cancelling the dialog leaves it open and still returns true.
			if (fop.Doc.Title.IsOpen && fop.Doc.Title.IsDirty)
			{
				bRetVal = DoDirtyDocStuff(fop);
			}

			string path;
			if (bRetVal && (DialogResult.Cancel != ShowOpenFileDlg(fop, out path)))
			{
				fop.OnClosingDoc();
				fop.Doc.File.Close();
				bRetVal = fop.Doc.File.Open(path);
				if (!bRetVal)
				{
					// The failure callback's answer becomes the result; OnNewDoc runs only if it
					// returns true.
					bRetVal = fop.FileOpenFailed();
				}

				if (bRetVal)
				{
					fop.OnNewDoc();
				}
			}

			return bRetVal;
		}

		public static bool Save(IDocFileOpsParams fop)
		{
			bool bRetVal = true;

			if (fop == null)
			{
				throw new ArgumentNullException("fop");
			}

			// Saving with no open document does nothing and reports success.
			if (fop.Doc.Title.IsOpen)
			{
				bRetVal = false;
				if (String.IsNullOrEmpty(fop.Doc.Title.Path))
				{
					bRetVal = SaveAs(fop);
				}
				else
				{
					fop.OnSavingDoc(fop.Doc.Title.Path);
					bRetVal = fop.Doc.File.Save(fop.Doc.Title.Path);
					if (!bRetVal)
					{
						bRetVal = fop.FileSaveFailed();
					}
				}
			}

			return bRetVal;
		}

		public static bool SaveAs(IDocFileOpsParams fop)
		{
			bool bRetVal = true;

			if (fop == null)
			{
				throw new ArgumentNullException("fop");
			}

			if (fop.Doc.Title.IsOpen)
			{
				bRetVal = false;
				// Dialog starts on the current path; if it is cancelled, the result stays false.
				var retVal = fop.Doc.Title.Path;
				if (DialogResult.Cancel != ShowSaveFileDlg(fop, ref retVal))
				{
					fop.OnSavingDoc(retVal);
					bRetVal = fop.Doc.File.Save(retVal);
					if (!bRetVal)
					{
						bRetVal = fop.FileSaveFailed();
					}
				}
			}

			return bRetVal;
		}

		public static bool Close(IDocFileOpsParams fop)
		{
			if (fop == null)
			{
				throw new ArgumentNullException("fop");
			}
			return CloseCurrentDoc(fop);
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Returns true when nothing is open; otherwise closes only after the dirty check allows
		/// it.
		/// </summary>
		private static bool CloseCurrentDoc(IDocFileOpsParams fop)
		{
			bool bRetVal = true;

			if (fop.Doc.Title.IsOpen)
			{
				if (fop.Doc.Title.IsDirty)
				{
					bRetVal = DoDirtyDocStuff(fop);
				}

				if (bRetVal)
				{
					fop.OnClosingDoc();
					fop.Doc.File.Close();
				}
			}

			return bRetVal;
		}

		private static bool DoDirtyDocStuff(IDocFileOpsParams fop)
		{
			DialogResult answer = DialogResult.OK;
			answer = fop.PromptWantSaveDirtyDoc();
			if (DialogResult.Yes == answer)
			{
				var retVal = fop.Doc.Title.Path;
				// An existing file at the current path is saved in place without a dialog; an
				// empty or missing path opens the save dialog.
				answer = System.IO.File.Exists(retVal) ? DialogResult.OK : ShowSaveFileDlg(fop, ref retVal);
				if (DialogResult.OK == answer)
				{
					if (!fop.Doc.File.Save(retVal))
					{
						if (!fop.FileSaveFailed())
						{
							answer = DialogResult.Cancel;
						}
					}
				}
			}
			// Only Cancel stops the caller: answering No, or a failed save that FileSaveFailed
			// accepts, still lets the command go ahead.
			return (DialogResult.Cancel != answer);
		}

		// NOTE: we pass a string to this because the target of the open
		// is not implemented to be based on a string, e.g. Stream, etc.
		private static DialogResult ShowSaveFileDlg(IDocFileOpsParams fop, ref string path)
		{
			DialogResult retVal;

			SaveFileDialog dlg = new SaveFileDialog();
			dlg.FileName = path;
			if (fop.FileDialogSettings != null)
			{
				fop.FileDialogSettings.BeforeShowFileSaveDialog(dlg);
			}
			// Path is updated and the after-hook runs only when the user confirms with OK.
			retVal = dlg.ShowDialog();
			if (DialogResult.OK == retVal)
			{
				path = dlg.FileName;
				if (fop.FileDialogSettings != null)
				{
					fop.FileDialogSettings.AfterShowFileSaveDialog(dlg);
				}
			}

			return retVal;
		}

		// NOTE: we pass and output a string from this because the source of the
		// open is not implemented to be based on a string, e.g. Stream, etc.
		private static DialogResult ShowOpenFileDlg(IDocFileOpsParams fop, out string path)
		{
			// Open dialog always starts with an empty file name, and path stays empty unless OK is
			// chosen.
			path = String.Empty;

			DialogResult retVal;

			OpenFileDialog dlg = new OpenFileDialog();
			dlg.FileName = path;
			if (fop.FileDialogSettings != null)
			{
				fop.FileDialogSettings.BeforeShowFileOpenDialog(dlg);
			}
			retVal = dlg.ShowDialog();
			if (DialogResult.OK == retVal)
			{
				path = dlg.FileName;
				if (fop.FileDialogSettings != null)
				{
					fop.FileDialogSettings.AfterShowFileOpenDialog(dlg);
				}
			}

			return retVal;
		}
		#endregion

	}
}
