/*
 * Edits a command node as three action blocks (press, repeat and release), each in its own editor
 * control laid over a placeholder panel. Setting Command loads the node's name and blocks into the
 * name box, check boxes and editors. Reading Command writes them back: it detaches every child,
 * reattaches the three edited blocks with their types set, and assigns a Guid if the node has
 * none. Dirty merges name edits with each editor's own flag, so the usual order is construct, set
 * Command, show, then read Command after OK.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using BrilaDex;
using BraveRia.Schema.SD;

using AldeRiaRes;

namespace AldeRia
{
    /// <summary>
    /// Edits one command as three blocks: press, repeat and release.
    /// </summary>
    public class ActionCommandDialog : ActionCommandResource
    {
        private CommandAction m_cmd = CommandAction.CreateNode(null);
        /// <summary>
        /// Read only in OnCreateControl, so it must be set before the form's controls are created
        /// to have any effect.
        /// </summary>
        private bool m_name_focused = false;
        /// <summary>
        /// Set only by name edits and cleared by LoadCommand; changes inside the block editors are
        /// tracked by the editors themselves.
        /// </summary>
        private bool m_dirty = false;

        /// <summary>
        /// Null until InitializeComponent runs inside ClassSetup, after the event handlers are
        /// attached.
        /// </summary>
        private ActionCommandEditor m_press;
        private ActionCommandEditor m_repeat;
        private ActionCommandEditor m_release;

        public ActionCommandDialog(string commandName)
        {
            // Handlers are wired before the editors exist, but none of them fires until the form
            // is shown.
            ClassSetup();
            // This raises TextChanged and sets m_dirty, but a later Command set clears the flag;
            // because the box is then no longer empty, this name is kept over the stored one.
            EditName.Text = commandName;
        }

        public ActionCommandDialog()
        {
            ClassSetup();
        }

        private void ClassSetup()
        {
            // Both buttons share one handler, which uses the sender to tell them apart.
            ButtonOk.Click += new EventHandler(OnDone);
            ButtonCancel.Click += new EventHandler(OnDone);

            CheckPress.CheckedChanged += new EventHandler(OnPressCheckChanged);
            CheckRepeat.CheckedChanged += new EventHandler(OnRepeatCheckChanged);
            CheckRecord.CheckedChanged += new EventHandler(OnRecordChanged);

            EditName.TextChanged += new EventHandler(OnNameChanged);

            //////
            // Inject our special editorControls in place of textboxes.
            //////
            InitializeComponent();
            // Overrides the four-side anchoring set during setup; OnLayout sizes the editors from
            // the panels instead.
            m_press.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            m_repeat.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            m_release.Anchor = AnchorStyles.Left | AnchorStyles.Right;
        }

        public BraveRia.Schema.SD.CommandAction Command
        {
            get
            {
                // Reading the property writes the editor contents back into the command, so every
                // read reparents the blocks.
                SaveCommand();
                return m_cmd;
            }
            set
            {
                m_cmd = value;
                // Reloads the name, check boxes and editors from the node just assigned.
                LoadCommand();
            }
        }

        public bool NameFocus
        {
            get { return m_name_focused; }
            set { m_name_focused = value; }
        }

        public bool Dirty
        {
            // True if the name changed since the last load, or if any of the three editors reports
            // a change.
            get {return m_dirty || m_press.Dirty || m_repeat.Dirty || m_release.Dirty;}
        }

        private void OnDone(object sender, EventArgs e)
        {
            // Cancel leaves DialogResult unchanged and only closes.
            if (sender == this.ButtonOk) DialogResult = DialogResult.OK;
            Close();
        }

        private void OnPressCheckChanged(object sender, EventArgs args)
        {
            // Release has no matching box because it is always in macro mode.
            m_press.MacroMode = CheckPress.Checked;
        }

        private void OnRepeatCheckChanged(object sender, EventArgs args)
        {
            m_repeat.MacroMode = CheckRepeat.Checked;
        }

        private void OnRecordChanged(object sender, EventArgs args)
        {
            // One box drives mouse recording for all three editors together.
            m_press.RecordMouse = CheckRecord.Checked;
            m_repeat.RecordMouse = CheckRecord.Checked;
            m_release.RecordMouse = CheckRecord.Checked;
        }

        private void OnNameChanged(object sender, EventArgs e)
        {
            m_dirty = true;
        }

        protected override void OnCreateControl()
        {
            // Focus is chosen before the base call, but text is selected after it, once the
            // control handles exist.
            if (m_name_focused)
            {
                EditName.Focus();
            }
            else
            {
                m_press.Focus();
            }
            base.OnCreateControl();
            if (m_name_focused)
            {
                EditName.SelectAll();
            }
        }

        private void LoadCommand()
        {
            // Reset so a command without press or repeat blocks leaves both options off.
            CheckPress.Checked = false;
            CheckRepeat.Checked = false;

            // A name passed to the constructor is kept over the stored name.
            if (!string.IsNullOrEmpty(m_cmd.Name) && string.IsNullOrEmpty(EditName.Text))
            {
                EditName.Text = m_cmd.Name;
            }
            // Neither the given nor the loaded name is an edit.
            m_dirty = false;

            // Children that are not ActionBlock are skipped. If two blocks share a type, the later
            // one wins, because each assignment replaces that editor's block.
            foreach (BraveRia.Base nn in m_cmd)
            {
                ActionBlock b = nn as ActionBlock;
                if (b == null) continue;

                switch (b.BlockType)
                {
                    case ActionBlock.EnumBlockType.BlockMake:
                        // For example, a BlockMake block with PlayMacro checks CheckPress, which
                        // raises OnPressCheckChanged and turns on macro mode for the press editor.
                        CheckPress.Checked = (b.PlaybackType == ActionBlock.EnumPlaybackType.PlayMacro);
                        m_press.Block = b;
                        break;
                    case ActionBlock.EnumBlockType.BlockRepeat:
                        CheckRepeat.Checked = (b.PlaybackType == ActionBlock.EnumPlaybackType.PlayMacro);
                        m_repeat.Block = b;
                        break;
                    case ActionBlock.EnumBlockType.BlockBreak:
                        // The release block is always forced to macro playback, both on load and
                        // on save.
                        b.PlaybackType = ActionBlock.EnumPlaybackType.PlayMacro;
                        m_release.Block = b;
                        m_release.MacroMode = true;
                        break;
                }
            }

            // CheckedChanged fires only when the value changes, so a box that stayed false never
            // updated its editor. Setting MacroMode here makes each editor match its box either
            // way.
            m_press.MacroMode = CheckPress.Checked;
            m_repeat.MacroMode = CheckRepeat.Checked;
            m_release.MacroMode = true;
        }

        private void SaveCommand()
        {
            // Make list to disconeect all child node
            List<BraveRia.Base> nodes = new List<BraveRia.Base>();
            // Children are copied to a list first, so the detaching loop does not walk the same
            // children it is removing.
            foreach (BraveRia.Base n in m_cmd)
            {
                nodes.Add(n);
            }

            // Do disconmect
            foreach (BraveRia.Base n in nodes)
            {
                n.Parent = null;
            }

            // Any other children the command had are detached and not re-added; only the three
            // edited blocks remain.
            CommandAction action = m_cmd;

            // Each editor's block gets its type from the editor that holds it, so a block moved
            // between editors takes its new slot's type.
            ActionBlock press = m_press.Block;
            press.BlockType = ActionBlock.EnumBlockType.BlockMake;
            press.Parent = action;

            ActionBlock repeat = m_repeat.Block;
            repeat.BlockType = ActionBlock.EnumBlockType.BlockRepeat;
            repeat.Parent = action;

            ActionBlock release = m_release.Block;
            release.BlockType = ActionBlock.EnumBlockType.BlockBreak;
            release.PlaybackType = ActionBlock.EnumPlaybackType.PlayMacro;
            release.Parent = action;

            // A new command gets its id on first save; existing ids are kept.
            if (m_cmd.Guid == Guid.Empty)
            {
                m_cmd.Guid = Guid.NewGuid();
            }

            m_cmd.Name = EditName.Text;
            m_cmd.DownSaveFlag(true);
        }

        /// <summary>
        /// Creates the three editors at fixed design positions and adds them to the form. Each
        /// SetChildIndex(…, 0) brings its editor to the front, so release ends up frontmost. Tab
        /// indices 1 to 9 alternate each editor with its check box, then the Ok and Cancel buttons.
        /// </summary>
        private void InitializeComponent()
        {
            m_press = new ActionCommandEditor();
            m_repeat = new ActionCommandEditor();
            m_release = new ActionCommandEditor();
            this.SuspendLayout();

            this.AutoScaleMode = AutoScaleMode.Font;

            //
            // m_press
            //
            m_press.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            m_press.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right | AnchorStyles.Bottom;
            m_press.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            m_press.ShowName = false;
            m_press.Location = new System.Drawing.Point(12, 60);
            m_press.Name = "m_press";
            m_press.NameFocus = false;
            m_press.NameHeight = 20;
            m_press.RecordMouse = false;
            m_press.ShowButtons = false;
            m_press.ShowTime = true;
            m_press.Size = new System.Drawing.Size(458, 70);
            m_press.PerformAutoScale();

            //
            // m_repeat
            //
            m_repeat.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            m_repeat.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right | AnchorStyles.Bottom;
            m_repeat.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            m_repeat.ShowName = false;
            m_repeat.Location = new System.Drawing.Point(12, 160);
            m_repeat.Name = "m_repeat";
            m_repeat.NameFocus = false;
            m_repeat.NameHeight = 20;
            m_repeat.RecordMouse = false;
            m_repeat.ShowButtons = false;
            m_repeat.ShowTime = true;
            m_repeat.Size = new System.Drawing.Size(458, 70);

            //
            // m_release
            //
            m_release.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            m_release.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right | AnchorStyles.Bottom;
            m_release.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            m_release.ShowName = false;
            m_release.Location = new System.Drawing.Point(12, 260);
            m_release.Name = "m_release";
            m_release.NameFocus = false;
            m_release.NameHeight = 20;
            m_release.RecordMouse = false;
            m_release.ShowButtons = false;
            m_release.ShowTime = true;
            m_release.Size = new System.Drawing.Size(458, 70);

            // Controls

            Controls.Add(m_release);
            Controls.Add(m_repeat);
            Controls.Add(m_press);
            Controls.SetChildIndex(m_press, 0);
            Controls.SetChildIndex(m_repeat, 0);
            Controls.SetChildIndex(m_release, 0);


            EditName.TabIndex = 1;
            m_press.TabIndex = 2;
            CheckPress.TabIndex = 3;
            m_repeat.TabIndex = 4;
            CheckRepeat.TabIndex = 5;
            m_release.TabIndex = 6;
            CheckRecord.TabIndex = 7;
            ButtonOk.TabIndex = 8;
            ButtonCancel.TabIndex = 9;

            //
            // Dialog
            //
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;

            this.PerformAutoScale();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            // The base layout runs first so the panels have their final bounds before the editors
            // copy them.
            base.OnLayout(levent);

            // Layout can run during InitializeComponent before the panels exist, so both are
            // checked first.
            if (m_press != null && this.Panel1 != null)
            {
                // Each editor takes its panel's exact bounds, which replaces the design positions
                // (60, 160, 260) after the first layout.
                m_press.Location = this.Panel1.Location;
                m_press.Size = this.Panel1.Size;

                m_repeat.Location = this.Panel2.Location;
                m_repeat.Size = this.Panel2.Size;

                m_release.Location = this.Panel3.Location;
                m_release.Size = this.Panel3.Size;
            }
        }
    }
}
