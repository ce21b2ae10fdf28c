using System.Drawing;
using System.Windows.Forms;

using AldeRia.Impl;
using BraveRia.Schema.SD;

namespace AldeRia
{
	/// <summary>
	/// Edits a temporal command: a name above the TemporalCommandControl and its scroll bar, as
	/// CycleCommandEditor does for cycles.
	/// </summary>
	public class TemporalCommandEditor : UserControl
	{
		private CommandTemporal m_cmd = CommandTemporal.CreateNode(null);
		private bool m_name_visible = true;
		private int m_name_height;

		private TextBox m_name = new TextBox();
		private HScrollBar m_scroll = new HScrollBar();
		private TemporalCommandControl m_temporal = new TemporalCommandControl();

		public TemporalCommandEditor()
		{
			m_name_height = m_name.Height;
			Controls.Add(m_temporal);
			Controls.Add(m_name);
			Controls.Add(m_scroll);
			m_temporal.ScrollBar = m_scroll;
			Size = new Size(474, 105);
		}

		/// <summary>
		/// Reading copies the name and the entries from the editor into the command.
		/// </summary>
		public CommandTemporal Command
		{
			get { m_temporal.SaveData(m_cmd); m_cmd.Name = m_name.Text; m_cmd.DownSaveFlag(true); return m_cmd; }
			set { m_cmd = value; m_name.Text = m_cmd.Name; m_temporal.LoadData(m_cmd); }
		}

		public CommandList CommandList
		{
			get { return m_temporal.CommandList; }
			set { m_temporal.CommandList = value; }
		}

		public string DoNothingName
		{
			get { return m_temporal.DoNothingName; }
			set { m_temporal.DoNothingName = value; }
		}

		public bool ShowName
		{
			get { return m_name_visible; }
			set { m_name_visible = value; ResizeChildControls(); }
		}

		public int NameHeight
		{
			get { return m_name_height; }
			set { m_name_height = value; ResizeChildControls(); }
		}

		public bool NameFocus
		{
			get { return m_name.Focused; }
			set { if (value) { m_name.Focus(); } else { m_temporal.Focus(); } }
		}

		/// <summary>
		/// This editor has no OK/Cancel buttons of its own; its dialog has them.
		/// </summary>
		public bool ShowButtons { get; set; }

		protected override void OnSizeChanged(System.EventArgs e)
		{
			ResizeChildControls();
			base.OnSizeChanged(e);
		}

		private void ResizeChildControls()
		{
			int n = m_name_visible ? m_name_height : 0;

			m_name.Visible = m_name_visible;
			m_name.Bounds = new Rectangle(0, 0, Size.Width, m_name_height);
			m_temporal.Bounds = new Rectangle(0, n, Size.Width, Size.Height - (n + m_scroll.Height));
			m_scroll.Bounds = new Rectangle(0, Size.Height - m_scroll.Height, Size.Width, m_scroll.Height);
		}
	}
}
