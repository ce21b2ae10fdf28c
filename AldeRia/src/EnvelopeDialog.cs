/*
 * Wraps an EnvelopeEditor, with its own buttons hidden, in a modal form. The Envelope property
 * passes straight through to that editor. OK and Cancel both close the form, and only OK sets
 * DialogResult.
 */
using System;

using System.Drawing;
using System.Windows.Forms;

using BraveRia;
using BraveRia.Schema.SD;

using AldeRia;
using AldeRiaRes;

namespace AldeRia
{
    public class EnvelopeDialog : EnvelopeResource
    {
        public EnvelopeDialog()
        {
            // Runs first because the Envelope property reads and writes m_envelope, which is
            // created here.
            InitializeComponent();
            ButtonOk.Click += new System.EventHandler(this.OnDone);
            ButtonCancel.Click += new System.EventHandler(this.OnDone);
        }

        public Envelope Envelope
        {
            get
            {
                return m_envelope.Envelope;
            }
            set
            {
                m_envelope.Envelope = value;
            }
        } 

        
         void OnDone( Object sender, EventArgs args )
         {
            if( sender == ButtonOk ) DialogResult = DialogResult.OK;
            Close();
         }

         void InitializeComponent()
         {
             this.m_envelope = new EnvelopeEditor();
             this.SuspendLayout();
             // 
             // m_envelope
             // 
             this.m_envelope.Location = new System.Drawing.Point(12, 12);
             this.m_envelope.Name = "m_envelope";
             this.m_envelope.ShowButtons = false;
             this.m_envelope.ShowEditors = true;
             this.m_envelope.Size = new System.Drawing.Size(316, 365);
             this.m_envelope.TabIndex = 2;
             // 
             // EnvelopeDialog
             // 
             this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
             this.ClientSize = new System.Drawing.Size(340, 418);
             this.Controls.Add(this.m_envelope);
             this.Name = "EnvelopeDialog";
             this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
             this.Controls.SetChildIndex(this.m_envelope, 0);
             this.ResumeLayout(false);

         }

		private EnvelopeEditor m_envelope;
    }
}
