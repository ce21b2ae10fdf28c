/*
 * Combo box used as an in-place editor: Return commits and Escape cancels through its manager, a
 * closed drop-down commits unless a key already started closing, and CloseInplaceEditor detaches
 * it from its parent and disposes it.
 */
using System.Windows.Forms;

namespace NorvaDor
{
	public abstract class InplaceDropList : ComboBox, IInplaceEdit
	{
		protected ICloseInplaceEdits m_inplaceManager;
		private bool closing = false;

		public abstract void SaveInplaceEdits();

		public void CloseInplaceEditor(bool cancelled)
		{
			Parent.Controls.Remove(this);
			Dispose();
		}

		public void SetManager(InplaceEditManager manager)
		{
			if (manager == null) { throw new System.ArgumentNullException("manager"); }

			m_inplaceManager = manager;
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			switch (e.KeyCode)
			{
				case Keys.Return:
					// Flag is set before Close so that a later OnDropDownClosed skips its own
					// commit.
					closing = true;
					m_inplaceManager.Close(false);
					break;

				case Keys.Escape:
					closing = true;
					m_inplaceManager.Close(true);
					break;
			}
			base.OnKeyDown(e);
		}

		protected override void OnDropDownClosed(System.EventArgs e)
		{
			base.OnDropDownClosed(e);
			if (!closing)
			{
				m_inplaceManager.Close(false);
			}
		}
	}
}
