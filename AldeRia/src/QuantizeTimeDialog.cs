/*
 * Dialog reading a time in seconds; OK and Cancel both close it, but only OK sets the OK result.
 */
using System;
using System.Windows.Forms;

using AldeRiaRes;

namespace AldeRia
{
	internal class QuantizeTimeDialog : QuantizeTimeResource
	{
		public QuantizeTimeDialog() : base()
		{
			base.ButtonOk.Click		+= OnDone;
			base.ButtonCancel.Click	+= OnDone;
		}

		/// <summary>
		/// Seconds become milliseconds: 0.25 gives 250, and the cast drops any fraction of a
		/// millisecond.
		/// </summary>
		public uint Value { get { return (uint)(this.UpDownValue.Value * 1000);}}

		void OnDone(Object sender, EventArgs args)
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
			// QuantizeTimeDialog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.ClientSize = new System.Drawing.Size(284, 112);
			this.Name = "QuantizeTimeDialog";
			this.TopMost = false;
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion
	}
}
