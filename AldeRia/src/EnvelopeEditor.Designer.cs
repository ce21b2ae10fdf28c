namespace AldeRia
{
    partial class EnvelopeEditor
    {
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.m_envelope = new Impl.EnvelopeControl();
            this.m_lower_straight = new System.Windows.Forms.CheckBox();
            this.m_lower_quadratic = new System.Windows.Forms.CheckBox();
            this.m_lower_cubic = new System.Windows.Forms.CheckBox();
            this.m_upper_cubic = new System.Windows.Forms.CheckBox();
            this.m_upper_quadratic = new System.Windows.Forms.CheckBox();
            this.m_upper_straight = new System.Windows.Forms.CheckBox();
            this.m_lower_value = new System.Windows.Forms.TrackBar();
            this.m_upper_value = new System.Windows.Forms.TrackBar();
            this.m_reset = new System.Windows.Forms.Button();
            this.m_invert = new System.Windows.Forms.CheckBox();
            this.m_ok = new System.Windows.Forms.Button();
            this.m_cancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.m_lower_value)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_upper_value)).BeginInit();
            this.SuspendLayout();
            // 
            // m_envelope
            // 
            this.m_envelope.Location = new System.Drawing.Point(0, 49);
            this.m_envelope.Name = "m_envelope";
            this.m_envelope.Size = new System.Drawing.Size(317, 241);
            this.m_envelope.TabIndex = 0;
            // 
            // m_lower_straight
            // 
            this.m_lower_straight.Appearance = System.Windows.Forms.Appearance.Button;
            this.m_lower_straight.Location = new System.Drawing.Point(0, 0);
            this.m_lower_straight.Name = "m_lower_straight";
            this.m_lower_straight.Size = new System.Drawing.Size(24, 24);
            this.m_lower_straight.TabIndex = 1;
            this.m_lower_straight.UseVisualStyleBackColor = true;
            this.m_lower_straight.Click += new System.EventHandler(this.OnLowerStraightClicked);
            // 
            // m_lower_quadratic
            // 
            this.m_lower_quadratic.Appearance = System.Windows.Forms.Appearance.Button;
            this.m_lower_quadratic.Location = new System.Drawing.Point(23, 0);
            this.m_lower_quadratic.Name = "m_lower_quadratic";
            this.m_lower_quadratic.Size = new System.Drawing.Size(24, 24);
            this.m_lower_quadratic.TabIndex = 2;
            this.m_lower_quadratic.UseVisualStyleBackColor = true;
            this.m_lower_quadratic.Click += new System.EventHandler(this.OnLowerQuadraticClicked);
            // 
            // m_lower_cubic
            // 
            this.m_lower_cubic.Appearance = System.Windows.Forms.Appearance.Button;
            this.m_lower_cubic.Location = new System.Drawing.Point(46, 0);
            this.m_lower_cubic.Name = "m_lower_cubic";
            this.m_lower_cubic.Size = new System.Drawing.Size(24, 24);
            this.m_lower_cubic.TabIndex = 3;
            this.m_lower_cubic.UseVisualStyleBackColor = true;
            this.m_lower_cubic.Click += new System.EventHandler(this.OnLowerCubicClicked);
            // 
            // m_upper_cubic
            // 
            this.m_upper_cubic.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_upper_cubic.Appearance = System.Windows.Forms.Appearance.Button;
            this.m_upper_cubic.Location = new System.Drawing.Point(294, 0);
            this.m_upper_cubic.Name = "m_upper_cubic";
            this.m_upper_cubic.Size = new System.Drawing.Size(24, 24);
            this.m_upper_cubic.TabIndex = 6;
            this.m_upper_cubic.UseVisualStyleBackColor = true;
            this.m_upper_cubic.Click += new System.EventHandler(this.OnUpperCubicClicked);
            // 
            // m_upper_quadratic
            // 
            this.m_upper_quadratic.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_upper_quadratic.Appearance = System.Windows.Forms.Appearance.Button;
            this.m_upper_quadratic.Location = new System.Drawing.Point(271, 0);
            this.m_upper_quadratic.Name = "m_upper_quadratic";
            this.m_upper_quadratic.Size = new System.Drawing.Size(24, 24);
            this.m_upper_quadratic.TabIndex = 5;
            this.m_upper_quadratic.UseVisualStyleBackColor = true;
            this.m_upper_quadratic.Click += new System.EventHandler(this.OnUpperQuadraticClicked);
            // 
            // m_upper_straight
            // 
            this.m_upper_straight.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_upper_straight.Appearance = System.Windows.Forms.Appearance.Button;
            this.m_upper_straight.Location = new System.Drawing.Point(248, 0);
            this.m_upper_straight.Name = "m_upper_straight";
            this.m_upper_straight.Size = new System.Drawing.Size(24, 24);
            this.m_upper_straight.TabIndex = 4;
            this.m_upper_straight.UseVisualStyleBackColor = true;
            this.m_upper_straight.Click += new System.EventHandler(this.OnUpperStraightClicked);
            // 
            // m_lower_value
            // 
            this.m_lower_value.AutoSize = false;
            this.m_lower_value.LargeChange = 1024;
            this.m_lower_value.Location = new System.Drawing.Point(0, 25);
            this.m_lower_value.Maximum = 65535;
            this.m_lower_value.Name = "m_lower_value";
            this.m_lower_value.Size = new System.Drawing.Size(145, 25);
            this.m_lower_value.TabIndex = 7;
            this.m_lower_value.TickStyle = System.Windows.Forms.TickStyle.None;
            this.m_lower_value.ValueChanged += new System.EventHandler(this.OnLowerValueChanged);
            // 
            // m_upper_value
            // 
            this.m_upper_value.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_upper_value.AutoSize = false;
            this.m_upper_value.LargeChange = 1024;
            this.m_upper_value.Location = new System.Drawing.Point(169, 25);
            this.m_upper_value.Maximum = 65535;
            this.m_upper_value.Name = "m_upper_value";
            this.m_upper_value.Size = new System.Drawing.Size(149, 25);
            this.m_upper_value.TabIndex = 8;
            this.m_upper_value.TickStyle = System.Windows.Forms.TickStyle.None;
            this.m_upper_value.ValueChanged += new System.EventHandler(this.OnUpperValueChanged);
            // 
            // m_reset
            // 
            this.m_reset.Location = new System.Drawing.Point(146, 0);
            this.m_reset.Name = "m_reset";
            this.m_reset.Size = new System.Drawing.Size(24, 24);
            this.m_reset.TabIndex = 9;
            this.m_reset.UseVisualStyleBackColor = true;
            this.m_reset.Click += new System.EventHandler(this.OnResetClicked);
            // 
            // m_invert
            // 
            this.m_invert.Appearance = System.Windows.Forms.Appearance.Button;
            this.m_invert.Location = new System.Drawing.Point(146, 23);
            this.m_invert.Name = "m_invert";
            this.m_invert.Size = new System.Drawing.Size(24, 24);
            this.m_invert.TabIndex = 10;
            this.m_invert.UseVisualStyleBackColor = true;
            this.m_invert.CheckedChanged += new System.EventHandler(this.OnInvertChanged);
            // 
            // m_ok
            // 
            this.m_ok.Location = new System.Drawing.Point(123, 0);
            this.m_ok.Name = "m_ok";
            this.m_ok.Size = new System.Drawing.Size(24, 24);
            this.m_ok.TabIndex = 11;
            this.m_ok.UseVisualStyleBackColor = true;
            this.m_ok.Click += new System.EventHandler(this.OnOkClick);
            // 
            // m_cancel
            // 
            this.m_cancel.Location = new System.Drawing.Point(169, 0);
            this.m_cancel.Name = "m_cancel";
            this.m_cancel.Size = new System.Drawing.Size(24, 24);
            this.m_cancel.TabIndex = 12;
            this.m_cancel.UseVisualStyleBackColor = true;
            this.m_cancel.Click += new System.EventHandler(this.OnCancelClick);
            // 
            // EnvelopeEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_cancel);
            this.Controls.Add(this.m_ok);
            this.Controls.Add(this.m_invert);
            this.Controls.Add(this.m_reset);
            this.Controls.Add(this.m_upper_value);
            this.Controls.Add(this.m_lower_value);
            this.Controls.Add(this.m_upper_cubic);
            this.Controls.Add(this.m_upper_quadratic);
            this.Controls.Add(this.m_upper_straight);
            this.Controls.Add(this.m_lower_cubic);
            this.Controls.Add(this.m_lower_quadratic);
            this.Controls.Add(this.m_lower_straight);
            this.Controls.Add(this.m_envelope);
            this.Name = "EnvelopeEditor";
            this.Size = new System.Drawing.Size(317, 290);
            ((System.ComponentModel.ISupportInitialize)(this.m_lower_value)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_upper_value)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private Impl.EnvelopeControl m_envelope;
        private System.Windows.Forms.CheckBox m_lower_straight;
        private System.Windows.Forms.CheckBox m_lower_quadratic;
        private System.Windows.Forms.CheckBox m_lower_cubic;
        private System.Windows.Forms.CheckBox m_upper_cubic;
        private System.Windows.Forms.CheckBox m_upper_quadratic;
        private System.Windows.Forms.CheckBox m_upper_straight;
        private System.Windows.Forms.TrackBar m_lower_value;
        private System.Windows.Forms.TrackBar m_upper_value;
        private System.Windows.Forms.Button m_reset;
        private System.Windows.Forms.CheckBox m_invert;
        private System.Windows.Forms.Button m_ok;
        private System.Windows.Forms.Button m_cancel;
    }
}
