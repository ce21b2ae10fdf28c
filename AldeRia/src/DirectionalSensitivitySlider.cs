using System;
using System.Drawing;
using System.Windows.Forms;

using BraveRia.Schema.SD;
using AldeRia.Utils;

namespace AldeRia
{
	/// <summary>
	///    represents an editor for a D field of a Directional node
	/// </summary>
	public partial class DirectionalSensitivitySlider : UserControl
	{
        private Brush          BackgroundBrush;
		private Directional    m_directionalNode;
		private int            m_x;

		private int m_minVal = 1;
		private int m_maxVal = 100;

		public DirectionalSensitivitySlider()
		{
			InitializeComponent();
		}

		/// <summary>
		/// This constructor skips InitializeComponent and adds the control to parent itself. The
		/// directional argument is read at once, so it must not be null.
		/// </summary>
		public DirectionalSensitivitySlider(Control parent, Rectangle rectangle, 
			int minVal, int maxVal, Directional directional, Brush Background)
		{
			this.Location = rectangle.Location;
			this.Size     = rectangle.Size;

			m_minVal = minVal;
			m_maxVal = maxVal;
			// m_x is kept as an offset from minVal in 0..range, not as the sensitivity itself.
			// With minVal 1 and Sensitivity 50, m_x is 49.
			m_x = (int)directional.Sensitivity - minVal;

			m_directionalNode = directional;
            BackgroundBrush = Background;



			parent.Controls.Add(this);

			// Capturing at once makes the release of the click that opened the editor arrive here.
			// The loss of capture then commits through OnMouseCaptureChanged.
			this.Capture = true;
		}

		/// <summary>
		///    event for inplace editors to be notified when it should be removed
		/// </summary>
		public event EventHandler<InplaceEditFinishedEventArgs> InplaceFinished;

		/// <summary>
		///     Directional node to edit
		/// </summary>
		public Directional DirectionalNode
		{
			get { return m_directionalNode; }
			set { m_directionalNode = value; ; }
		}
		
		/// <summary>
		///     Lower bound of the controls range
		///     Defaults to 1.
		///     setting this value during an active editing session is UNDEFINED!
		/// </summary>
		public int MinVal
		{
			get { return m_minVal; }
			set { m_minVal = value; }
		}
		
		/// <summary>
		///     Upper bound of the controls range
		///     Defaults to 100.
		///     setting this value during an active editing session is UNDEFINED!
		/// </summary>
		public int MaxVal
		{
			get { return m_maxVal; }
			set { m_maxVal = value; }
		}

		/// <summary>
		///     Current location of the slider adjusted by
		///     MinVal and MaxVal.
		/// </summary>
		public int X
		{
			get { return m_x; }
			set { m_x = value; }
		}

		public static void Draw(Graphics graphics, Rectangle rectangle,
			int minVal, int maxVal, int x, bool hot, Brush Background)
		{
			int range = maxVal - minVal;
			// x arrives as an absolute value and becomes an offset here, which is why OnPaint
			// passes m_x + m_minVal.
			x -= minVal;

			// A range below 1 would give a zero or negative scale, so it is rejected before
			// anything is painted.
			if (range < 1) {
				throw new ArgumentOutOfRangeException("range");
			}
			// Pixels per unit. With a 200-pixel width and range 99 this is about 2.02, which gives
			// a 2-pixel handle.
			double scaleFactor = rectangle.Width / (double)range;

			graphics.FillRectangle(Background, rectangle);

			rectangle.Width = (int)(range * scaleFactor) - 1;
			PaintLine(graphics, rectangle, hot);
			// The last offset, range, would start at the right edge, so its handle is drawn in the
			// last unit instead.
			PaintHandle(graphics, HandleRectangle(rectangle, Math.Min(x, range - 1), scaleFactor), hot);
		}

		private static Rectangle HandleRectangle(Rectangle rectangle, int x, double scalefactor)
		{
			// The handle starts at the truncated pixel offset, is one truncated unit wide and is
			// inset 2 pixels top and bottom. Below one pixel per unit its width is 0.
			rectangle.X += (int)(x * scalefactor);
			rectangle.Width = (int)scalefactor;
			rectangle.Inflate(0, -2);

			return rectangle;
		}

        /// <summary>
        ///    hit testing, updating and invalidation code for clicks alone
        ///    without requiring entering edit mode
        /// </summary>
		public static bool ClickEdited(Rectangle rectangle, 
			int minVal, int maxVal, Directional directionalNode, int xPos, int yPos)
		{
			int range = maxVal - minVal;
			double scaleFactor = (rectangle.Width / (double)range);
			int handleWidth = (int)scaleFactor;

			// A click on the handle itself is left to the in-place editor. A click elsewhere on
			// the strip sets the value there. With left 0, scaleFactor 2, xPos 41 and minVal 1,
			// Sensitivity becomes 21.
			if (!HitTestHandle(rectangle, scaleFactor, handleWidth, 
				range, (int)directionalNode.Sensitivity - minVal, xPos, yPos) && 
				HitTestHandleStrip(rectangle, xPos, yPos))
			{
				directionalNode.Sensitivity = (uint)((xPos - rectangle.Left) / scaleFactor + minVal);

				return true;
			}

			return false;
		}
        
        #region Event Handler implementations

		protected override void OnPaint(PaintEventArgs e)
		{
            Draw(e.Graphics, this.ClientRectangle, m_minVal, m_maxVal, m_x + m_minVal, true, this.BackgroundBrush);
		}

        protected override void OnMouseDown(MouseEventArgs e)
		{
			//
			// Hit testing is broken into stages. The stages need
			// to be performed in a sequenced top-down order, smallest
			// element to largest/parent (i.e., handle tab area is part
			// of the handle/line/strip).
			//

			int range = m_maxVal - m_minVal;
			double scaleFactor = (this.ClientRectangle.Width / (double)range);
			int handleWidth = (int)scaleFactor;

			// A press on the handle starts a drag. Anywhere else the handle jumps to the clicked
			// offset, which is not clamped here the way TrackMouse clamps it.
			if (HitTestHandle(this.ClientRectangle, scaleFactor, handleWidth, range, m_x, e.X, e.Y)) {
				this.Capture = true;
			}
			else {
				int x = (int)((e.X - this.ClientRectangle.Left) / scaleFactor);
				m_x = x;
			}

			this.Invalidate();
			this.Update();
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			TrackMouse(e.X);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			TrackMouse(e.X);
			// Dropping capture fires OnMouseCaptureChanged, which commits the value and removes
			// the control.
			this.Capture = false;
		}

		protected override void OnResize(EventArgs e)
		{
			this.Invalidate();
		}

		protected override void OnMouseCaptureChanged(EventArgs e)
		{
			//
			// HACKY: Since inplace mode was entered using WM_MOUSEDOWN, we never received
			// a WM_MOUSEUP on client rectangle. The control captured the mouse and still
			// owns capture, receiving the notification of capture change.
			//
			// So, to handle committment of the changed value (client is unaware of this)
			// we implement a deactivate-like handler.
			//

			if (!this.Capture) {
				Ok();
			}
		}

		#endregion

		#region Helper routines

		private static void PaintHandle(Graphics graphics, Rectangle rectangle, bool hot)
		{
			if (hot) {
				graphics.FillRectangle(SystemBrushes.Highlight, rectangle);
				rectangle.Inflate(-1, -1);
				graphics.FillRectangle(SystemBrushes.Window, rectangle);
			}
			else {
				graphics.FillRectangle(SystemBrushes.WindowText, rectangle);
				rectangle.Inflate(-1, -1);
				graphics.FillRectangle(SystemBrushes.Control, rectangle);
			}
		}

		private static void PaintLine(Graphics graphics, Rectangle rectangle, bool hot)
		{
			Rectangle line = rectangle;
			line.Inflate(0, -4);
			line.Y += line.Height / 2;
			line.Height = 1;

			graphics.FillRectangle(SystemBrushes.WindowText, line);

			if (hot) {
				line.Offset(0, 1);
				graphics.FillRectangle(SystemBrushes.Highlight, line);
				line.Offset(0, -1);
			}
		}

		private static bool HitTestHandleStrip(Rectangle rectangle, int xPos, int yPos)
		{
			rectangle.Inflate(0, -2);

			return rectangle.Contains(xPos, yPos);
		}

		private static bool HitTestHandle(Rectangle rectangle, double scaleFactor, 
			int handleWidth, int range, int x, int xPos, int yPos)
		{
			return HandleRectangle(rectangle, Math.Min(x, range - 1), scaleFactor).Contains(xPos, yPos);
		}

		private void TrackMouse(int mouseX)
		{
			mouseX -= this.ClientRectangle.Left;

			int range = m_maxVal - m_minVal;
			double scaleFactor = (this.ClientRectangle.Width / (double)range);
			int handleWidth = (int)scaleFactor;

			if (mouseX < 0) {
				mouseX = 0;
			}

			// Dragging to the right end gives range, the maximum.
			int x = Math.Min((int)(mouseX / scaleFactor), range);
			if (x != m_x) {
				// Invalidate old location
				Rectangle rectangle = new Rectangle((int)(Math.Min(m_x, range - 1) * scaleFactor), 0, 
					handleWidth, this.ClientRectangle.Height);
				// The invalidated strip is widened past the handle so its border is repainted too.
				rectangle.Inflate(1, 0);
				this.Invalidate(rectangle);

				m_x = x;

				// Invalidate current location
				rectangle.X = (int)(Math.Min(m_x, range - 1) * scaleFactor);
				rectangle.Inflate(1, 0);
				this.Invalidate(rectangle);
				this.Update();
			}
		}

		private void Ok()
		{
			if (m_directionalNode != null) {
				m_directionalNode.Sensitivity = (uint)(m_x + m_minVal);
				// Clearing the node and the event makes a repeated Ok write nothing and notify no
				// one, so the value is stored and reported once.
				m_directionalNode = null;
			}

			if (this.Parent != null) {
                // The control leaves its parent before handlers run, so they see it already
                // removed.
                this.Parent.Controls.Remove(this);
			}

			if (InplaceFinished != null) {
				InplaceFinished(this, new InplaceEditFinishedEventArgs(true));
				InplaceFinished = null;
			}
		}

		private void Cancel()
		{
			m_directionalNode = null;

			if (this.Parent != null) {
				this.Parent.Controls.Remove(this);
			}

			if (InplaceFinished != null) {
				InplaceFinished(this, new InplaceEditFinishedEventArgs(false));
				InplaceFinished = null;
			}
		}

		#endregion

		#region WndProc

		protected override void WndProc(ref Message m)
		{
			const int WM_ERASEBKGND = 0x14;

			switch (m.Msg) {
				//
				// Background erasing is skipped; OnPaint fills the
				// whole client area itself.
				//

				case WM_ERASEBKGND:
                    break;

				default: {
					base.WndProc(ref m);
					break;
				}
			}
		}

		#endregion
	}
}
