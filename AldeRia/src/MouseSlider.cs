/*
 * Implements an in-place editor that shows three handles over a numeric range and writes their
 * values back to a mouse pointer config. The top handle maps to XSensitivity, the bottom to
 * YSensitivity and the middle to MiddleHandlePosition, all held internally as offsets from XMin.
 * The static Draw and ClickEdited let a host paint and edit the same layout without creating a
 * control. A control instance starts with capture already taken, moves a handle through TrackMouse
 * during a drag, and on losing capture commits through Ok, removes itself from its parent and
 * raises InplaceFinished once.
 */
namespace AldeRia
{
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Drawing;
  using System.Windows.Forms;

  using AldeRia.Utils;

  using BraveRia.Schema.SD;

  /// <summary>
  /// A control for editing Mouse Config values
  /// </summary>
  public class MouseSlider : UserControl
  {
    #region Private Fields

    /// <summary>
    /// Bounds of the edited range; the main constructor replaces these defaults with XMin and XMax.
    /// </summary>
    private int m_minVal = 1;
    private int m_maxVal = 30;
    /// <summary>
    /// Handle positions as 0-based offsets from m_minVal, for the top, middle and bottom strips.
    /// </summary>
    private int m_topX;
    private int m_midX;
    private int m_botX;
    private IMousePointer m_mouse;

    /// <summary>
    /// Handle being dragged: 1 top, 2 middle, 3 bottom, 0 none, the same codes HitTestHandle
    /// returns; TrackMouse does nothing while it is 0.
    /// </summary>
    private int m_whatHit;

    private System.ComponentModel.IContainer components;
    private System.Drawing.Brush BackgroundBrush;

    #endregion Private Fields

    #region Public Constructors

    /// <summary>
    /// whatHit presets the handle being dragged, using the 1 to 3 codes of HitTestHandle.
    /// </summary>
    public MouseSlider(Control parent, Rectangle rectangle, IMousePointer mouse, int whatHit, Brush Background)
    {
      this.InitializeComponent();

      // Kept hidden while it is added, placed and sized, and shown only once its values are set.
      this.Visible = false;
      parent.Controls.Add(this);
      this.Location = rectangle.Location;
      this.Size = rectangle.Size;

      this.m_minVal = (int)mouse.XMin;
      this.m_maxVal = (int)mouse.XMax;
      // Values are stored relative to XMin; with XMin 1 and XSensitivity 10, m_topX becomes 9.
      this.m_topX = (int)(mouse.XSensitivity - mouse.XMin);
      this.m_midX = mouse.MiddleHandlePosition - (int)mouse.XMin;
      this.m_botX = (int)(mouse.YSensitivity - mouse.XMin);
      this.m_mouse = mouse;
      this.m_whatHit = whatHit;

      // Dragging the middle handle moves all three together, so they start aligned on the middle
      // value, as MouseDown does for code 2.
      if (2 == whatHit)
        this.m_topX = this.m_botX = this.m_midX;

      this.BackgroundBrush = Background;

      this.Visible = true;
      // Taking capture here routes the following moves and the button release to this control, so
      // TrackMouse can move the preset handle without a new MouseDown, and losing capture later
      // commits through Ok.
      this.Capture = true;
    }

    /// <summary>
    /// Leaves m_mouse null, so Ok only detaches the control and raises the event.
    /// </summary>
    public MouseSlider() { InitializeComponent(); this.m_minVal = 1; this.m_maxVal = 30; this.m_topX = 0; this.m_midX = 0; this.m_botX = 0; this.m_mouse = null; }

    #endregion Public Constructors

    #region Public Events

    /// <summary>
    /// Raised at most once, from Ok with true or Cancel with false, after the control has removed
    /// itself from its parent; the handler list is cleared afterward.
    /// </summary>
    public event EventHandler<AldeRia.Utils.InplaceEditFinishedEventArgs> InplaceFinished;

    #endregion Public Events

    #region Public Properties

    public IMousePointer Mouse { get { return this.m_mouse; } set { this.m_mouse = value; } }
    public int MinVal { get { return this.m_minVal; } set { this.m_minVal = value; } }
    public int MaxVal { get { return this.m_maxVal; } set { this.m_maxVal = value; } }
    /// <summary>
    /// TopX, MidX and BotX are offsets from MinVal, not absolute values, and the setters neither
    /// check nor repaint.
    /// </summary>
    public int TopX { get { return this.m_topX; } set { this.m_topX = value; } }
    public int MidX { get { return this.m_midX; } set { this.m_midX = value; } }
    public int BotX { get { return this.m_botX; } set { this.m_botX = value; } }

    #endregion Public Properties

    #region Public Methods

    /// <summary>
    /// Paints a pointer's values into any rectangle by converting them to offsets from XMin and
    /// using the shared layout in the private Draw.
    /// </summary>
    public static void Draw(Graphics graphics, Rectangle rectangle, IMousePointer mouse, bool hot, Brush Background)
    {
      int minVal = (int)mouse.XMin;
      int maxVal = (int)mouse.XMax;
      int topX = (int)mouse.XSensitivity;
      int midX = mouse.MiddleHandlePosition;
      int botX = (int)mouse.YSensitivity;

      topX -= (int)mouse.XMin;
      midX -= (int)mouse.XMin;
      botX -= (int)mouse.XMin;

      MouseSlider.Draw(graphics, rectangle, minVal, maxVal, topX, midX, botX, hot, Background);
    }

    /// <summary>
    /// Applies a single click in a host rectangle directly to the pointer. A click on a handle
    /// changes nothing and returns that handle's code 1 to 3; otherwise the clicked value goes to
    /// MiddleHandlePosition and to the sensitivity of the strip clicked.
    /// </summary>
    public static int ClickEdited(Rectangle rectangle, IMousePointer mouse, int x, int y)
    {
      int minVal = (int)mouse.XMin;
      int rangeWidth = (int)mouse.XMax - minVal;
      int handleWidth;
      double scaleFactor;
      int rangeCheck;

      // One value unit spans scaleFactor pixels and a handle is that many whole pixels wide; a
      // width of 290 over XMin 1 to XMax 30 gives 10.
      scaleFactor = ((double)rectangle.Width) / rangeWidth;
      handleWidth = (int)scaleFactor;

      rangeCheck = HitTestHandle(rectangle, scaleFactor, handleWidth, rangeWidth, (int)mouse.XSensitivity - minVal, mouse.MiddleHandlePosition - minVal, (int)mouse.YSensitivity - minVal, x, y);
      if (0 == rangeCheck)
      {
        int button = HitTestHandleStrips(rectangle, (int)mouse.XSensitivity - minVal, mouse.MiddleHandlePosition - minVal, (int)mouse.YSensitivity - minVal, x, y);
        // The clicked column becomes an absolute value: at scale 10, x 57 pixels right of Left
        // gives 5, plus XMin 1 is 6.
        mouse.MiddleHandlePosition = (int)((x - rectangle.Left) / scaleFactor) + minVal;
        if (1 == button)
          mouse.XSensitivity = (uint)mouse.MiddleHandlePosition;
        else if (3 == button)
          mouse.YSensitivity = (uint)mouse.MiddleHandlePosition;
        else
        {
          // A click in the middle strip, or in a gap or outside every strip (code 0), sets both
          // sensitivities.
          mouse.XSensitivity = (uint)mouse.MiddleHandlePosition;
          mouse.YSensitivity = (uint)mouse.MiddleHandlePosition;
        }
        return button;
      }
      else
        return rangeCheck;
    }

    #endregion Public Methods

    #region Protected Methods

    protected override void OnPaint(PaintEventArgs e) { this.MouseSlider_Paint(this, e); }
    protected override void OnMouseDown(MouseEventArgs e) { this.MouseSlider_MouseDown(this, e); }
    protected override void OnMouseMove(MouseEventArgs e) { this.MouseSlider_MouseMove(this, e); }
    protected override void OnMouseUp(MouseEventArgs e) { this.MouseSlider_MouseUp(this, e); }
    protected override void OnResize(EventArgs e) { this.MouseSlider_Resize(this, e); }
    protected override void OnMouseCaptureChanged(EventArgs e) { this.MouseSlider_MouseCaptureChanged(this, e); }

    #endregion Protected Methods

    #region Private Event Delegation Methods

    /// <summary>
    /// Always drawn with hot set, so the handles and rails use the highlight colours.
    /// </summary>
    private void MouseSlider_Paint(object sender, PaintEventArgs e)
    {
      MouseSlider.Draw(e.Graphics, this.ClientRectangle, this.m_minVal, this.m_maxVal, this.m_topX, this.m_midX, this.m_botX, true, this.BackgroundBrush);
    }

    private void MouseSlider_Resize(object sender, EventArgs e) { this.Invalidate(); }

    /// <summary>
    /// A press on a handle starts a drag and snaps the middle handle onto it, so the middle column
    /// also covers the dragged handle when TrackMouse invalidates. A press elsewhere jumps values
    /// straight to the clicked column by vertical band and leaves m_whatHit at 0, so no drag
    /// follows.
    /// </summary>
    private void MouseSlider_MouseDown(object sender, MouseEventArgs e)
    {
      int range = this.m_maxVal - this.m_minVal;
      double scaleFactor = ((double)this.ClientRectangle.Width) / range;
      int handleWidth = (int)scaleFactor;

      this.m_whatHit = MouseSlider.HitTestHandle(
          this.ClientRectangle,
          scaleFactor,
          handleWidth,
          range,
          this.m_topX,
          this.m_midX,
          this.m_botX,
          e.X,
          e.Y);

      if (this.m_whatHit != 0)
      {
        this.Capture = true;
        if (1 == this.m_whatHit)
          this.m_midX = this.m_topX;
        else if (2 == this.m_whatHit)
          this.m_topX = this.m_botX = this.m_midX;
        else
          this.m_midX = this.m_botX;
      }
      else
      {
        // Not clamped here; Draw and HitTestHandle limit each handle's column to range - 1 when
        // placing it.
        int newValue = (int)((e.X - this.ClientRectangle.Left) / scaleFactor);

        if (e.Y < MouseSlider.HandleHeight)
          this.m_topX = this.m_midX = newValue;
        else if (e.Y < this.ClientRectangle.Bottom - MouseSlider.HandleHeight)
          this.m_topX = this.m_botX = this.m_midX = newValue;
        else
          this.m_botX = this.m_midX = newValue;
      }

      // Update repaints at once instead of waiting for the next queued paint.
      this.Invalidate();
      this.Update();
    }

    private void MouseSlider_MouseMove(object sender, MouseEventArgs e)
    {
      this.TrackMouse(e.X);
    }

    private void MouseSlider_MouseUp(object sender, MouseEventArgs e)
    {
      // The final position is tracked before capture is released, because releasing capture
      // triggers the commit in MouseSlider_MouseCaptureChanged.
      this.TrackMouse(e.X);
      this.Capture = false;
    }

    /// <summary>
    /// Runs after MouseUp and also when another window takes capture; either way the edit is
    /// committed, not cancelled, and m_whatHit is reset so later moves are ignored.
    /// </summary>
    private void MouseSlider_MouseCaptureChanged(object sender, EventArgs e)
    {
      if (!this.Capture)
      {
        this.m_whatHit = 0;
        this.Ok();
      }
    }

    protected override void WndProc(ref Message m)
    {
      switch (m.Msg)
      {
        // Draw fills the whole client area with the background brush itself, so the separate erase
        // pass is skipped.
        case 0x14: // WM_ERASEBKGND
          // do nothing
          break;

        default:
          base.WndProc(ref m);
          break;
      }
    }

    #endregion Private Event Delegation Methods

    #region Private Properties

    /// <summary>
    /// Height in pixels of the top and bottom handles; Gap separates each of them from the middle
    /// handle, which takes the remaining height.
    /// </summary>
    private static int HandleHeight { get { return 10; } }
    private static int Gap { get { return 1; } }
    #endregion Private Properties

    #region Private Methods

    /// <summary>
    /// Shared by the control's Paint and the static entry point. Returns without drawing when the
    /// range is under 1, which also avoids a zero or negative scale factor.
    /// </summary>
    private static void Draw(
        Graphics graphics,
        Rectangle rectangle,
        int minVal,
        int maxVal,
        int topX,
        int midX,
        int botX,
        bool hot, Brush Background)
    {
      int range = maxVal - minVal;
      if (range < 1)
        return;

      double scaleFactor = ((double)rectangle.Width) / range;

      int handleWidth = (int)scaleFactor;
      // Width actually covered by the range units after rounding; rails and handles use this width
      // minus one and the height minus one.
      int iRectWidth = (int)(range * scaleFactor);
      graphics.FillRectangle(Background,
                                    rectangle);

      rectangle.Width = iRectWidth - 1;
      rectangle.Height -= 1;
      MouseSlider.PaintLines(graphics, rectangle, hot);

      int handleHeight = MouseSlider.HandleHeight;
      int gap = MouseSlider.Gap;

      // The last value, range, would start at the right edge, so its handle is drawn in the last
      // unit instead.
      Rectangle rect = rectangle;
      rect.Width = handleWidth;
      rect.X = rectangle.X + (int)(Math.Min(topX, range - 1) * scaleFactor);
      rect.Height = handleHeight;
      MouseSlider.PaintHandle(graphics, rect, hot);

      rect.X = rectangle.X + (int)(Math.Min(midX, range - 1) * scaleFactor);
      rect.Y += handleHeight + gap;
      // The middle handle fills the height left after both end handles and their gaps; with
      // rectangle height 40 that is 40 - 22 = 18 pixels.
      rect.Height = rectangle.Height - 2 * (handleHeight + gap);
      MouseSlider.PaintHandle(graphics, rect, hot);

      rect.X = rectangle.X + (int)(Math.Min(botX, range - 1) * scaleFactor);
      rect.Y = rectangle.Bottom - handleHeight;
      rect.Height = handleHeight;
      MouseSlider.PaintHandle(graphics, rect, hot);
    }

    /// <summary>
    /// Draws a one-pixel border in the outer colour and fills the inside: highlight on window
    /// colour when hot, text colour on control colour otherwise.
    /// </summary>
    private static void PaintHandle(Graphics graphics, Rectangle rectangle, bool hot)
    {
      if (hot)
      {
        graphics.FillRectangle(SystemBrushes.Highlight, rectangle);
        rectangle.Inflate(-1, -1);
        graphics.FillRectangle(SystemBrushes.Window, rectangle);
      }
      else
      {
        graphics.FillRectangle(SystemBrushes.WindowText, rectangle);
        rectangle.Inflate(-1, -1);
        graphics.FillRectangle(SystemBrushes.Control, rectangle);
      }
    }

    /// <summary>
    /// Draws two horizontal rails 4 pixels inside the top and bottom edges, each doubled with a
    /// highlight line just below it when hot.
    /// </summary>
    private static void PaintLines(Graphics graphics, Rectangle rectangle, bool hot)
    {
      Rectangle rect = rectangle;
      rect.Inflate(0, -4);
      int lower = rect.Bottom - 1;

      rect.Height = 1;
      graphics.FillRectangle(SystemBrushes.WindowText, rect);
      if (hot)
      {
        rect.Offset(0, 1);
        graphics.FillRectangle(SystemBrushes.Highlight, rect);
        rect.Offset(0, -1);
      }

      rect.Y = lower;
      graphics.FillRectangle(SystemBrushes.WindowText, rect);
      if (hot)
      {
        rect.Offset(0, 1);
        graphics.FillRectangle(SystemBrushes.Highlight, rect);
        rect.Offset(0, -1);
      }
    }

    /// <summary>
    /// Uses the same geometry as Draw and tests the top, middle and bottom handles in that order,
    /// so where they overlap the first match wins; returns 0 when no handle contains the point.
    /// </summary>
    private static int HitTestHandle(
        Rectangle rectangle,
        double scaleFactor,
        int handleWidth,
        int range,
        int topX,
        int midX,
        int botX,
        int x,
        int y)
    {
      int handleHeight = MouseSlider.HandleHeight;
      int gap = MouseSlider.Gap;
      Rectangle rect = rectangle;
      rect.Width = handleWidth;
      rect.X = rectangle.X + (int)(Math.Min(topX, range - 1) * scaleFactor);
      rect.Height = handleHeight;
      if (rect.Contains(x, y))
        return 1;

      rect.X = rectangle.X + (int)(Math.Min(midX, range - 1) * scaleFactor);
      rect.Y += handleHeight + gap;
      rect.Height = rectangle.Height - 2 * (handleHeight + gap);
      if (rect.Contains(x, y))
        return 2;

      rect.X = rectangle.X + (int)(Math.Min(botX, range - 1) * scaleFactor);
      rect.Y = rectangle.Bottom - handleHeight;
      rect.Height = handleHeight;
      if (rect.Contains(x, y))
        return 3;

      return 0;
    }

    /// <summary>
    /// Tests only the vertical band of the point, ignoring handle positions: 1 top strip, 2 middle,
    /// 3 bottom, and 0 in a one-pixel gap between strips or outside the rectangle.
    /// </summary>
    private static int HitTestHandleStrips(
        Rectangle rectangle,
        int topX,
        int midX,
        int botX,
        int x,
        int y)
    {
      int handleHeight = MouseSlider.HandleHeight;
      int gap = MouseSlider.Gap;
      Rectangle rect = rectangle;
      rect.Height = handleHeight;
      if (rect.Contains(x, y))
        return 1;

      rect.Y += handleHeight + gap;
      rect.Height = rectangle.Height - 2 * (handleHeight + gap);
      if (rect.Contains(x, y))
        return 2;

      rect.Y = rectangle.Bottom - handleHeight;
      rect.Height = handleHeight;
      if (rect.Contains(x, y))
        return 3;

      return 0;
    }

    /// <summary>
    /// During a drag, moves the dragged handle to the pointer's column and repaints only the old
    /// and new handle columns.
    /// </summary>
    private void TrackMouse(int mouseX)
    {
      if (this.m_whatHit != 0)
      {
        mouseX -= this.ClientRectangle.Left;

        int range = this.m_maxVal - this.m_minVal;
        double scaleFactor = ((double)this.ClientRectangle.Width) / range;
        int handleWidth = (int)scaleFactor;
        // The value is clamped to 0 to range. Width 290 and range 29 give 28 at x 280 and range
        // at the right end.
        if (mouseX < 0)
          mouseX = 0;

        int newValue = Math.Min((int)(mouseX / scaleFactor), range);
        if (newValue != this.m_midX)
        {
          // Old column of the middle handle; MouseDown aligned it with the dragged handle, so it
          // also covers where that handle was.
          Rectangle rectangle = new Rectangle((int)(Math.Min(this.m_midX, range - 1) * scaleFactor), 0, handleWidth, this.ClientRectangle.Height);
          this.Invalidate(rectangle);
          if (1 == this.m_whatHit)
            this.m_topX = this.m_midX = newValue;
          else if (2 == this.m_whatHit)
            this.m_topX = this.m_midX = this.m_botX = newValue;
          else
            this.m_midX = this.m_botX = newValue;

          // New column after the move; both invalidated columns are repainted together by the
          // Update call below.
          rectangle.X = (int)(Math.Min(this.m_midX, range - 1) * scaleFactor);
          this.Invalidate(rectangle);
          this.Update();
        }
      }
    }

    /// <summary>
    /// Commits by writing the offsets back as absolute values, then clears m_mouse so a second call
    /// writes nothing, detaches the control and raises InplaceFinished with true.
    /// </summary>
    private void Ok()
    {
      if (null != this.m_mouse)
      {
        this.m_mouse.XSensitivity = (uint)(this.m_topX + this.m_minVal);
        this.Mouse.MiddleHandlePosition = this.m_midX + this.m_minVal;
        this.m_mouse.YSensitivity = (uint)(this.m_botX + this.m_minVal);
        this.m_mouse = null;
      }

      if (null != this.Parent)
        this.Parent.Controls.Remove(this);

      if (null != InplaceFinished)
      {
        InplaceFinished(this, new InplaceEditFinishedEventArgs(true));
        InplaceFinished = null;
      }
    }

    /// <summary>
    /// Same teardown as Ok, but leaves the pointer's values unchanged and reports false.
    /// </summary>
    private void Cancel()
    {
      if (null != this.m_mouse)
        this.m_mouse = null;
      if (null != this.Parent)
        this.Parent.Controls.Remove(this);
      if (null != InplaceFinished)
      {
        InplaceFinished(this, new InplaceEditFinishedEventArgs(false));
        InplaceFinished = null;
      }
    }

    /// <summary>
    /// Releases the component container created in InitializeComponent before the base disposal.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.AutoScaleMode = AutoScaleMode.Font;
    }

    #endregion Private Methods
  }
}
