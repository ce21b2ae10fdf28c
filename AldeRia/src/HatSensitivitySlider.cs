/*
 * Edits a Mouse's X sensitivity with an in-place slider whose 6-pixel handle moves along a
 * horizontal track. StartTracking places the control over a rectangle. If the press lands on the
 * handle, the control joins the parent and captures the mouse; otherwise it sets the value from
 * the click and finishes at once. While dragging, each move recomputes the value from the cursor's
 * x position. Mouse up, loss of capture or Return commit through Ok, and Escape calls Cancel; both
 * remove the control from its parent and raise InplaceFinished with true or false. The static Draw
 * paints the same slider without needing an instance.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using AldeRia.Utils;
using BraveRia.Schema.SD;


namespace AldeRia
{
    public class HatSensitivitySlider : Control
    {
        public HatSensitivitySlider(Brush Background)
        {
            // This brush fills the centre line and the handle interior.
            BackgroundBrush = Background;
        }

        /// <summary>
        /// Raised by Ok with true or by Cancel with false, then cleared, so a later Ok or Cancel
        /// does not raise it again.
        /// </summary>
        public event EventHandler<InplaceEditFinishedEventArgs> InplaceFinished;



        /// <summary>
        /// x and y must be relative to the rectangle's top-left corner, because HitHandle tests
        /// them against ClientRectangle.
        /// </summary>
        public void StartTracking(Control parent, Rectangle rectangle, Mouse mouse, int x, int y)
        {
            Location = rectangle.Location;
            Size = rectangle.Size;

            m_bands = mouse;
            m_x_sensitivity = (int)mouse.XSensitivity;
            m_y_sensitivity = (int)mouse.YSensitivity;

            int HANDLE_WIDTH = HandleWidth;
            int rangeWidth = rectangle.Width - HANDLE_WIDTH;
            // For example, a width of 96 gives a range of 90, and sensitivity 11 puts the handle
            // at 10*90/30 = 30.
            int handlePos_X = (m_x_sensitivity - 1) * rangeWidth / MaxSensitivity;

            // Stores where the grab point sits relative to the handle, so dragging keeps the
            // handle under the cursor instead of snapping its left edge to it.
            m_offset = x - handlePos_X;

            m_track = HitHandle(x, y);
            // Capturing the mouse lets moves and the release reach this control even outside its
            // bounds; on a miss, the control is never added to the parent, and Ok's Parent check
            // covers that case.
            if (m_track)
            {
                parent.Controls.Add(this);
                Capture = true;
            }
            else
            {
                m_offset = 0;
                UpdateSensitivity(x);
                Ok();
            }
        }

        /// <summary>
        /// Throws for zero sensitivity. Otherwise it fills the track dark, draws a one-pixel
        /// Background line at the vertical middle with a highlight line just below it when hot, and
        /// draws the handle as a one-pixel border (highlight when hot, dark otherwise) around a
        /// Background-filled interior.
        /// </summary>
        public static void Draw(Graphics graphics, Rectangle rectangle, bool hot, int sensitivity, Brush Background)
        {
            if (0 == sensitivity)
            {
                throw new System.ArgumentException(null, "sensitivity");
            }

            graphics.FillRectangle(SystemBrushes.ControlDark, rectangle);

            int centerY = (rectangle.Top + rectangle.Bottom) / 2;
            Rectangle centerLine = rectangle;

            centerLine.Y = centerY;
            centerLine.Height = 1;
            graphics.FillRectangle(Background, centerLine);

            if (hot)
            {
                centerLine.Offset(0, 1);
                graphics.FillRectangle(SystemBrushes.Highlight, centerLine);
            }

            Rectangle handle = HandleRectangle(rectangle, sensitivity);

            if (hot)
            {
                graphics.FillRectangle(SystemBrushes.Highlight, handle);

                handle.Inflate(-1, -1);
                graphics.FillRectangle(Background, handle);
            }
            else
            {
                graphics.FillRectangle(SystemBrushes.ControlDark, handle);

                handle.Inflate(-1, -1);
                graphics.FillRectangle(Background, handle);
            }
        }



        private const int WM_ERASEBKGND = 0x0014;


        protected override void WndProc(ref Message m)
        {
            // Skip background erasing; OnPaint fills the whole control.

            if (WM_ERASEBKGND == m.Msg)
            {
                // Do nothing.
            }
            else
                base.WndProc(ref m);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Always painted in the hot state, using the current X sensitivity.
            Draw(e.Graphics, ClientRectangle, true, m_x_sensitivity, BackgroundBrush);
        }

        protected override void OnMouseCaptureChanged(EventArgs e)
        {
            // If Ok already ran, this second call finds m_bands and the event handlers cleared, so
            // nothing is written or raised again.
            if (!Capture)
            {
                Ok();
            }
            base.OnMouseCaptureChanged(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // A press on the handle keeps dragging with the existing m_offset; a press elsewhere
            // on the track jumps the value there and commits immediately.
            if (ClientRectangle.Contains(e.Location))
            {
                m_track = HitHandle(e.X, e.Y);
                if (m_track)
                {
                    UpdateSensitivity(e.X);
                    Invalidate();
                    Update();
                }
                else
                {
                    m_offset = 0;

                    UpdateSensitivity(e.X);
                    Invalidate();
                    Update();

                    Ok();
                }
            }
            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (m_track)
            {
                int oldSensitivity = m_x_sensitivity;
                UpdateSensitivity(e.X);

                // Repaints only when the integer value changes, since several pixels can map to
                // the same step.
                if (oldSensitivity != m_x_sensitivity)
                {
                    Invalidate();
                    Update();
                }
            }
            base.OnMouseMove(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (m_track)
            {
                int oldSensitivity = m_x_sensitivity;
                // Applies the release position first so the committed value matches where the
                // button was let go.
                UpdateSensitivity(e.X);

                if (oldSensitivity != m_x_sensitivity)
                {
                    Invalidate();
                    Update();
                }

                Ok();
            }
            base.OnMouseUp(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (Keys.Escape == e.KeyCode)
            {
                // Cancel leaves the Mouse's sensitivity untouched.
                Cancel();
            }
            else
                if (Keys.Return == e.KeyCode)
            {
                Ok();
            }
            base.OnKeyDown(e);
        }



        private static int HandleWidth
        {
            get
            {
                return 6;
            }
        }
        private static int MaxSensitivity
        {
            get
            {
                return 30;
            }
        }

        /// <summary>
        /// For example, a width of 96 gives a range of 90; sensitivity 1 puts the handle at 0, and
        /// 31 puts it at 30*90/30 = 90, flush right.
        /// </summary>
        private static Rectangle HandleRectangle(Rectangle rectangle, int sensitivity)
        {
            int HANDLE_WIDTH = HandleWidth;
            int rangeWidth = rectangle.Width - HANDLE_WIDTH;
            int handlePos = (sensitivity - 1) * rangeWidth / MaxSensitivity;
            rectangle.X += handlePos;
            rectangle.Width = HANDLE_WIDTH;
            return rectangle;
        }

        private bool HitHandle(int x, int y)
        {
            return HandleRectangle(ClientRectangle, m_x_sensitivity).Contains(x, y);
        }

        /// <summary>
        /// The inverse of HandleRectangle. It subtracts the grab offset, clamps the result to the
        /// range 0 to width, and scales it to 1 + pos*30/width, which runs from 1 at the left to 31
        /// at the right. For example, with width 90, position 45 gives 16, and HandleRectangle maps
        /// 16 back to 45.
        /// </summary>
        private void UpdateSensitivity(int x)
        {
            int width = ClientRectangle.Width - HandleWidth;
            int handlePos = x - m_offset;
            if (handlePos < 0)
            {
                handlePos = 0;
            }
            else
                if (handlePos > width)
            {
                handlePos = width;
            }
            m_x_sensitivity = 1 + handlePos * MaxSensitivity / width;
        }

        /// <summary>
        /// Writes back only the X sensitivity, then drops the Mouse reference so a repeated call
        /// cannot write again.
        /// </summary>
        private void Ok()
        {
            if (null != m_bands)
            {
                m_bands.XSensitivity = (uint)m_x_sensitivity;
                m_bands = null;
            }

            if (null != Parent)
            {
                Parent.Controls.Remove(this);
            }

            if (null != InplaceFinished)
            {
                InplaceFinished(this, new InplaceEditFinishedEventArgs(true));
                InplaceFinished = null;
            }
        }

        private void Cancel()
        {
            if (null != m_bands)
            {
                m_bands = null;
            }

            if (null != Parent)
            {
                Parent.Controls.Remove(this);
            }

            if (null != InplaceFinished)
            {
                InplaceFinished(this, new InplaceEditFinishedEventArgs(false));
                InplaceFinished = null;
            }
        }



        /// <summary>
        /// The Mouse being edited; it is non-null only from StartTracking until the first Ok or
        /// Cancel.
        /// </summary>
        private BraveRia.Schema.SD.Mouse m_bands;

        private bool m_track;
        private int m_x_sensitivity;
        private int m_y_sensitivity;
        /// <summary>
        /// Distance from the handle's left edge to the grab point; it is zero for clicks that miss
        /// the handle.
        /// </summary>
        private int m_offset;
        private Brush BackgroundBrush;
    }
}
