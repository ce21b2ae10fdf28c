/*
 * Edits a command cycle in a modal form: the name sits in the form's own text box and the rest of
 * the cycle in an embedded CycleCommandEditor. Assigning Command loads both controls and clears
 * the name-dirty flag. Reading Command pulls the edited cycle back out of the editor, writes the
 * name onto it and calls DownSaveFlag(true). OK and Cancel both close the form, and only OK sets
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
    // Editor for Command Cycles.

    public class CycleCommandDialog : CycleCommandResource
    {
        public CycleCommandDialog()
        {
            ButtonOk.Click += new System.EventHandler(this.OnDone);
            ButtonCancel.Click += new System.EventHandler(this.OnDone);
            // Any name edit sets the dirty flag; LoadCommand clears it after assigning a
            // command.
            EditName.TextChanged += new EventHandler(OnNameChanged);
            InitializeComponent();
        }

        public CommandCycle Command
        {
            get
            {
                // Every read runs SaveCommand, so m_cmd is replaced by the editor's command and
                // DownSaveFlag(true) is called even when nothing was changed.
                SaveCommand();
                return m_cmd;
            }
            set
            {
                m_cmd = value;
                LoadCommand();
            }
        }

        public CommandList CommandList
        {
            get
            {
                return m_cycles.CommandList;
            }
            set
            {
                m_cycles.CommandList = value;
            }
        }

 
        public string DoNothingName
        {
            get
            {
                return m_cycles.DoNothingName;
            }
            set
            {
                m_cycles.DoNothingName = value;
            }
        }

        public bool NameFocus
        {
            get
            {
                return EditName.Focused;
            }
            set
            {
                if (value)
                {
                    EditName.Focus();
                }
                else
                {
                    m_cycles.Focus();
                }
            }
        }

        public bool Dirty
        {
            get
            {
                // True if the name was edited since the last Command assignment, or if the
                // embedded editor reports its own changes.
                return m_dirty || m_cycles.Dirty;
            }
        }

        // Internal routines.

        private void OnDone(Object sender, EventArgs e)
        {
            if (sender == ButtonOk)
            {
                DialogResult = DialogResult.OK;
            }
            Close();
        }

        private void OnNameChanged(Object sender, EventArgs e)
        {
            m_dirty = true;
        }

        private void LoadCommand()
        {
            EditName.Text = m_cmd.Name;
            m_cycles.Command = m_cmd;
            // Cleared last because assigning EditName.Text above fires OnNameChanged, which sets
            // the flag.
            m_dirty = false;
        }

        private void SaveCommand()
        {
            m_cmd = m_cycles.Command;
            m_cmd.Name = EditName.Text;
            m_cmd.DownSaveFlag(true);
        }

        private void InitializeComponent()
        {
            this.m_cycles = new CycleCommandEditor();
            this.SuspendLayout();
            // 
            // m_cycles
            // 
            this.m_cycles.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_cycles.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_cycles.ShowName = false;
            this.m_cycles.Location = new System.Drawing.Point(12, 50);
            this.m_cycles.Name = "m_cycles";
            this.m_cycles.NameFocus = false;
            this.m_cycles.NameHeight = 20;
            this.m_cycles.ShowButtons = false;
            this.m_cycles.Size = new System.Drawing.Size(410, 70);
            this.Controls.Add(this.m_cycles);

            // 
            // CycleCommandDialog
            //  

            this.Name = "CycleCommandDialog";
            this.Controls.SetChildIndex(this.m_cycles, 0);
            this.EditName.TabIndex = 1;
            this.m_cycles.TabIndex = 2;
            this.ButtonOk.TabIndex = 3;
            this.ButtonCancel.TabIndex = 4;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Starts as a node from CreateNode(null), so reading Command before any assignment has an
        /// object to name.
        /// </summary>
        CommandCycle m_cmd = CommandCycle.CreateNode(null);
        bool m_dirty = false;
	    private CycleCommandEditor m_cycles;
    }
}
