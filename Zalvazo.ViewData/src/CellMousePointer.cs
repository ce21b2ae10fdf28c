/*
 * Presents a mouse pointer as one group cell whose header holds the pointer's X and Y axes, a
 * sensitivity slider and a menu for choosing the axes' envelope type. The header's constructor
 * finds or creates both axes and their sensitivity envelopes and gives them one envelope type. The
 * X axis becomes the header's control, and SetReferences hands that same axis to the base group.
 * Painting, hit testing and clicks share one layout: the name in the description area, then the
 * Sensitivity text, two axis icons and the slider in the data area. Menu choices write back to
 * both axes and raise data-changed notifications.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;

using BraveRia;
using BraveRia.Schema.SD;
using AldeRia;

namespace Zalvazo.ViewData
{
  public class CellMousePointer : CellGroup
  {
    #region CellMousePointerHeader
    /// <summary>
    /// Header cell that does the axis lookup, the envelope-type menu and the slider painting for
    /// the pointer.
    /// </summary>
    private class CellMousePointerHeader : CellBase
    {
      private ControlMousePointer m_mouse;
      private ControlMouseAxis m_xAxis;
      private ControlMouseAxis m_yAxis;
      private EventHandler m_menuItemUnprogrammedClick;
      private EventHandler m_menuItemFallback_Click;
      private EventHandler m_menuItemSensitivity_Click;

      public CellMousePointerHeader(ControlMousePointer mouse)
      {
        m_mouse = mouse;

        // Picks the axes out of the pointer's children by HID value: 0x10030 becomes the X axis
        // and 0x10031 the Y axis. Other children are ignored, and if several share a value the
        // last one wins.
        foreach (Base b in mouse)
        {
          var ca = b as ControlMouseAxis;
          if(null != ca)
          {
            if (0x10030u == ca.Hid)
            {
              m_xAxis = ca;
            }
            else if (0x10031u == ca.Hid)
            {
              m_yAxis = ca;
            }
          }
        }
        // A missing axis is created under the pointer with Save set and the same HID value the
        // lookup uses, so after these two blocks both axis fields are non-null.
        if(null == m_xAxis)
        {
          m_xAxis = ControlMouseAxis.CreateNode(mouse);
          m_xAxis.Save = true;
          m_xAxis.Hid = 0x10030u;
        }
        if (null == m_yAxis)
        {
          m_yAxis = ControlMouseAxis.CreateNode(mouse);
          m_yAxis.Save = true;
          m_yAxis.Hid = 0x10031u;
        }

        EnvelopeSensitivity sensitivity;
        bool bXEnvelopeSensitivityNewlyCreated;
        EnvelopeSensitivity sensitivityY;
        bool bYEnvelopeSensitivityNewlyCreated;

        // Each axis gets a sensitivity envelope child if it has none. The flags record which
        // envelopes were created here, and they decide the envelope type below.
        sensitivity = m_xAxis.FindChild(EnvelopeSensitivity.StaticTag) as EnvelopeSensitivity;
        bXEnvelopeSensitivityNewlyCreated = false;
        if (null == sensitivity)
        {
          bXEnvelopeSensitivityNewlyCreated = true;
          sensitivity = EnvelopeSensitivity.CreateNode(m_xAxis);
          sensitivity.Save = true;
        }

        sensitivityY = m_yAxis.FindChild(EnvelopeSensitivity.StaticTag) as EnvelopeSensitivity;
        bYEnvelopeSensitivityNewlyCreated = false;
        if (null == sensitivityY)
        {
          bYEnvelopeSensitivityNewlyCreated = true;
          sensitivityY = EnvelopeSensitivity.CreateNode(m_yAxis);
          sensitivityY.Save = true;
        }

        // Leaves both axes with one envelope type. If only X was new, X copies Y; if both were
        // new, both become Sensitivity; if X already existed, Y copies X whatever Y held. For
        // example, an existing X set to Fallback and a new Y give both axes Fallback.
        if (bXEnvelopeSensitivityNewlyCreated)
        {
          if (!bYEnvelopeSensitivityNewlyCreated)
          {
            m_xAxis.EnvelopeType = m_yAxis.EnvelopeType;
          }
          else //set to sensitivity because no sensitivity stored
          {
            m_xAxis.EnvelopeType = PersistEnvelopes.EnumEnvelopeType.EnvelopeSensitivity;
            m_yAxis.EnvelopeType = PersistEnvelopes.EnumEnvelopeType.EnvelopeSensitivity;
          }
        }
        else //y axis should take on x
        {
          m_yAxis.EnvelopeType = m_xAxis.EnvelopeType;
        }

        //always show sens in display
        m_mouse.MiddleHandlePosition = (int)sensitivity.Sensitivity;
        // always call the mouse x cell control
        CellControl = m_xAxis;
        //function closure
        m_menuItemUnprogrammedClick = new EventHandler(OnMenuItemUnprogrammedClick);
        // The handlers are built once and kept, so each menu that is shown attaches the same
        // delegate instances.
        m_menuItemFallback_Click = new EventHandler(OnMenuItemFallbackClick);
        m_menuItemSensitivity_Click = new EventHandler(OnMenuItemSensitivity_Click);
      }
      /// <summary>
      /// Regions are tested in the order menu button, slider, whole cell, and the first hit
      /// returns, so the button and slider take precedence over the cell. The slider area shows a
      /// hand cursor only while the envelope type is Sensitivity.
      /// </summary>
      public override bool HitTest(Rectangle rectangle, IHitTestCells hitTestCells)
      {
        if (hitTestCells.HitTestRectangle(MenuButtonRectangle(rectangle), this, rectangle, (int)CellRegion.MenuButton, Cursors.Arrow)) { return true; }
        if (hitTestCells.HitTestRectangle(MouseSliderRectangle(rectangle), this, rectangle, (int)CellRegion.CommandData,
            CellControl.EnvelopeType != PersistEnvelopes.EnumEnvelopeType.EnvelopeSensitivity ? Cursors.Arrow : Cursors.Hand)) { return true; }
        if (hitTestCells.HitTestRectangle(rectangle, this, rectangle, (int)CellRegion.EntireRectangle, Cursors.Arrow)) { return true; }
        return false;
      }
      /// <summary>
      /// After the base hot track, a token for the data region repaints the slider (with hot false)
      /// for the pointer that owns the active axis. The menu button is then redrawn, and it is
      /// drawn hot only when the token is the menu-button region.
      /// </summary>
      public override void HotTrack(Graphics graphics, Rectangle rectangle, int token, bool hot)
      {
       
        base.HotTrack(graphics, rectangle, token, hot);
        var region = (CellRegion)token;
        //new bit to show in hot track in header
        if (region == CellRegion.CommandData)
        {
          ControlProgrammable activeAxis = CellControl.EnvelopeProgramming;
          ControlMousePointer activeMousePointer;
          if (null != activeAxis)
          {
            activeMousePointer = activeAxis.Parent as ControlMousePointer;
            if (null != activeMousePointer )
            PaintMouseSensitivitySlider(graphics, AssignmentDataRectangle(rectangle), activeMousePointer, false);
          } 
        }

        DrawMenuButton(graphics, MenuButtonRectangle(rectangle), CellBackground, hot && region == CellRegion.MenuButton, hot);
      }

      /// <summary>
      /// A right click anywhere, or any click on the menu button, opens the envelope menu and
      /// returns. Otherwise a click inside the slider area starts a slider edit, but only while the
      /// X axis's envelope type is Sensitivity.
      /// </summary>
      public override void Clicked(int x, int y, Rectangle rect, Rectangle hitRectangle, Control parent, MouseEventArgs e, int token)
      {
        Rectangle rc;
        if (MenuButtonRectangle(rect).Contains(x, y)  || MouseButtons.Right == e.Button)
        {
          DisplayCommandMenu(parent, x, y);
          return;
        }
        rc = MouseSliderRectangle(rect);
        if (rc.Contains(x, y) && CellControl.EnvelopeType == PersistEnvelopes.EnumEnvelopeType.EnvelopeSensitivity)
        {
          ControlMousePointer mp = m_mouse as ControlMousePointer;   
          if (null != mp)
          {
            m_mouse.EnvelopeType = PersistEnvelopes.EnumEnvelopeType.EnvelopeSensitivity;
            mp.UpSaveFlag(true);
            mp.Save = true;
            mp.DownSaveFlag(true);
            var imp = mp as IMousePointer;
            if (null != imp)
            {
              // ClickEdited works out an int from the click and the slider rectangle. That value
              // seeds the MouseSlider editor, which is placed over the same rectangle and reports
              // its finish to OnDataChanged.
              int yy = MouseSlider.ClickEdited(rc, imp, x, y);

              MouseSlider slider = new MouseSlider(parent, rc, imp, yy, CellBackground);
              slider.InplaceFinished += new EventHandler<AldeRia.Utils.InplaceEditFinishedEventArgs>(OnDataChanged);
            }
          }
        }
      }

      /// <summary>
      /// Display command menu
      /// </summary>
      /// <param name="parent">Parent control for menu to be displayed from</param>
      /// <param name="x">x co-ordinate to display menu at</param>
      /// <param name="y">y co-ordinate to display menu at</param>
      private void DisplayCommandMenu(Control parent, int x, int y)
      {
        Parent = parent;
        // The menu opens 10 pixels left of the click position.
        x += -10;
        y = y;
        var cm = new Zalvazo.Menu.ColouredMenuStrip();
        
        bool IsfallingBack = (CellControl.EnvelopeType == PersistEnvelopes.EnumEnvelopeType.EnvelopeFallback);


        bool IsUnprogrammed = (PersistEnvelopes.EnumEnvelopeType.EnvelopeUnprogrammed == CellControl.EnvelopeType);
        bool IsProgrammed = (PersistEnvelopes.EnumEnvelopeType.EnvelopeSensitivity == CellControl.EnvelopeType);

        
        var unprogrammedToolStripMenuItem = new ToolStripMenuItem();
        unprogrammedToolStripMenuItem.Text = Pr0fileEditorForms.Localize.Unprogrammed;

        // The item for the current envelope type is shown checked and gets no click handler, so
        // picking it again changes nothing. The other two items call SetEnvelopeType.
        if (IsUnprogrammed)
        {
          unprogrammedToolStripMenuItem.CheckState = CheckState.Checked;
        }
        else
        {
          unprogrammedToolStripMenuItem.Click += m_menuItemUnprogrammedClick;
        }

        var FallbackmenuItem = new ToolStripMenuItem();
        FallbackmenuItem.Text = Pr0fileEditorForms.Localize.Fallback;

        if (!IsfallingBack)
        {
          FallbackmenuItem.Click += m_menuItemFallback_Click;
        }
        else
        {
          FallbackmenuItem.CheckState = CheckState.Checked;
        }

        var sensitivityToolStripMenuItem = new ToolStripMenuItem();
        sensitivityToolStripMenuItem.Text =  Pr0fileEditorForms.Localize.Sensitivity;

        if (IsProgrammed)
        {
          sensitivityToolStripMenuItem.CheckState = CheckState.Checked;
        }
        else
        {
          sensitivityToolStripMenuItem.Click += m_menuItemSensitivity_Click;
        }

        cm.Items.AddRange(new ToolStripItem[] { unprogrammedToolStripMenuItem, FallbackmenuItem, sensitivityToolStripMenuItem });
        cm.Show(parent, x, y);

      }

      private void OnMenuItemUnprogrammedClick(object sender, EventArgs e)
      {
        SetEnvelopeType(PersistEnvelopes.EnumEnvelopeType.EnvelopeUnprogrammed);
      }
      private void OnMenuItemFallbackClick(object sender, EventArgs e)
      {
        SetEnvelopeType(PersistEnvelopes.EnumEnvelopeType.EnvelopeFallback);
      }
      private void OnMenuItemSensitivity_Click(object sender, EventArgs e)
      {
        SetEnvelopeType(PersistEnvelopes.EnumEnvelopeType.EnvelopeSensitivity);
      }

      /// <summary>
      /// Writes the chosen type to both axes and raises a data-changed notification for each, which
      /// keeps the X and Y envelope types equal, as the constructor set them up.
      /// </summary>
      private void SetEnvelopeType(PersistEnvelopes.EnumEnvelopeType envelopeType)
      {
        if (null != m_xAxis)
        {
          m_xAxis.EnvelopeType = envelopeType;
          Notifications.CallDataChanged(m_xAxis);
        }
        if (null != m_yAxis)
        {
          m_yAxis.EnvelopeType = envelopeType;
          Notifications.CallDataChanged(m_yAxis);
        }
      }

      public ControlMouseAxis XAxis
      {
        get { return m_xAxis; }
      }

      /// <summary>
      /// Paints the base first, then the template name, then the slider, but only when the X axis's
      /// active envelope programming is set to Sensitivity. The highlight and fallback icon go on
      /// top. The envelope type is read before any painting, and IsFallingBack uses that value to
      /// decide whether to draw the icon.
      /// </summary>
      protected override void PaintHot(Graphics graphics, Rectangle rectangle, bool hot, bool hotButton)
      {
        base.PaintHot(graphics, rectangle, hot, hotButton);

        var originalEnvelopeType = CellControl != null ? CellControl.EnvelopeType : PersistEnvelopes.EnumEnvelopeType.EnvelopeFallback;

        //----new bit to show sencesitivey control  in header
        ControlProgrammable activeAxis = CellControl.EnvelopeProgramming;
        ControlMousePointer activeMousePointer;

        PaintName( graphics, rectangle);
        
        if (null != activeAxis)
        {
          if (PersistEnvelopes.EnumEnvelopeType.EnvelopeSensitivity == activeAxis.EnvelopeType)
          {
            activeMousePointer = activeAxis.Parent as ControlMousePointer;
            if (null != activeMousePointer )
            PaintMouseSensitivitySlider(graphics, AssignmentDataRectangle(rectangle),activeMousePointer, hot);
          } 
        }



        if (Highlighted)
        {
          HighlightRectangle(graphics, rectangle);
        }

        if (IsFallingBack(originalEnvelopeType))
        {
          DrawFallbackIcon(graphics, rectangle);
        }
      }
      private void PaintName(Graphics graphics, Rectangle rectangle)
      {
        Rectangle description = AssignmentDescriptionRectangle(rectangle);

        FillRectangle(graphics, description);

        DrawString(graphics, rectangle, TemplateName);

      }

      /// <summary>
      /// Lays out left to right: the Sensitivity text, then the 16-pixel icon column from
      /// DrawSliderIcons, then the slider in the space left. Only the background fill is drawn
      /// unless the pointer's envelope type is Sensitivity. Example: a 70-pixel-wide label in a
      /// 200-pixel rectangle puts the slider at X+86, 114 pixels wide.
      /// </summary>
      private void PaintMouseSensitivitySlider(Graphics graphics, Rectangle rectangle, ControlMousePointer cmp, bool hot)
      {
        FillRectangle(graphics, rectangle);
        if( PersistEnvelopes.EnumEnvelopeType.EnvelopeSensitivity == cmp.EnvelopeType )
        {
          DrawString(graphics, rectangle, Pr0fileEditorForms.Localize.Sensitivity);
          int width = TextRenderer.MeasureText(Pr0fileEditorForms.Localize.Sensitivity,  SystemFonts.DefaultFont).Width;

          rectangle.X += width;
          rectangle.Width -= width;
          width = DrawSliderIcons(graphics, rectangle);
          rectangle.X += width;
          rectangle.Width -= width;
          MouseSlider.Draw(graphics, rectangle, cmp, hot, CellBackground);
        }
      }
      /// <summary>
      /// Draws the X icon at the rectangle's top-left and the Y icon with its top 12 pixels above
      /// the bottom edge. Returns the fixed width of 16 that callers reserve for the icons.
      /// </summary>
      private static int DrawSliderIcons(Graphics graphics, Rectangle rectangle)
      {
            graphics.DrawIconUnstretched(XIcon, rectangle);
            rectangle.Y += rectangle.Height - 12;
            graphics.DrawIconUnstretched(YIcon, rectangle);
        return 16;
      }

      /// <summary>
      /// Must match the layout in PaintMouseSensitivitySlider: the data rectangle minus the
      /// Sensitivity text width and the 16 icon pixels. This keeps hit tests and clicks on the
      /// painted slider, and changing the icon width in only one place misaligns them.
      /// </summary>
      private Rectangle MouseSliderRectangle(Rectangle rectangle)
      {
        int width = TextRenderer.MeasureText(Pr0fileEditorForms.Localize.Sensitivity, SystemFonts.DefaultFont).Width + 16;
        rectangle = AssignmentDataRectangle(rectangle);
        rectangle.X += width;
        rectangle.Width -= width;
        return rectangle;
      }
    }
    #endregion

    /// <summary>
    /// The header is built once in the constructor and reused for painting, the header lookup and
    /// SetReferences. The m_children list starts empty and is exposed only read-only.
    /// </summary>
    private CellMousePointerHeader m_header;
    private List<ICell> m_children = new List<ICell>();

    public CellMousePointer(ControlMousePointer mouse)
    {
      m_header = new CellMousePointerHeader(mouse);
    }

    /// <summary>
    /// Passes the header's X axis to the base in place of the thisControl argument, so the group's
    /// programmable control is always that axis.
    /// </summary>
    public override void SetReferences(Profile profile, ControlList controlList, CommandList commandList, ShiftList shiftList, Shift shift, BaseHid templateHid, ControlProgrammable thisControl, Notifications notify)
    {
      base.SetReferences(profile, controlList, commandList, shiftList, shift, templateHid, m_header.XAxis, notify);
    }

    /// <summary>
    /// The whole group paints as its header cell.
    /// </summary>
    protected override void PaintHot(Graphics graphics, Rectangle rectangle, bool hot, bool hotButton)
    {
      m_header.Paint(graphics, rectangle);
    }

    protected override ICell HeaderCell
    {
      get { return m_header; }
    }

    public override ReadOnlyCollection<ICell> ChildCells
    {
      get { return new ReadOnlyCollection<ICell>(m_children); }
    }
  }
}
