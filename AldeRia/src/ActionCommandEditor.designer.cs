namespace AldeRia
{
  partial class ActionCommandEditor
  {
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.m_block = new AldeRia.Impl.ActionBlockControl();
      this.m_name = new System.Windows.Forms.TextBox();
      this.m_ok = new System.Windows.Forms.Button();
      this.m_cancel = new System.Windows.Forms.Button();
      this.m_record = new System.Windows.Forms.CheckBox();
      this.m_scroll = new System.Windows.Forms.HScrollBar();
      this.SuspendLayout();
      // 
      // m_block
      // 
      this.m_block.Location = new System.Drawing.Point(0, 19);
      this.m_block.Name = "m_block";
      this.m_block.Size = new System.Drawing.Size(400, 67);
      this.m_block.TabIndex = 1;
      // 
      // m_name
      // 
      this.m_name.Location = new System.Drawing.Point(0, 0);
      this.m_name.Name = "m_name";
      this.m_name.Size = new System.Drawing.Size(471, 20);
      this.m_name.TabIndex = 0;
      this.m_name.TextChanged += new System.EventHandler(this.OnNameChanged);
      // 
      // m_ok
      // 
      this.m_ok.Location = new System.Drawing.Point(396, 19);
      this.m_ok.Name = "m_ok";
      this.m_ok.Size = new System.Drawing.Size(75, 23);
      this.m_ok.TabIndex = 2;
      this.m_ok.UseVisualStyleBackColor = true;
      this.m_ok.Click += new System.EventHandler(this.OnOkClicked);
      // 
      // m_cancel
      // 
      this.m_cancel.Location = new System.Drawing.Point(396, 41);
      this.m_cancel.Name = "m_cancel";
      this.m_cancel.Size = new System.Drawing.Size(75, 23);
      this.m_cancel.TabIndex = 3;
      this.m_cancel.UseVisualStyleBackColor = true;
      this.m_cancel.Click += new System.EventHandler(this.OnCancelClicked);
      // 
      // m_record
      // 
      this.m_record.Appearance = System.Windows.Forms.Appearance.Button;
      this.m_record.Location = new System.Drawing.Point(396, 62);
      this.m_record.Name = "m_record";
      this.m_record.Size = new System.Drawing.Size(75, 24);
      this.m_record.TabIndex = 4;
      this.m_record.UseVisualStyleBackColor = true;
      this.m_record.CheckedChanged += new System.EventHandler(this.OnRecordChanged);
      // 
      // m_scroll
      // 
      this.m_scroll.Location = new System.Drawing.Point(0, 86);
      this.m_scroll.Name = "m_scroll";
      this.m_scroll.Size = new System.Drawing.Size(471, 17);
      this.m_scroll.TabIndex = 5;
      // 
      // ActionCommandEditor
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.m_scroll);
      this.Controls.Add(this.m_record);
      this.Controls.Add(this.m_cancel);
      this.Controls.Add(this.m_ok);
      this.Controls.Add(this.m_name);
      this.Controls.Add(this.m_block);
      this.Name = "ActionCommandEditor";
      this.Size = new System.Drawing.Size(471, 107);
      this.Cursor = System.Windows.Forms.Cursors.Default;
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    /// <summary>
    /// Action block control.
    /// </summary>
    private AldeRia.Impl.ActionBlockControl m_block;

    /// <summary>
    /// Name edit control.
    /// </summary>
    private System.Windows.Forms.TextBox m_name;

    /// <summary>
    /// OK button.
    /// </summary>
    private System.Windows.Forms.Button m_ok;

    /// <summary>
    /// Cancel button.
    /// </summary>
    private System.Windows.Forms.Button m_cancel;

    /// <summary>
    /// Record button.
    /// </summary>
    private System.Windows.Forms.CheckBox m_record;

    /// <summary>
    /// Horizontal scroll bar.
    /// </summary>
    private System.Windows.Forms.HScrollBar m_scroll;
  }
}
