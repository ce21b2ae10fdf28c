using System.Drawing;
using System.Windows.Forms;

namespace AldeRiaRes
{
	/// <summary>
	/// The designer base forms of the command dialogs: the controls the dialogs use, laid out
	/// plainly. The dialogs add their editors and handlers.
	/// </summary>
	public class DialogResource : Form
	{
		protected internal Button ButtonOk = new Button();
		protected internal Button ButtonCancel = new Button();

		protected DialogResource(int width, int height)
		{
			// Layout stays suspended while the buttons are added. ResumeLayout(false) lifts it
			// without forcing a layout pass, since every control already has explicit bounds.
			SuspendLayout();
			// The coordinates in these forms assume a 6 x 13 font. With AutoScaleMode.Font the
			// form rescales them when the real font differs.
			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			ClientSize = new Size(width, height);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			// OK and Cancel are 75 wide, sit 12 from the bottom and right, and have 6 between
			// them. At width 434, Cancel spans 347 to 422 and OK spans 266 to 341. They are
			// anchored bottom-right so they follow the corner when scaling changes the client
			// size.
			Place(ButtonOk, Resource.Manager.GetString("dlg_ok"), width - 168, height - 35, 75, 23).Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			Place(ButtonCancel, Resource.Manager.GetString("dlg_cancel"), width - 87, height - 35, 75, 23).Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			ResumeLayout(false);
		}

		/// <summary>
		/// A null text leaves the control's own Text untouched. The control is added to this form
		/// and returned, so the caller can set Anchor in the same statement.
		/// </summary>
		protected Control Place(Control control, string text, int x, int y, int width, int height)
		{
			if (text != null)
				control.Text = text;
			control.Bounds = new Rectangle(x, y, width, height);
			Controls.Add(control);
			return control;
		}
	}

	/// <summary>Name box above the editor the dialog adds at (12, 50).</summary>
	public class NamedCommandResource : DialogResource
	{
		protected internal TextBox EditName = new TextBox();

		protected NamedCommandResource(int width, int height) : base(width, height)
		{
			Place(new Label(), Resource.Manager.GetString("dlg_name"), 12, 9, 200, 13);
			// Spans the width less 12 on each side and stretches with the form.
			Place(EditName, null, 12, 25, width - 24, 20).Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
		}
	}

	public class ActionCommandResource : NamedCommandResource
	{
		protected internal CheckBox CheckPress = new CheckBox();
		protected internal CheckBox CheckRepeat = new CheckBox();
		protected internal CheckBox CheckRecord = new CheckBox();
		protected internal Panel Panel1 = new Panel();
		protected internal Panel Panel2 = new Panel();
		protected internal Panel Panel3 = new Panel();

		public ActionCommandResource() : base(482, 420)
		{
			Text = Resource.Manager.GetString("dlg_command");
			AnchorStyles across = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			Place(new Label(), Resource.Manager.GetString("dlg_press"), 12, 55, 100, 13);
			// The check boxes end at 470. That is the same right edge as the 458-wide panels
			// starting at 12, and 12 inside the 482 client width.
			Place(CheckPress, Resource.Manager.GetString("dlg_playmacro"), 352, 51, 118, 17).Anchor = AnchorStyles.Top | AnchorStyles.Right;
			Place(Panel1, null, 12, 72, 458, 70).Anchor = across;
			Place(new Label(), Resource.Manager.GetString("dlg_repeat"), 12, 150, 100, 13);
			Place(CheckRepeat, Resource.Manager.GetString("dlg_playmacro"), 352, 146, 118, 17).Anchor = AnchorStyles.Top | AnchorStyles.Right;
			Place(Panel2, null, 12, 167, 458, 70).Anchor = across;
			Place(new Label(), Resource.Manager.GetString("dlg_release"), 12, 245, 100, 13);
			Place(Panel3, null, 12, 262, 458, 70).Anchor = across;
			Place(CheckRecord, Resource.Manager.GetString("dlg_recordmouse"), 12, 345, 200, 17);
		}
	}

	public class CycleCommandResource : NamedCommandResource
	{
		public CycleCommandResource() : base(434, 165) { Text = Resource.Manager.GetString("dlg_cycle"); }
	}

	public class TemporalCommandResource : NamedCommandResource
	{
		public TemporalCommandResource() : base(434, 165) { Text = Resource.Manager.GetString("dlg_temporal"); }
	}

	public class EnvelopeResource : DialogResource
	{
		public EnvelopeResource() : base(340, 418) { Text = Resource.Manager.GetString("dlg_sensitivity"); }
	}

	public class HotKeyResource : DialogResource
	{
		protected internal ListView ListView = new ListView();

		public HotKeyResource() : base(484, 396)
		{
			Text = Resource.Manager.GetString("dlg_hotkeys");
			// The list ends at x 472 and y 352. That leaves 12 to the right edge and clears the
			// buttons at y 361.
			Place(ListView, null, 12, 12, 460, 340);
			ListView.MultiSelect = false;
		}
	}

	/// <summary>A time in seconds, to the millisecond.</summary>
	public class TimeResource : DialogResource
	{
		protected internal NumericUpDown UpDownValue = new NumericUpDown();

		protected TimeResource(string text) : base(284, 112)
		{
			Text = text;
			Place(new Label(), Resource.Manager.GetString("dlg_seconds"), 12, 15, 260, 13);
			// Three decimals give millisecond steps. The arrows move by a tenth of a second, and
			// 3600 caps the value at one hour.
			UpDownValue.DecimalPlaces = 3;
			UpDownValue.Increment = 0.1M;
			UpDownValue.Maximum = 3600;
			Place(UpDownValue, null, 12, 33, 260, 20);
		}
	}

	public class QuantizeTimeResource : TimeResource
	{
		public QuantizeTimeResource() : base(Resource.Manager.GetString("dlg_quantizetime")) { }
	}

	public class SetDelayResource : TimeResource
	{
		public SetDelayResource() : base(Resource.Manager.GetString("dlg_setdelay")) { }
	}
}
