using System;
using System.Drawing;
using System.Windows.Forms;

using AldeRia.Impl;
using AldeRia.Properties;
using AldeRia.Utils;
using BraveRia;
using BraveRia.Schema.SD;

namespace AldeRia
{
	public partial class CycleCommandEditor : UserControl
	{
		#region Public API

		/// <summary>
		/// Starts with a node created from null, so reading Command before any assignment still has
		/// an object to save into.
		/// </summary>
		private CommandCycle m_cmd = CommandCycle.CreateNode(null);
		private bool m_dirty = false;

		private bool m_name_visible = true;
		private Padding m_name_padding;
		private int m_name_height;
		private bool m_btns_visible = false;

		/// <summary>
		///    Routine for painting cycle command data independent of
		///    any CycleCommandEditor controls (instance independent).
		/// </summary>
		/// <param name="graphics">
		///    The graphics context to paint upon.
		/// </param>
		/// <param name="rectangle">
		///    The rectangle in graphics context to paint within.
		/// </param>
		/// <param name="command">
		///    The command cycle to paint.
		/// </param>
		/// <param name="commands">
		///    The list of commands the command cycle belongs to.
		/// </param>
		/// <param name="background">
		///    The brush used for the background; the window brush
		///    is used when none is given.
		/// </param>
		/// <param name="donothing">
		///    The text to use for "Do Nothing" commands.
		/// </param>
		public static void DrawData(Graphics graphics, Rectangle rectangle,
			Base command, Base commands, Brush background, string donothing)
		{
			if (graphics == null) {
				throw new ArgumentNullException("graphics");
			}
			if (command == null) {
				throw new ArgumentNullException("command");
			}
			if (commands == null) {
				throw new ArgumentNullException("commands");
			}
			if (background == null) {
				background = SystemBrushes.Window;
			}
			// Wrong runtime types are reported as ArgumentException with no message, naming the
			// offending parameter.
			CommandCycle c = command as CommandCycle;
			CommandList  l = commands as CommandList;
			if (c == null) {
				throw new ArgumentException(null, "command");
			}
			if (l == null) {
				throw new ArgumentException(null, "commands");
			}
			// Null or empty text falls back to the built-in label, so callers may pass either.
			if (String.IsNullOrEmpty(donothing)) {
				donothing = "< Do Nothing >";
			}
			CycleCommandControl.DrawData(graphics, rectangle, c, l, background, donothing);
		}

		/// <summary>
		///    Command cycle of node data to edit (indirectly).
		/// </summary>
		public CommandCycle Command
		{
			// Reading is not side-free. Every get copies the name and cycle entries from the child
			// controls into the instance that was assigned, and calls DownSaveFlag(true) on it.
			get { SaveCommand(); return m_cmd; }
			set {
				m_cmd = value;
				// The name box and cycle list are refilled from the new command at once. The value
				// is used without a null check, so assigning null fails inside LoadCommand.
				LoadCommand();
			}
		}

		/// <summary>
		///    The command list the command cycle belongs to.
		/// </summary>
		public CommandList CommandList
		{
			get { return m_cycles.CommandList; }
			set { m_cycles.CommandList = value; }
		}

		/// <summary>
		///    The text to use for "Do Nothing" commands.
		/// </summary>
		public string DoNothingName
		{
			get { return m_cycles.DoNothingName; }
			set { m_cycles.DoNothingName = value; }
		}

		/// <summary>
		///    Indicates whether the user has changed the name or
		///    the cycle entries of the edited command.
		/// </summary>
		public bool Dirty
		{
			get { return m_dirty || m_cycles.Dirty; }
		}

		/// <summary>
		///    Indicates whether the name portion of the editor
		///    is visible or not (See NameHeight).
		/// </summary>
		public bool ShowName
		{
			get { return m_name_visible; }
			set { m_name_visible = value; ResizeChildControls(); }
		}

		/// <summary>
		///    Height of the name portion of the editor.
		///    "Name portion" is a small area at the top of the
		///    editor where the user can rename the command.
		/// </summary>
		public int NameHeight
		{
			get { return m_name_height; }
			set { m_name_height = value; ResizeChildControls();	}
		}

		/// <summary>
		///    Getting and setting input focus. Since the widget is not
		///    a single input control but an aggregate, input focus is
		///    handled by the client using this property.
		/// </summary>
		public bool NameFocus
		{
			get { return m_name.Focused; }
			// Setting this to false does more than blur the name box: it moves focus to the cycle
			// list.
			set { if (value) { m_name.Focus(); } else { m_cycles.Focus(); } }
		}

		/// <summary>
		///    Padding rules applied to the client area of the name
		///    portion of the editor.
		/// </summary>
		public Padding NamePadding
		{
			get { return m_name_padding; }
			set { m_name_padding = value; ResizeChildControls(); }
		}

		/// <summary>
		///    Indicates whether the default ok/cancel buttons
		///    are visible or not.
		/// </summary>
		public bool ShowButtons
		{
			get { return m_btns_visible; }
			// Unlike the other layout properties, this does not relayout. The buttons show or hide
			// at the next resize or the next ShowName, NameHeight or NamePadding change.
			set { m_btns_visible = value; }
		}

		/// <summary>
		///    Passes state along to the inner CycleCommandControl
		///    widget.
		/// </summary>
		public Brush BackgroundBrush
		{
			get { return m_cycles.BackgroundBrush; }
			set { m_cycles.BackgroundBrush = value; }
		}

		/// <summary>
		///    Notification of changes to commit when the control is
		///    used in conjunction with a PropertyGrid. OK and Cancel
		///    events.
		/// </summary>
		public event EventHandler<InplaceEditFinishedEventArgs> InplaceFinished;

		#endregion

		#region Private Impl

		private void OnOkClicked(object sender, EventArgs e)
		{
			// OK and Cancel only report the outcome. The receiver reads Command to take the edits,
			// and that read is where they are saved.
			if (InplaceFinished != null) {
				InplaceFinished(this, new InplaceEditFinishedEventArgs(true));
			}
		}

		private void OnCancelClicked(object sender, EventArgs e)
		{
			if (InplaceFinished != null) {
				InplaceFinished(this, new InplaceEditFinishedEventArgs(false));
			}
		}

		private void OnNameChanged(object sender, EventArgs e)
		{
			m_dirty = true;
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			// Children are placed before the base call raises SizeChanged, so subscribers see the
			// final layout.
			ResizeChildControls();
			base.OnSizeChanged(e);
		}

		private void ResizeChildControls()
		{
			// Apply Name/Height
			m_name.Visible = m_name_visible;

			// Apply Buttons
			m_ok.Visible = m_btns_visible;
			m_cancel.Visible = m_btns_visible;

			// A hidden name gives its height back to the cycle list and buttons.
			int n = 0;

			if (m_name_visible) {
				n = m_name_height;
			}

			// Layout buttons to the right, below the name portion
			int w2 = (this.Size.Height - n) / 2;
			int  w = this.Size.Width;
			if (m_btns_visible) {
				w -= w2;
			}

			// Align child controls
			m_name.Location = new Point(m_name_padding.Left, m_name_padding.Top);
			m_name.Size = new Size(this.Size.Width - m_name_padding.Horizontal, m_name_height - m_name_padding.Vertical);
			m_cycles.Location = new Point(0, n);
			m_cycles.Size = new Size(w, this.Size.Height - (n + m_scroll.Size.Height));
			m_ok.Location = new Point(w, n);
			m_ok.Size = new Size(w2, w2);
			m_cancel.Location = new Point(w, n + w2);
			m_cancel.Size = new Size(w2, w2);
			m_scroll.Location = new Point(0, this.Size.Height - m_scroll.Size.Height);
			m_scroll.Size = new Size(this.Size.Width, m_scroll.Size.Height);
		}

		private void LoadCommand()
		{
			bool dirty = m_dirty;
			m_name.Text = m_cmd.Name;
			m_dirty = dirty;
			m_cycles.LoadData(m_cmd);
		}

		private void SaveCommand()
		{
			m_cycles.SaveData(m_cmd);
			m_cmd.Name = m_name.Text;
			m_cmd.DownSaveFlag(true);
		}

		#endregion
	}

	partial class CycleCommandEditor
	{
		public CycleCommandEditor()
		{
			InitializeComponent();
			m_cycles.ScrollBar = m_scroll;
			m_ok.Image = Icons.Ok.ToBitmap();
			m_cancel.Image = Icons.Cancel.ToBitmap();
			m_name.TextChanged += OnNameChanged;
			m_ok.Click += OnOkClicked;
			m_cancel.Click += OnCancelClicked;
		}
	}
}
