#region

using System;
using System.Windows.Forms;
using System.ComponentModel;

#endregion

namespace NorvaDor
{
	public abstract class InplaceEditBox : TextBox, IInplaceEdit
	{
		private ICloseInplaceEdits m_inplaceManager;

		#region Constructor

		public InplaceEditBox()
		{
			InitializeComponent();
		}

		#endregion Constructor

		#region IInplaceEdit Members
		/// <summary>
		/// The box must still have a parent here. It is taken out of the parent's Controls before
		/// Dispose, so the parent never keeps a disposed child.
		/// </summary>
		public void CloseInplaceEditor(bool cancelled)
		{
			//-------------------------------------------------
			//My two steps...
			//First, remove the edit control from its parent
			//Second, let TextBoxBase clean itself off
			Parent.Controls.Remove(this);
			Dispose();
		}
		#endregion




		public void SetManager(InplaceEditManager manager)
		{
			// A null manager is refused here.
			if (manager == null) throw new ArgumentNullException("manager");
			//-------------------------------------------
			//Our manager might want access to us too...
			//We use this to save changes - when the user
			//says they want to save changes...so make it
			//public
			m_inplaceManager = manager;
		}



		public ICloseInplaceEdits InplaceManager
		{
			get { return m_inplaceManager; }
			set { m_inplaceManager = value; }
		}

		#region Events



		protected override void OnKeyDown(KeyEventArgs e)
		{
			// Enter and Escape go to the manager, so one must be set before the box gets key
			// input; false saves and true cancels. Other keys only reach base.
			switch (e.KeyCode)
			{
				//-----------------
				//Enter key pressed
				//Close and save
				case Keys.Enter:
					m_inplaceManager.Close(false);
					break;

				//------------------
				//Escape key pressed
				//Close and cancel
				case Keys.Escape:
					m_inplaceManager.Close(true);
					break;
			}
			base.OnKeyDown(e);
		}
		#endregion


		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}

		#endregion

		//PUBLIC PROTOTYPES
		public abstract void SaveInplaceEdits();

		private System.ComponentModel.IContainer components;
	}
}
