/*
 * An in-place horizontal slider control that edits a sensitivity node's integer value between a
 * minimum and a maximum. The value is held as m_x, an offset from the minimum, and painting, hit
 * testing and mouse tracking all turn offsets into pixels with a scale factor: the client width
 * divided by the range. The full constructor adds the control to its parent and takes mouse
 * capture. Dragging then updates m_x, and when capture is lost Ok writes m_x plus the minimum back
 * to the node, removes the control and raises InplaceFinished. The static Draw and ClickEdited let
 * a host paint the slider and edit the value without creating the control.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using AldeRia.Utils;
using BraveRia.Schema.SD;

namespace AldeRia
{
    /// <summary>
    /// Inplace slider for editing an axis sensitivity value.
    /// </summary>
    public class AxisSensitivitySlider : UserControl
    {
        /// <summary>
        /// Brush supplied by the host, used by OnPaint to fill the whole client area.
        /// </summary>
        private Brush BackgroundBrush;
        SensitivityNode m_sensitivityNode;

        private int m_minVal = 1;
        private int m_maxVal = 30;
        /// <summary>
        /// Offset of the current value from m_minVal, not a pixel position; OnPaint adds the
        /// minimum back before calling Draw.
        /// </summary>
        private int m_x;
        private System.ComponentModel.IContainer components;

        public AxisSensitivitySlider()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
        }

        /// <summary>
        /// Capture is set last so following mouse input goes to this slider; any later loss of
        /// capture ends the edit through OnMouseCaptureChanged.
        /// </summary>
        public AxisSensitivitySlider(Control parent, Rectangle rectangle, int minVal, int maxVal,
            SensitivityNode sensitivityNode, Brush Background) {
            this.Location = rectangle.Location;
            this.Size = rectangle.Size;
            m_minVal = minVal;
            m_maxVal = maxVal;
            // Sensitivity is cast to int before the subtraction, so with minVal 1 and a
            // sensitivity of 5, m_x starts at 4.
            m_x = (int)sensitivityNode.Sensitivity - minVal;
            m_sensitivityNode = sensitivityNode;
            BackgroundBrush = Background;
            parent.Controls.Add(this);
            this.Capture = true;
        }

        public event EventHandler<InplaceEditFinishedEventArgs> InplaceFinished;

        public SensitivityNode SensitivityNode {
            get { return m_sensitivityNode; }
            set { m_sensitivityNode = value; }
        }

        public int MinVal {
            get { return m_minVal; }
            set { m_minVal = value; }
        }
        public int MaxVal {
            get { return m_maxVal; }
            set { m_maxVal = value; }
        }
        public int X {
            get { return m_x; }
            set { m_x = value; }
        }



        /// <summary>
        /// x arrives as an absolute value and is turned into an offset, and a range below 1 throws
        /// before the division. Example: width 290, min 1, max 30 gives range 29 and scale 10.0, so
        /// the value 5 becomes offset 4 and its handle is drawn at X+40, 10 pixels wide.
        /// </summary>
        public static void Draw(Graphics graphics, Rectangle rectangle, int minVal, int maxVal, int x, bool hot, Brush Background) {
            var range = maxVal - minVal;
            x -= minVal;
            if (range < 1)
                throw new ArgumentOutOfRangeException("range");
            double scaleFactor = (double)rectangle.Width / (double)range;


            graphics.FillRectangle(Background, rectangle); //Background
            // The line ends one pixel short of the scaled range, for example 29 * 10 - 1 = 289.
            rectangle.Width = (int)(range * scaleFactor) - 1;
            PaintLine(graphics, rectangle, hot);
            // The last offset, range, would start at the right edge, so its handle is drawn in the
            // last unit instead.
            PaintHandle(graphics, HandleRectangle(rectangle, Math.Min(x, range - 1), scaleFactor), hot);
        }

        /// <summary>
        /// The handle covers one unit, starting at x units from the left edge, with the pixel
        /// offset truncated to int; Inflate(0, -2) trims 2 pixels from its top and bottom.
        /// </summary>
        static Rectangle HandleRectangle(Rectangle rectangle, int x, double scalefactor) {
            rectangle.X += (int)(x * scalefactor);
            rectangle.Width = (int)(scalefactor);

            rectangle.Inflate(0, -2);
            return rectangle;
        }


        /// <summary>
        /// A click on the handle itself returns false and changes nothing, and so does a click
        /// outside the strip. Otherwise the click maps back to a value: with Left 0, scale 10 and
        /// min 1, xPos 57 gives 5.7 + 1, which is truncated to 6.
        /// </summary>
        public static bool ClickEdited(Rectangle rectangle, int minVal, int maxVal, SensitivityNode sensitivityNode, int xPos, int yPos) {
            // when the user edited the value by clicking in the graph. no drag n drop. return true to cause update.
            int range = maxVal - minVal;
            double scaleFactor = (double)rectangle.Width / (double)range;
            int handleWidth = (int)(scaleFactor);

            if (!HitTestHandle(rectangle, scaleFactor, handleWidth, range, (int)sensitivityNode.Sensitivity - minVal, xPos, yPos)
                && HitTestHandleStrip(rectangle, xPos, yPos)) {
                // clicked on the color strip
                sensitivityNode.Sensitivity = (uint)(((xPos - rectangle.Left) / scaleFactor) + minVal);
                return true;

            }
            return false;
        }

        protected override void OnPaint(PaintEventArgs e) {
            Draw(e.Graphics, ClientRectangle, m_minVal, m_maxVal, m_x + m_minVal, true, BackgroundBrush);
        }

        /// <summary>
        /// A click on the handle keeps capture so the user can drag it; a click elsewhere jumps m_x
        /// to the unit under the mouse, for example e.X 57 at scale 10 gives 5. Invalidate followed
        /// by Update repaints at once.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e) {
            int range = m_maxVal - m_minVal;
            double scaleFactor = (double)ClientRectangle.Width / (double)range;
            int handleWidth = (int)(scaleFactor);

            if (HitTestHandle(ClientRectangle, scaleFactor, handleWidth, range, m_x, e.X, e.Y)) {
                this.Capture = true;
            } else {
                int x = (int)((e.X - ClientRectangle.Left) / scaleFactor);
                m_x = x;
            }
            Invalidate();
            Update();
        }


        protected override void OnMouseMove(MouseEventArgs e) {
            TrackMouse(e.X);
        }

        /// <summary>
        /// The final position is tracked before capture is released, and the release then commits
        /// the value through OnMouseCaptureChanged and Ok.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e) {
            TrackMouse(e.X);
            this.Capture = false;
        }
        protected override void OnResize(EventArgs e) {
            Invalidate();
        }

        /// <summary>
        /// Any loss of capture commits the edit, whether it is released in OnMouseUp or taken by
        /// another window.
        /// </summary>
        protected override void OnMouseCaptureChanged(EventArgs e) {
            if (!Capture)
                Ok();
        }

        /// <summary>
        /// Background erase messages are dropped because OnPaint fills the whole client area
        /// itself, so there is no separate erase before each paint.
        /// </summary>
        protected override void WndProc(ref Message m) {
            const int WM_ERASEBKGND = 0x0014;
            switch (m.Msg) {
                case WM_ERASEBKGND: { break; }
                default: { base.WndProc(ref m); break; }
            }
        }

        /// <summary>
        /// Draws a one-pixel frame with a filled inside: highlight and window colours when hot,
        /// window-text and control colours otherwise.
        /// </summary>
        static void PaintHandle(Graphics graphics, Rectangle rectangle, bool hot) {
            if (hot) {
                graphics.FillRectangle(SystemBrushes.Highlight, rectangle);
                rectangle.Inflate(-1, -1);
                graphics.FillRectangle(SystemBrushes.Window, rectangle);
            } else {
                graphics.FillRectangle(SystemBrushes.WindowText, rectangle);
                rectangle.Inflate(-1, -1);
                graphics.FillRectangle(SystemBrushes.Control, rectangle);
            }
        }

        /// <summary>
        /// A one-pixel line runs across the middle of the rectangle after 4 pixels are trimmed from
        /// its top and bottom; when hot, a highlight-coloured line is added just below it.
        /// </summary>
        static void PaintLine(Graphics graphics, Rectangle rectangle, bool hot) {
            Rectangle lineRectangle = rectangle;
            lineRectangle.Inflate(0, -4);
            lineRectangle.Y += lineRectangle.Height / 2;
            lineRectangle.Height = 1;
            graphics.FillRectangle(SystemBrushes.WindowText, lineRectangle);
            if (hot) {
                lineRectangle.Offset(0, 1);
                graphics.FillRectangle(SystemBrushes.Highlight, lineRectangle);
                lineRectangle.Offset(0, -1);
            }
        }

        /// <summary>
        /// The strip leaves out 2 pixels at the top and bottom, the same vertical band the handle
        /// uses.
        /// </summary>
        static bool HitTestHandleStrip(Rectangle rectangle, int xPos, int yPos) {
            rectangle.Inflate(0, -2);
            return rectangle.Contains(xPos, yPos);
        }

        /// <summary>
        /// The offset is clamped to range - 1, as in Draw, so the hit area matches the painted
        /// handle.
        /// </summary>
        static bool HitTestHandle(Rectangle rectangle, double scaleFactor, int handleWidth, int range, int x, int xPos, int yPos) {
            return HandleRectangle(rectangle, Math.Min(x, range - 1), scaleFactor).Contains(xPos, yPos);
        }

        /// <summary>
        /// Converts the mouse position to an offset, clamped from 0 to range. For example, with
        /// width 290 and range 29, mouseX 400 gives 40, which is clamped to 29.
        /// </summary>
        void TrackMouse(int mouseX) {
            mouseX -= ClientRectangle.Left;
            int range = m_maxVal - m_minVal;
            double scaleFactor = (double)ClientRectangle.Width / (double)range;
            int handleWidth = (int)(scaleFactor);
            // The position is clamped to the offsets 0 to range, so dragging to the right end
            // gives range, the maximum.
            if (mouseX < 0)
                mouseX = 0;
            int x = Math.Min((int)(mouseX / scaleFactor), range);
            if (x != m_x) {
                // Only the old and new handle columns, each widened by one pixel per side, are
                // invalidated, and Update paints them synchronously.
                Rectangle oldRectangle = new Rectangle((int)(Math.Min(m_x, range - 1) * scaleFactor), 0, handleWidth, ClientRectangle.Height);
                oldRectangle.Inflate(1, 0);
                Invalidate(oldRectangle);
                m_x = x;
                oldRectangle.X = (int)(Math.Min(m_x, range - 1) * scaleFactor);
                oldRectangle.Inflate(1, 0);
                Invalidate(oldRectangle);
                Update();
            }
        }

        /// <summary>
        /// Commits the offset plus the minimum. Clearing the node and the handlers means a second
        /// call neither writes the value again nor raises the event again.
        /// </summary>
        void Ok() {

            if (m_sensitivityNode != null) {
                m_sensitivityNode.Sensitivity = (uint)(m_x + m_minVal);
                m_sensitivityNode = null;
            }
            if (Parent != null)
                Parent.Controls.Remove(this);
            if (InplaceFinished != null) {
                InplaceFinished(this, new InplaceEditFinishedEventArgs(true));
                InplaceFinished = null; // extra save, garbage collecting problems
            }
        }

        /// <summary>
        /// Ends the edit without writing to the node, and reports false to the handlers.
        /// </summary>
        void Cancel() {
            m_sensitivityNode = null;
            if (Parent != null)
                Parent.Controls.Remove(this);
            if (InplaceFinished != null) {
                InplaceFinished(this, new InplaceEditFinishedEventArgs(false));
                InplaceFinished = null;  // extra save, garbage collecting problems
            }
        }
        #region Component Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing ) {
            // The components container is disposed only on an explicit Dispose, not from a
            // finalizer.
            if(disposing) {
                if (components != null)  {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
        #endregion
    }

}
