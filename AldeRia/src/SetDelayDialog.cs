/*
 * Edits a delay shown in seconds and kept in milliseconds; OK and Cancel both close the dialog,
 * but only OK sets the OK result.
 */
using System;
using System.Windows.Forms;

using AldeRiaRes;


namespace AldeRia
{
	internal class SetDelayDialog : SetDelayResource
	{
		public SetDelayDialog() : base()
		{
			base.ButtonOk.Click		+= OnDone;
			base.ButtonCancel.Click	+= OnDone;
		}

		///////////////////////////////////////////////////////////

		public uint Value 
		{
			get { return (uint)(this.UpDownValue.Value * 1000);}
			// The setter divides by 1000, so 1500 milliseconds is shown as 1.5 seconds.
			set { this.UpDownValue.Value = (decimal)(value / 1000.0);}
		}

		void OnDone(Object sender, EventArgs e)
		{
			if(sender == base.ButtonOk)
				base.DialogResult = DialogResult.OK;

			base.Close();
		}
		

		#region Visual Studio generated code.

		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// SetDelayDialog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.ClientSize = new System.Drawing.Size(284, 112);
			this.Name = "SetDelayDialog";
			this.TopMost = false;
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion
	}
}
