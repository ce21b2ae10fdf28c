using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using BraveRia;
using BraveRia.Schema.SD;

namespace Pr0fileEditorForms
{
    /// <summary>
    /// The base of the grid's column header control.
    /// </summary>
    public class ViewGridHeaderBase : UserControl
    {
    }

    /// <summary>
    /// A small fixed dialog: a label, a body control and OK/Cancel buttons below.
    /// </summary>
    public class GridDialog : Form
    {
        protected readonly Label Message = new Label();
        protected readonly Button ButtonOkay = new Button();
        protected readonly Button ButtonCancel = new Button();

        protected GridDialog(Control body)
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
            // Height is 90 plus the body's height. Without a body that gives 300 x 90 with the
            // buttons at y 56. A body 120 high gives 210, with the body at y 50 to 170 and the
            // buttons at y 176.
            ClientSize = new Size(300, 90 + (body == null ? 0 : body.Height));
            Message.SetBounds(10, 10, 280, 36);
            ButtonOkay.Text = Localize.OK;
            ButtonOkay.DialogResult = DialogResult.OK;
            // The buttons are placed from the final ClientSize, so the client height must be set
            // before this.
            ButtonOkay.SetBounds(130, ClientSize.Height - 34, 75, 24);
            ButtonCancel.Text = Localize.Cancel;
            ButtonCancel.DialogResult = DialogResult.Cancel;
            ButtonCancel.SetBounds(215, ClientSize.Height - 34, 75, 24);
            // Enter clicks OK and Esc clicks Cancel. The button's DialogResult is what ShowDialog
            // returns.
            AcceptButton = ButtonOkay;
            CancelButton = ButtonCancel;
            Controls.AddRange(new Control[] {Message, ButtonOkay, ButtonCancel});
            if (body != null)
            {
                // The body keeps its own height but always gets the dialog's 280-pixel width.
                body.SetBounds(10, 50, 280, body.Height);
                Controls.Add(body);
            }
        }
    }

    /// <summary>
    /// Asks whether the shift state is to be deleted: Yes or No.
    /// </summary>
    public class AskDeleteShift : GridDialog
    {
        public AskDeleteShift() : base(null)
        {
            Text = Localize.ShiftstateDelete;
            Message.Text = Localize.ShiftstateDeleteAsk;
            ButtonOkay.Text = Localize.Yes;
            // Callers must test for Yes and No, not OK. Enter, through AcceptButton, still answers
            // Yes.
            ButtonOkay.DialogResult = DialogResult.Yes;
            ButtonCancel.Text = Localize.No;
            ButtonCancel.DialogResult = DialogResult.No;
        }
    }

    /// <summary>
    /// Names a shift state; OK writes the name to the shift, an empty one as unnamed (as renaming
    /// in place does).
    /// </summary>
    public class NameShiftDialog : GridDialog
    {
        private readonly TextBox m_name;
        private Shift m_shift;

        /// <summary>
        /// The text box is made here and passed on, so the base can place it and the field can stay
        /// readonly.
        /// </summary>
        public NameShiftDialog() : this(new TextBox())
        {
        }

        private NameShiftDialog(TextBox name) : base(name)
        {
            m_name = name;
            Message.Text = Localize.ShiftstateClick2name;
            // Shift must be set before OK is clicked, because the handler writes to m_shift.
            ButtonOkay.Click += (sender, e) => m_shift.Name = m_name.Text.Length == 0 ? Localize.ShiftstateUnnamed : m_name.Text;
        }

        public Shift Shift
        {
            set
            {
                m_shift = value;
                // Setting a null shift throws here, since its name is read at once.
                m_name.Text = value.Name;
            }
        }
    }

    /// <summary>
    /// Picks the buttons that select the shift state. Each change rewrites the shift's selection
    /// set as one button combination; OK is offered only once the set clashes with no other
    /// shift state.
    /// </summary>
    public class ShiftButtonsDialog : GridDialog
    {
        private readonly CheckedListBox m_buttons;
        private readonly List<uint> m_hids = new List<uint>();

        /// <summary>
        /// CheckOnClick makes a single click toggle an item.
        /// </summary>
        public ShiftButtonsDialog() : this(new CheckedListBox {Height = 120, CheckOnClick = true})
        {
        }

        private ShiftButtonsDialog(CheckedListBox buttons) : base(buttons)
        {
            m_buttons = buttons;
            Text = Localize.ButtonComboClick2SelectButtons;
            // ItemCheck fires before the check state changes, so CheckedIndices still holds the
            // old set. BeginInvoke runs ButtonsChanged once the change has been applied.
            m_buttons.ItemCheck += (sender, e) => BeginInvoke(new MethodInvoker(ButtonsChanged));
        }

        /// <summary>
        /// All three must be set before the dialog loads; OnLoad and ShowClash use them.
        /// </summary>
        public ControlList ControlList { get; set; }
        public Shift Shift { get; set; }
        public ShiftList ShiftList { get; set; }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            List<uint> selected = new List<uint>();
            SelectionSet set = Shift.FindChild(SelectionSet.StaticTag) as SelectionSet;
            if (set != null)
                set.ForEach(combo => combo.ForEach(child => { ButtonHid hid = child as ButtonHid; if (hid != null) selected.Add(hid.Value); }));
            AddButtons(ControlList, selected);
            ShowClash();
        }

        /// <summary>
        /// Non-button nodes are searched recursively. m_hids is filled in step with the list items,
        /// so an item's index is also its HID's index.
        /// </summary>
        private void AddButtons(Base parent, List<uint> selected)
        {
            foreach (Base child in parent)
            {
                ControlButton button = child as ControlButton;
                if (button != null)
                {
                    m_hids.Add(button.Hid);
                    // A button with no name is shown as its HID in hex, e.g. 0x1F0 as "1F0".
                    m_buttons.Items.Add(string.IsNullOrEmpty(button.Name) ? button.Hid.ToString("X") : button.Name, selected.Contains(button.Hid));
                }
                else
                    AddButtons(child, selected);
            }
        }

        private void ButtonsChanged()
        {
            // The whole set is rebuilt on each change, and the shift is written at once. It is
            // therefore already changed when the dialog closes, whichever button closes it.
            SelectionSet set = Shift.FindChild(SelectionSet.StaticTag) as SelectionSet;
            if (set != null)
                set.Parent = null;
            // With no button checked the shift is left with no selection set.
            if (m_buttons.CheckedIndices.Count > 0)
            {
                set = SelectionSet.CreateNode(Shift);
                set.Save = true;
                ButtonCombo combo = ButtonCombo.CreateNode(set);
                combo.Save = true;
                foreach (int index in m_buttons.CheckedIndices)
                {
                    ButtonHid hid = ButtonHid.CreateNode(combo);
                    hid.Value = m_hids[index];
                    hid.Save = true;
                }
            }
            ShowClash();
        }

        private void ShowClash()
        {
            Shift clash = ShiftList.ClashesWithSelectionSet(Shift);
            Message.Text = clash == null ? string.Empty : string.Format(Localize.ShiftstateClashesWith, clash.Name);
            // OK stays disabled while another shift state has the same selection set.
            ButtonOkay.Enabled = clash == null;
        }
    }

    /// <summary>
    /// Lists the commands nothing uses, grouped by kind, to delete some or all.
    /// </summary>
    public class UnusedCommandDialog : Form
    {
        protected readonly ListView ListView = new ListView();
        protected readonly Button ButtonDeleteAll = new Button();
        protected readonly Button ButtonDeleteSelected = new Button();
        protected readonly Button ButtonOk = new Button();
        protected readonly Button ButtonCancel = new Button();

        public UnusedCommandDialog()
        {
            Text = Localize.DeleteUnusedCommands;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(360, 300);
            ListView.SetBounds(10, 10, 340, 240);
            ListView.View = View.List;
            ButtonDeleteAll.SetBounds(10, 262, 80, 26);
            ButtonDeleteAll.Text = Localize.DeleteAll;
            ButtonDeleteSelected.SetBounds(95, 262, 90, 26);
            ButtonDeleteSelected.Text = Localize.DeleteSelected;
            ButtonOk.SetBounds(195, 262, 75, 26);
            ButtonOk.Text = Localize.OK;
            ButtonOk.DialogResult = DialogResult.OK;
            ButtonCancel.SetBounds(275, 262, 75, 26);
            ButtonCancel.Text = Localize.Cancel;
            ButtonCancel.DialogResult = DialogResult.Cancel;
            // There is no AcceptButton, so Enter does not close the dialog.
            CancelButton = ButtonCancel;
            Controls.AddRange(new Control[] {ListView, ButtonDeleteAll, ButtonDeleteSelected, ButtonOk, ButtonCancel});
        }
    }
}
