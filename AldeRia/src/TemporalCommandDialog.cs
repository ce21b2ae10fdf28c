/*
 * Dialog editing a temporal command: its name in the EditName box and the rest in an embedded
 * TemporalCommandEditor. Assigning Command loads both; reading Command first writes them back into
 * a command, so each read returns the editor's current state.
 */
using System;
using System.Windows.Forms;

using BraveRia.Schema.SD;
using AldeRia.Utils;
using AldeRiaRes;
using AldeRiaRes.Properties;

namespace AldeRia
{
	public class TemporalCommandDialog : TemporalCommandResource
	{
		bool			   m_dirty;
		TemporalCommandEditor m_temporal;
		
		CommandTemporal m_cmd = CommandTemporal.CreateNode(null);

		public TemporalCommandDialog() : base()
		{
			base.ButtonOk.Click		+= OnDone;
			base.ButtonCancel.Click	+= OnDone;
			base.EditName.TextChanged += OnNameChanged;

			// m_temporal is created here, so CommandList, DoNothingName and NameFocus can only be
			// used once construction finishes.
			InitializeComponent();
		}

		public CommandTemporal Command
		{
			get { SaveCommand(); return m_cmd;}
			set { m_cmd = value; LoadCommand(); }
		}

		public CommandList CommandList
		{
			get { return m_temporal.CommandList;}
			set { m_temporal.CommandList = value; }
		}

		public string DoNothingName
		{
			get{return m_temporal.DoNothingName;}
			set { m_temporal.DoNothingName = value;}
		}


		public Boolean NameFocus
		{ 
			get { return this.EditName.Focused;}
			set 
			{ 
				if(value)
					this.EditName.Focus();
				else
					m_temporal.Focus();
			}
		}

		public Boolean Dirty									{get{return m_dirty;}}

		void OnDone(Object sender, EventArgs e)
		{
			if(sender == base.ButtonOk)
				base.DialogResult = DialogResult.OK;
			
			base.Close();
		}

		private void OnNameChanged(object sender, EventArgs e)
		{
			// Dirty is set only by editing the name; loading a command sets the name text without
			// marking the dialog dirty.
			m_dirty = true;
		}

		void LoadCommand()
		{
			base.EditName.TextChanged -= OnNameChanged;
			base.EditName.Text				= m_cmd.Name;
			base.EditName.TextChanged += OnNameChanged;
			m_temporal.Command				= m_cmd;
		}

		void SaveCommand()
		{
			// The stored command is replaced by the editor's, and then the name box text is
			// applied to it.
			m_cmd = m_temporal.Command;
			m_cmd.Name						= base.EditName.Text;
			((BraveRia.Base)m_cmd).DownSaveFlag(true);
		}

		
		#region Visual Studio generated code

		private void InitializeComponent()
		{
			this.m_temporal = new AldeRia.TemporalCommandEditor();
			this.SuspendLayout();
			// 
			// m_temporal
			// 
			this.m_temporal.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.m_temporal.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.m_temporal.ShowName = false;
			this.m_temporal.Location = new System.Drawing.Point(12, 50);
			this.m_temporal.Name = "m_temporal";
			this.m_temporal.NameFocus = false;
			this.m_temporal.NameHeight = 20;
			this.m_temporal.ShowButtons = false;
			this.m_temporal.Size = new System.Drawing.Size(410, 70);
			this.Controls.Add(this.m_temporal);
			// 
			// TemporalCommandDialog
			// 
			this.Name = "TemporalCommandDialog";
			this.Controls.SetChildIndex(this.m_temporal, 0);
			this.EditName.TabIndex = 1;
			this.m_temporal.TabIndex = 2;
			this.ButtonOk.TabIndex = 3;
			this.ButtonCancel.TabIndex = 4;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion


	}
}
