using System.ComponentModel;
using System.Windows.Forms;


namespace AldeRia
{
    partial class CycleCommandEditor
    {
        private IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Designer Generated Code

        private void InitializeComponent()
        {
			this.m_name = new System.Windows.Forms.TextBox();
			this.m_scroll = new System.Windows.Forms.HScrollBar();
			this.m_cancel = new System.Windows.Forms.Button();
			this.m_ok = new System.Windows.Forms.Button();
			this.m_cycles = new AldeRia.Impl.CycleCommandControl();
			this.SuspendLayout();
			// 
			// m_name
			// 
			this.m_name.Location = new System.Drawing.Point(0, 2);
			this.m_name.Name = "m_name";
			this.m_name.Size = new System.Drawing.Size(471, 20);
			this.m_name.TabIndex = 0;
			// 
			// m_scroll
			// 
			this.m_scroll.Location = new System.Drawing.Point(0, 88);
			this.m_scroll.Name = "m_scroll";
			this.m_scroll.Size = new System.Drawing.Size(471, 17);
			this.m_scroll.TabIndex = 4;
			// 
			// m_cancel
			// 
			this.m_cancel.Location = new System.Drawing.Point(396, 43);
			this.m_cancel.Name = "m_cancel";
			this.m_cancel.Size = new System.Drawing.Size(75, 23);
			this.m_cancel.TabIndex = 3;
			this.m_cancel.UseVisualStyleBackColor = true;
			// 
			// m_ok
			// 
			this.m_ok.Location = new System.Drawing.Point(396, 21);
			this.m_ok.Name = "m_ok";
			this.m_ok.Size = new System.Drawing.Size(75, 23);
			this.m_ok.TabIndex = 2;
			this.m_ok.UseVisualStyleBackColor = true;
			// 
			// m_cycles
			// 
			this.m_cycles.Location = new System.Drawing.Point(0, 21);
			this.m_cycles.Name = "m_cycles";
			this.m_cycles.Size = new System.Drawing.Size(400, 67);
			this.m_cycles.TabIndex = 1;
			// 
			// CycleCommandEditor
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.m_cycles);
			this.Controls.Add(this.m_name);
			this.Controls.Add(this.m_scroll);
			this.Controls.Add(this.m_cancel);
			this.Controls.Add(this.m_ok);
			this.Name = "CycleCommandEditor";
			this.Size = new System.Drawing.Size(474, 105);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

        #endregion

        private TextBox m_name;
        private HScrollBar m_scroll;
        private Button m_cancel;
        private Button m_ok;
        private AldeRia.Impl.CycleCommandControl m_cycles;
    }
}
