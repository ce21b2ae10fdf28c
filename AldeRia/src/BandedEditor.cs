/*
 * A UserControl that edits a set of bands, each covering a percentage range that ends at its Value
 * in 0..100, drawn as stacked rectangles below a header strip CellHeight pixels tall. Bands are
 * kept in ascending Value order through CompareBand, and the constructor, ClearAllBands and an
 * empty Bands assignment all start from one band at 100. OnMouseMove and OnMouseDown find the band
 * under the pointer with GetBandRect, then either drag a boundary (StartDragging sets the target
 * and limits, OnMouseMove moves it, OnMouseUp ends it) or split the band through SplitAtValue.
 * Painting goes through the public static DrawData, which takes all state as arguments, so the
 * same layout can be drawn without an instance. The Ok and Cancel buttons raise InplaceFinished
 * with true or false.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Zalvazo.DeviceSeeds;
using AldeRia.Utils;
using BraveRia;
using BraveRia.Schema.SD;
using System.Globalization;
using BrilaDex;
using Pr0fileEditorForms;
using Localize = Pr0fileEditorForms.Localize;

namespace AldeRia
{
    public partial class BandedEditor : UserControl
    {
        /// <summary>
        /// When true, OnPaint draws a line across the band area at AxisPercent using m_axispen.
        /// </summary>
        private bool m_drawaxis;
        /// <summary>
        /// Set only by StartDragging when a band with the exact grabbed value exists, and cleared
        /// by OnMouseUp.
        /// </summary>
        private bool m_dragging;
        /// <summary>
        /// The band whose Value follows the pointer while m_dragging is true; null outside a drag.
        /// </summary>
        private Band m_dragband;
        /// <summary>
        /// Lowest value the dragged band may take, one above its lower neighbour, computed in
        /// StartDragging.
        /// </summary>
        private uint m_mindrag;
        /// <summary>
        /// InVertical flips the geometry so percentages run up from the bottom edge; Vertical only
        /// changes the label text.
        /// </summary>
        private ControlAxis.EnumAxisOrientation m_orientation;
        /// <summary>
        /// Its Name prefixes every band label; DrawData throws when this is null, so it must be set
        /// before the first paint.
        /// </summary>
        private NodeControl m_templateControl;
        /// <summary>
        /// Only stored and handed on to DrawData with the rest of the drawing state.
        /// </summary>
        private ControlProgrammable m_assignmentControl;
        /// <summary>
        /// Looked up first for each band's command name; when no name is found, the current seed's
        /// command list is used.
        /// </summary>
        private CommandList m_commandlist;

        //Formatting
        private int m_hottrack = 4;
        /// <summary>
        /// Pixel width of each tick column reserved at the sides selected by m_leftticks and
        /// m_rightticks.
        /// </summary>
        private int m_tickwidth = 4;
        private bool m_leftticks = true;
        private bool m_rightticks = true;
        /// <summary>
        /// Used only by OnPaint when m_drawaxis is set.
        /// </summary>
        private Pen m_axispen = new Pen(Color.Red, 3);

        /// <summary>
        /// The brush fills areas while the paired Color is what TextRenderer needs as the text
        /// background, so both are kept.
        /// </summary>
        private Brush m_headerBackground = SystemBrushes.Control;
        private Color m_headerbackgroundColor = SystemColors.Control;

        /// <summary>
        /// Same pairing as the header: brush for fills, color for label backgrounds.
        /// </summary>
        private Brush m_bandsBackground = SystemBrushes.Window;
        private Color m_bandsBackgroundColor = SystemColors.Window;

        /// <summary>
        /// Height of the header strip; the band area starts this far down in both painting and hit
        /// testing, and Toolbar_Layout places the toolbar against it.
        /// </summary>
        private int m_cellHeight = SystemFonts.DefaultFont.Height + 7;

        /// <summary>
        /// Highest value the dragged band may take; StartDragging replaces this before every drag.
        /// </summary>
        private uint m_maxdrag = 100;

        /// <summary>
        /// Percentage of the band area where the axis line sits and where SplitAtAxisValue splits;
        /// the setter does not clamp it.
        /// </summary>
        private uint m_axispercent = 50;
        /// <summary>
        /// Root node whose children are the Band objects; code in this class uses this field
        /// directly rather than the Bands property.
        /// </summary>
        private Bands m_bands = Bands.CreateNode(null);

        public BandedEditor()
        {
            // Must run first because the localization and band setup below touch the toolbar
            // buttons it creates.
            InitializeComponent();

            // needed so badly designed vista theme won't wait for message queue to empty before allowing repaints
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            // UserPaint hands all drawing to OnPaint; double buffering keeps the many fills from
            // flickering during a drag.
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            // Band heights are proportional to the control height, so any resize has to repaint
            // everything.
            SetStyle(ControlStyles.ResizeRedraw, true);

            ApplyLocalizationStrings();

            // Seeds the editor with a single band spanning 0..100.
            ClearAllBands();
        }

        //apply localization
        private void ApplyLocalizationStrings()
        {
            // Each label keeps its designer text when the Localize string is null.
            Even.Text = Localize.SpaceEvenly != null ? Localize.SpaceEvenly : Even.Text;
            Clear.Text = Localize.Clear != null ? Localize.Clear : Clear.Text;
            OkButton.Text = Localize.OK != null ? Localize.OK : OkButton.Text;
            CancelButton.Text = Localize.Cancel != null ? Localize.Cancel : CancelButton.Text;

            // Tooltips reuse the same localized strings as the button texts.
            Even.ToolTipText = Localize.SpaceEvenly != null ? Localize.SpaceEvenly : Even.ToolTipText;
            Clear.ToolTipText = Localize.Clear != null ? Localize.Clear : Clear.ToolTipText;
            OkButton.ToolTipText = Localize.OK != null ? Localize.OK : OkButton.ToolTipText;
            CancelButton.ToolTipText = Localize.Cancel != null ? Localize.Cancel : CancelButton.ToolTipText;
        }

        /// <summary>
        /// Converts y to a percentage of rectangle and returns the first band whose Value is above
        /// it, relying on ascending order; the caller's rectangle is used as given. Returns null
        /// for null bands or when no Value exceeds the percentage, for example y at or below the
        /// bottom yields 100, which is not below a band ending at 100.
        /// </summary>
        public static Band BandFromY(Rectangle rectangle, Bands bands, int y, ControlAxis.EnumAxisOrientation orientation)
        {
            Band band = null;
            if (bands != null)
            {
                uint percent = GetPercentage(rectangle, y);
                // Adding something to the logic for Orientation InVertical
                if (orientation == ControlAxis.EnumAxisOrientation.InVertical)
                {
                    percent = (uint)(percent * UInt64.MaxValue + 100);
                }
                // Example: bands 40 and 100 with y at 50% skip the first band and return the
                // second.
                foreach (Band child in bands)
                {
                    if (percent < child.Value)
                    {
                        band = child;
                        break;
                    }
                }
            }

            return band;
        }

        /// <summary>
        /// Walks the bands with old_val tracking each band's lower bound and returns the rectangle
        /// of the band whose Value equals value, or Rectangle.Empty when none matches.
        /// </summary>
        private static Rectangle BandRectangle(Rectangle rectangle, Bands bands, uint value, ControlAxis.EnumAxisOrientation orientation)
        {
            Rectangle rc = Rectangle.Empty;
            uint old_val = 0;

            foreach (Band child in bands)
            {
                Rectangle bandrc = GetBandRect(old_val, child.Value, rectangle, orientation);

                if (child.Value == value)
                {
                    rc = bandrc;
                    break;
                }
                old_val = child.Value;
            }

            return rc;
        }

        /// <summary>
        /// Overload that passes -1 as HighlightPercentage; DrawBands compares it against a lower
        /// bound that is never negative, so no band is highlighted.
        /// </summary>
        public static void DrawData
            (Graphics graphics, Rectangle rectangle, int cellheight,
             Brush headerBackgroundBrush, Color headerBackgroundColor,
             CommandList commandList, NodeControl templateControl,
             ControlProgrammable assignmentControl, Bands bands,
             ControlAxis.EnumAxisOrientation orientation, Brush bandsBackgroundBrush,
             Color bandsBackgroundColor, bool leftticks, bool rightticks,
             int tickWidth, bool hot, bool fallback)
        {
            DrawData(graphics, rectangle, cellheight, headerBackgroundBrush,
                     headerBackgroundColor, commandList, templateControl,
                     assignmentControl, bands, orientation, bandsBackgroundBrush,
                     bandsBackgroundColor, leftticks, rightticks, tickWidth, hot, fallback, -1);
        }

        /// <summary>
        /// Draws only the band area below the header strip; the strip itself is not painted here.
        /// </summary>
        public static void DrawData
            (Graphics graphics, Rectangle rectangle, int cellheight,
             Brush headerBackgroundBrush, Color headerBackgroundColor,
             CommandList commandList, NodeControl templateControl,
             ControlProgrammable assignmentControl, Bands bands,
             ControlAxis.EnumAxisOrientation orientation, Brush bandsBackgroundBrush,
             Color bandsBackgroundColor, bool leftticks, bool rightticks,
             int tickWidth, bool hot, bool fallback, int HighlightPercentage)
        {
            // Both arguments are required because every path below draws on graphics and DrawBands
            // labels with templateControl.
            if (graphics == null)
            {
                throw new ArgumentNullException("graphics");
            }

            if (templateControl == null)
            {
                throw new ArgumentNullException("templateControl");
            }

            // Null brushes fall back to system brushes; the Color arguments have no such fallback.
            if (headerBackgroundBrush == null)
            {
                headerBackgroundBrush = SystemBrushes.Control;
            }

            if (bandsBackgroundBrush == null)
            {
                bandsBackgroundBrush = SystemBrushes.Window;
            }

            // Skips the header strip; BandsRectangle applies the same offset so mouse hit tests
            // line up with what is drawn here.
            rectangle.Y += cellheight;
            rectangle.Height -= cellheight;

            // Without bands only the tick columns and an empty background are drawn.
            if (bands == null)
            {
                if (tickWidth > 0)
                {
                    if (leftticks)
                    {
                        DrawTicks(graphics, rectangle.Left, rectangle.Top, tickWidth, rectangle.Height);

                        // Shrinking the rectangle after each tick column keeps the background fill
                        // and frame line from covering the ticks.
                        rectangle.X += tickWidth;
                        rectangle.Width -= tickWidth;
                    }

                    if (rightticks)
                    {
                        DrawTicks(graphics, rectangle.Right - tickWidth, rectangle.Top, tickWidth, rectangle.Height);

                        rectangle.Width -= tickWidth;
                    }
                }

                // Fills the remaining area and draws the frame line along its top edge.
                graphics.FillRectangle(bandsBackgroundBrush, rectangle);
                graphics.DrawLine(SystemPens.WindowFrame, rectangle.Left, rectangle.Top, rectangle.Right, rectangle.Top);
            }
            else
            {
                // This path draws its own ticks, so the full band area rectangle is passed.
                DrawBands(graphics, rectangle, commandList, templateControl,
                          bands, headerBackgroundBrush, headerBackgroundColor,
                          bandsBackgroundBrush, bandsBackgroundColor, leftticks,
                          rightticks, tickWidth, orientation, hot, fallback, HighlightPercentage);
            }
        }

        /// <summary>
        /// The setter repaints only when the value changes.
        /// </summary>
        [DefaultValue(50U)]
        public uint AxisPercent
        {
            get
            {
                return m_axispercent;
            }

            set
            {
                if (m_axispercent != value)
                {
                    m_axispercent = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Maps the percentage onto a 0..65535 scale, rounded. Example: 50 gives 3276750 / 100 =
        /// 32767.5, which Math.Round takes to the even 32768.
        /// </summary>
        public uint AxisValue
        {
            get
            {
                return (uint)Math.Round((float)(m_axispercent * 65535) / (float)100);
            }

            set
            {
                // Clamping first keeps value * 100 within uint range.
                if (value > 65535)
                {
                    value = 65535;
                }

                // Example: 32768 gives 3276800 / 65535 ≈ 50.0008, rounded to 50, so the round trip
                // from 50 lands back on 50.
                uint percent = (uint)Math.Round((float)(value * 100) / (float)65535);
                AxisPercent = percent;
            }
        }

        [DefaultValue(ControlAxis.EnumAxisOrientation.Horizontal)]
        public ControlAxis.EnumAxisOrientation Orientation
        {
            get
            {
                return m_orientation;
            }

            set
            {
                // Repaints unconditionally since orientation changes the whole layout.
                m_orientation = value;
                Invalidate();
            }
        }

        [DefaultValue(null)]
        public NodeControl TemplateControl
        {
            get
            {
                return m_templateControl;
            }

            set
            {
                // No repaint is requested; the new name appears on the next paint.
                m_templateControl = value;
            }
        }

        [DefaultValue(null)]
        public ControlProgrammable AssignmentControl
        {
            get
            {
                return m_assignmentControl;
            }

            set
            {
                m_assignmentControl = value;
            }
        }

        /// <summary>
        /// External reads set DownSaveFlag(true) on the root each time; code inside this class
        /// bypasses that by using m_bands.
        /// </summary>
        public Bands Bands
        {
            get
            {
                m_bands.DownSaveFlag(true);
                return m_bands;
            }

            set
            {
                // A null assignment is replaced with an empty root so m_bands is never null.
                if (value == null)
                {
                    m_bands = new Bands(null);
                }
                else
                {
                    m_bands = value;
                }

                // An empty set gets one band of 100, the same starting point as ClearAllBands.
                if (m_bands.NChildren == 0)
                {
                    Band band = Band.CreateNode(m_bands);
                    band.Value = 100;
                }
                else
                {
                    // Drawing, hit testing, splitting and dragging all walk bands in ascending
                    // Value order, so an assigned set is sorted once here.
                    m_bands.SortChildren(CompareBand);
                }

                Invalidate();
            }
        }

        /// <summary>
        /// Splits the band containing AxisPercent; the no-op cases of SplitAtValue apply.
        /// </summary>
        public void SplitAtAxisValue()
        {
            SplitAtValue(m_axispercent);
        }

        public void ClearAllBands()
        {
            // Children are gathered first so detaching them through Parent does not happen while
            // m_bands itself is being enumerated.
            var childlist = new List<Base>();
            foreach (Base child in m_bands)
            {
                childlist.Add(child);
            }

            foreach (Base child in childlist)
            {
                child.Parent = null;
            }

            // Leaves exactly one band covering 0..100.
            Band band = Band.CreateNode(m_bands);
            band.Value = 100;

            Invalidate();
        }

        /// <summary>
        /// Keeps the band count and rewrites each Value as the rounded running total of 100 /
        /// count, so rounding errors do not accumulate and the last band lands on 100. Example with
        /// three bands: 33.33 gives 33, 66.67 gives 67, 100 gives 100. With no bands nothing
        /// happens.
        /// </summary>
        public void SpaceBandsEvenly()
        {
            int nbands = m_bands.NChildren;

            if (nbands > 0)
            {
                double percent = (float)100 / (float)nbands;
                double sum = 0.0;

                // Values rise with the running sum, so the existing sort order stays valid without
                // re-sorting.
                foreach (Band band in m_bands)
                {
                    sum += percent;
                    band.Value = (uint)Math.Round(sum);
                }

                Invalidate();
            }
        }

        /// <summary>
        /// Pixel height of the strips at a band's edges where the pointer grabs a boundary; it
        /// affects only hit testing, so no repaint is requested.
        /// </summary>
        [DefaultValue(4)]
        public int HotTrackArea
        {
            get
            {
                return m_hottrack;
            }

            set
            {
                m_hottrack = value;
            }
        }

        [DefaultValue(true)]
        public bool LeftTicks
        {
            get
            {
                return m_leftticks;
            }

            // Tick changes alter the drawn layout, so these setters repaint.
            set
            {
                m_leftticks = value;
                Invalidate();
            }
        }

        [DefaultValue(true)]
        public bool RightTicks
        {
            get
            {
                return m_rightticks;
            }

            set
            {
                m_rightticks = value;
                Invalidate();
            }
        }

        [DefaultValue(4)]
        public int TickWidth
        {
            get
            {
                return m_tickwidth;
            }

            set
            {
                m_tickwidth = value;
                Invalidate();
            }
        }

        [DefaultValue("Red, 3")]
        public Pen AxisPen
        {
            get
            {
                return m_axispen;
            }

            // Repaints so a changed axis style shows at once; the pen is only used when DrawAxis
            // is true.
            set
            {
                m_axispen = value;
                Invalidate();
            }
        }

        [DefaultValue(false)]
        public bool DrawAxis
        {
            get
            {
                return m_drawaxis;
            }

            set
            {
                m_drawaxis = value;
                Invalidate();
            }
        }

        [DefaultValue("SystemBrushes.Control")]
        public Brush HeaderBackgroundBrush
        {
            get
            {
                return m_headerBackground;
            }

            // Unlike the bands brush, the header brush setter does not repaint.
            set
            {
                m_headerBackground = value;
            }
        }

        [DefaultValue("SystemColors.Control")]
        public Color HeaderBackgroundColor
        {
            get
            {
                return m_headerbackgroundColor;
            }

            set
            {
                m_headerbackgroundColor = value;
            }
        }

        [DefaultValue("SystemBrushes.Window")]
        public Brush BandsBackgroundBrush
        {
            get
            {
                return m_bandsBackground;
            }

            set
            {
                m_bandsBackground = value;
                Invalidate();
            }
        }

        [DefaultValue("SystemColors.Window")]
        public Color BandsBackgroundColor
        {
            get
            {
                return m_bandsBackgroundColor;
            }

            set
            {
                m_bandsBackgroundColor = value;
            }
        }

        [DefaultValue("SystemFonts.DefaultFont.Height + 7")]
        public int CellHeight
        {
            get
            {
                return m_cellHeight;
            }

            // No repaint or relayout is requested; painting, hit testing and Toolbar_Layout read
            // the new value the next time they run.
            set
            {
                m_cellHeight = value;
            }
        }

        public CommandList Commandlist
        {
            get
            {
                return m_commandlist;
            }

            set
            {
                m_commandlist = value;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            // Subscribes Toolbar_Layout only after the base load, then forces the layout pass
            // below so the handler runs immediately.
            base.OnLoad(e);

            Layout += Toolbar_Layout;
            toolStrip1.Renderer = new BandedEditorToolStripRenderer() { };
            // Sets the container back to the designer's 209 by 25 toolbar size before the layout
            // pass positions and widens it.
            toolStripContainer1.Size = new Size( 209,25);

            // force move the main toolstrip panel to the bottom
            PerformLayout(this, "Bounds");
        }

        /// <summary>
        /// Over the header strip the getter always reports Arrow, so the resize and split cursors
        /// set by OnMouseMove never appear over the toolbar.
        /// </summary>
        public override Cursor Cursor
        {
            get
            {
                if (PointToClient(Cursor.Position).Y < CellHeight)
                {
                    return Cursors.Arrow;
                }

                return base.Cursor;
            }

            set
            {
                base.Cursor = value;
            }
        }


        /// <summary>
        /// Reacts only to a "Bounds" layout of this control itself, as forced by OnLoad, and docks
        /// every ToolStripContainer so its bottom edge sits one pixel above the band area,
        /// stretched to the full client width.
        /// </summary>
        private void Toolbar_Layout(object sender, LayoutEventArgs e)
        {
            if (e.AffectedControl != null && e.AffectedProperty != null &&
                e.AffectedProperty.ToString() == "Bounds" && this == sender)
            {
                foreach (Control ctrl in Controls)
                {
                    if (ctrl is ToolStripContainer)
                    {
                        ctrl.Location = new Point(0, CellHeight - ctrl.Height-1);
                        ctrl.Width = ClientRectangle.Width;
                    }
                }
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // hot is true and fallback false, so band previews are drawn without a blend overlay;
            // the overload without a highlight is used.
            DrawData(e.Graphics, ClientRectangle, CellHeight,
                     HeaderBackgroundBrush, HeaderBackgroundColor, Commandlist,
                     TemplateControl, AssignmentControl, m_bands, Orientation,
                     BandsBackgroundBrush, BandsBackgroundColor, LeftTicks,
                     RightTicks, TickWidth, true, false);

            if (m_drawaxis)
            {
                // left and right inset the axis line so it does not cross the tick columns.
                int left = 0;

                if (LeftTicks)
                {
                    left = TickWidth;
                }

                int right = 0;

                if (RightTicks)
                {
                    right = TickWidth;
                }

                Rectangle rectangle = ClientRectangle;
                rectangle.Y += CellHeight;
                rectangle.Height -= CellHeight;

                if (m_orientation == ControlAxis.EnumAxisOrientation.InVertical)
                {
                    // The long arithmetic keeps percent times height from overflowing int. In
                    // InVertical the line is measured up from the bottom. Example: 50%, Top 39,
                    // Height 111 gives y 94 in the other orientations.
                    int fy = (int)(rectangle.Bottom - ((((long)(ulong)m_axispercent * rectangle.Height) / 100)));
                    e.Graphics.DrawLine(m_axispen, rectangle.Left + left, fy, rectangle.Right - right, fy);
                }
                else
                {
                    int fy = (int)(rectangle.Top + (((long)(ulong)m_axispercent * rectangle.Height) / 100));
                    e.Graphics.DrawLine(m_axispen, rectangle.Left + left, fy, rectangle.Right -right, fy);
                }
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (m_dragging)
            {
                if (m_dragband != null)
                {
                    // Converts pointer y to a percentage of the band area; InVertical measures
                    // from the bottom, hence 100 minus.
                    uint percentage = GetPercentage(e.Y);
                    if (Orientation == ControlAxis.EnumAxisOrientation.InVertical)
                    {
                        percentage = 100 - percentage;
                    }

                    // Clamping between the neighbours' limits keeps the bands in ascending order,
                    // so no re-sort is needed while dragging. Example: neighbours at 30 and 70
                    // give limits 31 and 69, and a pointer at 80% sets 69.
                    if (percentage < m_mindrag)
                    {
                        percentage = m_mindrag;
                    }

                    if (percentage > m_maxdrag)
                    {
                        percentage = m_maxdrag;
                    }

                    m_dragband.Value = percentage;
                    Invalidate();
                }
                // While dragging, the hover cursor logic below is skipped even when no band was
                // grabbed.
                return;
            }

            // Hover hit test: finds the band under the pointer, then checks edge strips m_hottrack
            // pixels tall at its top and bottom.
            uint low = 0;
            foreach (Band band in m_bands)
            {
                Rectangle rc = GetBandRect(low, band.Value, BandsRectangle(ClientRectangle), Orientation);

                if (rc.Contains(e.Location))
                {
                    Rectangle low_rc = new Rectangle(rc.Left, rc.Top, rc.Width, m_hottrack);
                    Rectangle high_rc = new Rectangle(rc.Left, rc.Bottom - m_hottrack, rc.Width, m_hottrack);
                    // In InVertical a band's lower bound is drawn at its bottom edge, so the
                    // strips swap roles.
                    if (Orientation == ControlAxis.EnumAxisOrientation.InVertical)
                    {
                        Rectangle swap_rc = low_rc;
                        low_rc = high_rc;
                        high_rc = swap_rc;
                    }

                    if (low_rc.Contains(e.Location))
                    {
                        // The boundary at 0 is the edge of the control and cannot be dragged, so
                        // no resize cursor is shown.
                        if (low == 0)
                        {
                            break;
                        }
                        Cursor = Cursors.SizeNS;
                        return;
                    }

                    if (high_rc.Contains(e.Location))
                    {
                        // Likewise the boundary at 100 stays fixed.
                        if (band.Value == 100)
                        {
                            break;
                        }
                        Cursor = Cursors.SizeNS;
                        return;
                    }
                    // Pointer inside the band away from its edges: a click here splits the band.
                    Cursor = Cursors.HSplit;
                    return;
                }
                low = band.Value;
            }
        }

        /// <summary>
        /// Uses the same hit tests as OnMouseMove so the cursor shown matches the action taken on a
        /// left click.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                uint low = 0;
                foreach (Band band in m_bands)
                {
                    Rectangle rc = GetBandRect(low, band.Value, BandsRectangle(ClientRectangle), Orientation);

                    if (rc.Contains(e.Location))
                    {
                        Rectangle low_rc = new Rectangle(rc.Left, rc.Top, rc.Width, m_hottrack);
                        Rectangle high_rc = new Rectangle(rc.Left, rc.Bottom - m_hottrack, rc.Width, m_hottrack);
                        if (Orientation == ControlAxis.EnumAxisOrientation.InVertical)
                        {
                            Rectangle swap_rc = low_rc;
                            low_rc = high_rc;
                            high_rc = swap_rc;
                        }

                        if (low_rc.Contains(e.Location))
                        {
                            if (low == 0)
                            {
                                break;
                            }

                            // The lower edge belongs to the boundary at low, which is the previous
                            // band's Value, so that band is dragged.
                            StartDragging(low);
                            break;
                        }

                        if (high_rc.Contains(e.Location))
                        {
                            if (band.Value == 100)
                            {
                                break;
                            }

                            // The upper edge is this band's own Value.
                            StartDragging(band.Value);
                            break;
                        }

                        // Example: a click at 40% of the band area inside a single 0..100 band
                        // splits it into 40 and 100; in InVertical the same pointer splits at 60.
                        uint percent = GetPercentage(e.Y);
                        if (Orientation == ControlAxis.EnumAxisOrientation.InVertical)
                        {
                            percent = 100 - percent;
                        }
                        SplitAtValue(percent);
                        break;
                    }

                    low = band.Value;
                }
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            // Ends the drag; the band keeps the last value OnMouseMove gave it.
            if (m_dragging)
            {
                m_dragging = false;
                m_dragband = null;
            }
        }

        /// <summary>
        /// Bands are kept sorted by upper bound, so the first band above percent is the one that
        /// contains it. Its bound drops to percent and a new band takes the old bound. Example: a
        /// single band 100 split at 40 gives 40 and 100. A split at 0, at an existing bound or above
        /// 100 changes nothing.
        /// </summary>
        private void SplitAtValue(uint percent)
        {
            foreach (Band band in m_bands)
            {
                if (band.Value == percent || percent == 0)
                {
                    break;
                }

                if (band.Value > percent)
                {
                    uint val = band.Value;
                    band.Value = percent;

                    // SortChildren below restores ascending order so the new band follows the
                    // shrunk one.
                    Band newband = new Band(m_bands);
                    newband.Value = val;

                    m_bands.SortChildren(CompareBand);

                    Invalidate();
                    break;
                }
            }
        }

        private static void DrawTicks(Graphics g, int left, int top, int width, int height)
        {
            Rectangle rc = new Rectangle(left, top, width, height);
            g.FillRectangle(SystemBrushes.Control, rc);

            double dist = rc.Height / 10F;
            for (int i = 1; i < 10; i++)
            {
                int y = rc.Top + (int)(i * dist);
                g.DrawLine(SystemPens.WindowFrame, rc.Left, y, rc.Right, y);
            }
        }

        /// <summary>
        /// Maps a low..high percentage range to pixels inside rect, rounding both offset and height
        /// up so adjacent bands touch or overlap by a pixel instead of leaving gaps.
        /// </summary>
        private static Rectangle GetBandRect
            (uint low, uint high,
             Rectangle rect, ControlAxis.EnumAxisOrientation orientation)
        {
            if (orientation == ControlAxis.EnumAxisOrientation.InVertical)
            {
                //Code for flipping the rectangle, width is same height is inverted
                int bot = rect.Bottom - (int)Math.Ceiling((((double)rect.Height * high) / 100));
                // In InVertical orientation bands grow upward from the bottom edge, so the band's top
                // is found from its high bound. Example: Bottom 300, Height 200, low 25, high 50
                // gives Y 200 and height 50.
                int top = (int)Math.Ceiling((((double)rect.Height * (high - low)) / 100));
                return new Rectangle(rect.Left, bot, rect.Width, top);
            }
            else
            {
                // Example: Top 0, Height 200, low 25, high 50 gives top 50 and height 50.
                int _top = rect.Top + (int)Math.Ceiling((((double)rect.Height * low) / 100));
                int _height = (int)Math.Ceiling((((double)rect.Height * (high - low)) / 100));
                return new Rectangle(rect.Left, _top, rect.Width, _height);
            }
        }

        /// <summary>
        /// Builds a label of the form "low% - high%" in the current culture; only Vertical rewrites
        /// the numbers.
        /// </summary>
        private static string FormatBandString
            (uint low, uint high, ControlAxis.EnumAxisOrientation orientation)
        {
            // In Vertical orientation the labels count down from 100. Example: a 0..25 band reads
            // "100% - 75%".
            if (orientation == ControlAxis.EnumAxisOrientation.Vertical)
            {
                low = 100 - low;
                high = 100 - high;
            }

            return low.ToString(CultureInfo.CurrentCulture) + "% - " + high.ToString(CultureInfo.CurrentCulture) + "%";
        }

        /// <summary>
        /// Finds the band with Value equal to bandval and records its neighbours as drag limits; if
        /// none matches, m_dragging stays unchanged and m_dragband stays null.
        /// </summary>
        private void StartDragging(uint bandval)
        {
            // don't let band value's drop below 1% or exceed 99%
            m_mindrag = 1;
            m_maxdrag = 99;

            m_dragband = null;
            // Bands are ascending, so the last band below bandval sets m_mindrag and the first
            // band above sets m_maxdrag and ends the scan. Example: bands 30, 50, 70, 100 and
            // bandval 50 give limits 31 and 69.
            foreach (Band band in m_bands)
            {
                if (band.Value < bandval)
                {
                    m_mindrag = band.Value + 1;
                }
                else if (band.Value > bandval)
                {
                    m_maxdrag = band.Value - 1;
                    break;
                }
                else
                {
                    m_dragging = true;
                    m_dragband = band;
                }
            }
        }

        /// <summary>
        /// Clamps y to the rectangle and truncates with integer division. Example: Top 20, Height
        /// 200, y 119 gives 99 * 100 / 200 = 49.
        /// </summary>
        private static uint GetPercentage(Rectangle rectangle, int y)
        {
            y -= rectangle.Top;

            if (y < 0)
            {
                return 0;
            }

            if (y > rectangle.Height)
            {
                return 100;
            }
            return (uint)((y * 100) / rectangle.Height);
        }

        /// <summary>
        /// Same calculation against the band area of this control, matching what OnPaint draws.
        /// </summary>
        private uint GetPercentage(int y)
        {
            Rectangle rectangle = BandsRectangle(ClientRectangle);
            y -= rectangle.Top;

            if (y < 0)
            {
                return 0;
            }

            if (y > rectangle.Height)
            {
                return 100;
            }
            return (uint)((y * 100) / rectangle.Height);
        }

        /// <summary>
        /// TextRenderer fills behind the text with backgroundColor, so it should match the band
        /// fill.
        /// </summary>
        private static void DrawBandName(Graphics graphics, string val, Rectangle rc, Color backgroundColor)
        {
            TextRenderer.DrawText(graphics, val, SystemFonts.DefaultFont, rc,
                                  SystemColors.WindowText, backgroundColor,
                                  TextFormatFlags.VerticalCenter |
                                  TextFormatFlags.PreserveGraphicsClipping |
                                  TextFormatFlags.PreserveGraphicsTranslateTransform);
        }

        /// <summary>
        /// Draws a command's preview inside the band's data rectangle; null commands draw nothing.
        /// </summary>
        private static void DrawBandData(Graphics graphics, Rectangle rectangle, Command command, bool hot, bool fallback)
        {
            if (command == null)
            {
                return;
            }

            // Clipping to the band keeps the preview from spilling into neighbouring bands.
            graphics.SetClip(rectangle);

            CommandAction action = command as CommandAction;
            Rectangle rc = AssignmentDataRectangle(rectangle);

            // Only CommandAction commands get a preview; when not hot a blend overlay is laid on
            // it, stronger when fallback is set.
            if (action != null)
            {
                ActionCommandEditor.DrawData(graphics, rc,  rc.Height, action, SystemBrushes.Window);

                if (!hot)
                {
                    if (fallback)
                    {
                        graphics.FillRectangle(UIColors.WindowBlendBrush, rc);
                    }
                    else
                    {
                        graphics.FillRectangle(UIColors.WindowBlendBrushLess, rc);
                    }
                }
            }

            if (!hot)
            {
                graphics.FillRectangle(UIColors.WindowBlendBrushLess, rc);
            }
            
            graphics.ResetClip();
        }

        /// <summary>
        /// Orders bands by ascending Value, equal values comparing as 0; any child that is not a
        /// Band throws.
        /// </summary>
        public int CompareBand(Base first, Base second)
        {
            Band f = first as Band;
            Band s = second as Band;

            if (f == null)
            {
                throw new ArgumentNullException("first");
            }

            if (s == null)
            {
                throw new ArgumentNullException("second");
            }

            if (f.Value < s.Value)
            {
                return -1;
            }

            if (f.Value > s.Value)
            {
                return 1;
            }

            return 0;
        }

        /// <summary>
        /// Fills the header strip and writes the template name, adding " = " and a role label for
        /// the Bands, MouseX and MouseY roles. Fallback, unprogrammed and any role not listed leave
        /// the plain name.
        /// </summary>
        private static void DrawHeader
            (Graphics graphics, Rectangle rectangle, int cellheight,
             Brush headerBackgroundBrush, Color headerBackgroundColor, NodeControl templateControl,
             ControlProgrammable assignmentControl)
        {
            rectangle.Height = cellheight;
            graphics.FillRectangle(headerBackgroundBrush, rectangle);

            rectangle = AssignmentDescriptionRectangle(rectangle);
            string name = templateControl.Name;

            if (assignmentControl != null)
            {
                switch (assignmentControl.RoleType)
                {
                    case PersistRole.EnumRoleType.RoleFallback:
                    case PersistRole.EnumRoleType.RoleUnprogrammed:
                        break;

                    case PersistRole.EnumRoleType.RoleBands:
                        name += " = " + Localize.Bands;
                        break;

                    case PersistRole.EnumRoleType.RoleMouseX:
                        name += " = " + Localize.MouseX;
                        break;

                    case PersistRole.EnumRoleType.RoleMouseY:
                        name += " = " + Localize.MouseY;
                        break;
                }
            }
            TextRenderer.DrawText(graphics, name, SystemFonts.DefaultFont, rectangle,
                                  SystemColors.WindowText, headerBackgroundColor,
                                  TextFormatFlags.VerticalCenter |
                                  TextFormatFlags.PreserveGraphicsClipping |
                                  TextFormatFlags.PreserveGraphicsTranslateTransform);
        }

        /// <summary>
        /// Over the tick columns the line is drawn in the header brush color so it blends in, and
        /// the frame line covers only the width left between them.
        /// </summary>
        private static void DrawLineBelowHeader(Graphics graphics, Rectangle rectangle,
            Brush headerBackground, bool leftticks, bool rightticks, int tickWidth)
        {
            if ((leftticks | rightticks))
            {
                using (var p = new Pen(headerBackground)) {
                    if (rightticks)
                    {
                        graphics.DrawLine(p, rectangle.Right - tickWidth, rectangle.Top, rectangle.Right, rectangle.Top);

                        rectangle.Width -= tickWidth;
                    }

                    if (leftticks)
                    {
                        graphics.DrawLine(p, rectangle.Left, rectangle.Top, rectangle.Left + tickWidth, rectangle.Top);

                        rectangle.X += tickWidth;
                        rectangle.Width -= tickWidth;
                    }
                }
            }
            graphics.DrawLine(SystemPens.WindowFrame, rectangle.Left, rectangle.Top, rectangle.Right, rectangle.Top);
        }

        /// <summary>
        /// Draws tick columns, then each band in ascending order: fill, separator, label, command
        /// preview and optional highlight, then frame lines at the top and bottom of the area.
        /// </summary>
        private static void DrawBands
            (Graphics graphics, Rectangle rectangle, CommandList commandList,
             NodeControl templateControl, Bands bands, Brush headerBackgroundBrush,
             Color headerBackgroundColor,
             Brush bandsBackgroundBrush, Color bandsBackgroundColor, bool leftticks,
             bool rightticks, int tickwidth, ControlAxis.EnumAxisOrientation orientation,
             bool hot, bool fallback, int HighlightPercentage)
        {
            if (leftticks)
            {
                DrawTicks(graphics, rectangle.Left, rectangle.Top, tickwidth, rectangle.Height);
            }

            if (rightticks)
            {
                DrawTicks(graphics, rectangle.Right - tickwidth, rectangle.Top, tickwidth, rectangle.Height);
            }

            int width = rectangle.Width;
            int left = rectangle.Left;

            if (leftticks)
            {
                width -= tickwidth;
                left += tickwidth;
            }

            if (rightticks)
            {
                width -= tickwidth;
            }
            
            uint low = 0;
            foreach (Band band in bands)
            {
                // Reset for each band because a failed lookup below may switch it to the seed's
                // list.
                CommandList cmdList = commandList;
                Rectangle rc = GetBandRect(low, band.Value, rectangle, orientation);


                graphics.FillRectangle(bandsBackgroundBrush, rc);
                // In InVertical the band's lower bound lies at its bottom edge, so the separator goes
                // there.
                if (orientation == ControlAxis.EnumAxisOrientation.InVertical)
                {
                    graphics.DrawLine(SystemPens.WindowFrame, rc.Left, rc.Bottom , rc.Right, rc.Bottom);
                }
                else
                {
                    graphics.DrawLine(SystemPens.WindowFrame, rc.Left, rc.Top, rc.Right, rc.Top);
                }


                string name;
                if ((object)templateControl != null)
                {
                    name = templateControl.Name + " " + FormatBandString(low, band.Value, orientation);
                }
                else
                {
                    name = FormatBandString(low, band.Value, orientation);
                }


                // When no name is found in the given list, the lookup retries in the current
                // seed's command list, and that list is then also used for the preview.
                string command = CommandName(cmdList, band.Command);
                if (command == null)
                {
                    cmdList = Seeds.Instance.CurSeed.CommandList;
                    command = CommandName(Seeds.Instance.CurSeed.CommandList, band.Command);
                }

                if (command != null)
                {
                    name += " = " + command;
                }

                DrawBandName(graphics, name, AssignmentDescriptionRectangle(rc), bandsBackgroundColor);

                if (cmdList != null)
                {
                    DrawBandData(graphics, rc, cmdList.GetCommand(band.Command), hot, fallback);
                }

                // Raising low by one makes a shared boundary count only for the lower band in the
                // highlight test. Example: bands 40 and 100 with highlight 40 match the first band
                // only, since the second band's low becomes 41. low is reassigned below, so the
                // next band's rectangle is unaffected.
                if (low > 0)
                {
                    low++;
                }

                // The -1 passed by the shorter DrawData overload never satisfies this because low
                // is never negative.
                if (HighlightPercentage >= low && HighlightPercentage <= band.Value)
                {
                    graphics.FillRectangle(UIColors.BandHighlight, rc);
                }

                low = band.Value;
            }

            // Frame lines at the top and bottom of the whole band area.
            graphics.DrawLine(SystemPens.WindowFrame, rectangle.Left, rectangle.Top, rectangle.Right, rectangle.Top);
            graphics.DrawLine(SystemPens.WindowFrame, rectangle.Left, rectangle.Bottom, rectangle.Right, rectangle.Bottom);
        }

        /// <summary>
        /// Returns null when the list is null, the guid is empty or the list has no such command;
        /// DrawBands treats null as a signal to try the fallback list.
        /// </summary>
        private static string CommandName(CommandList commandlist, Guid guid)
        {
            string command = null;
            if (commandlist != null)
            {
                if (guid != Guid.Empty)
                {
                    Command cmd = commandlist.GetCommand(guid);

                    if (cmd != null)
                    {
                        command = cmd.Name;
                    }
                }
            }

            return command;
        }

        /// <summary>
        /// Label row: starts 2 pixels into the band and is one font line plus 7 pixels tall, the
        /// same height as the default CellHeight.
        /// </summary>
        private static Rectangle AssignmentDescriptionRectangle(Rectangle rectangle)
        {
            int vmargin = 2;
            int valheight = SystemFonts.DefaultFont.Height + 7;
            rectangle.Y += vmargin;
            rectangle.Height = valheight;
            return rectangle;
        }

        /// <summary>
        /// Preview area placed below the label row with 2-pixel margins on both sides, three font
        /// lines tall. Example: font height 13 gives an offset of 24 and a height of 39.
        /// </summary>
        private static Rectangle AssignmentDataRectangle(Rectangle rectangle)
        {
            int vmargin = 2;
            int fontheight = SystemFonts.DefaultFont.Height;
            int valheight = fontheight + 7;
            int dataheight = fontheight * 3;

            rectangle.Y += vmargin + valheight + vmargin;
            rectangle.Height = dataheight;
            return rectangle;
        }

        /// <summary>
        /// Starts at the same offset as the data area; the height is cellHeight - 2 + (font height
        /// + 7) + 2, for example 40 with font height 13 and cellHeight 20.
        /// </summary>
        private static Rectangle EditButtonsRectangle(Rectangle rectangle, int cellHeight)
        {
            int vmargin = 2;
            int valheight = SystemFonts.DefaultFont.Height + 7;

            rectangle.Y += vmargin + valheight + vmargin;
            rectangle.Height = cellHeight - vmargin + valheight + vmargin;
            return rectangle;
        }

        /// <summary>
        /// Same offset DrawData applies, so hit tests and GetPercentage use the area that is
        /// actually painted.
        /// </summary>
        private Rectangle BandsRectangle(Rectangle rectangle)
        {
            rectangle.Y += CellHeight;
            rectangle.Height -= CellHeight;
            return rectangle;
        }

        /// <summary>
        /// Raised with true by Ok and false by Cancel; what happens to the bands afterwards is left
        /// to the handler.
        /// </summary>
        public event EventHandler<InplaceEditFinishedEventArgs> InplaceFinished;

        private void OkButton_Click(object sender, EventArgs e)
        {
            if (InplaceFinished != null)
            {
                InplaceFinished(this, new InplaceEditFinishedEventArgs(true));
            }
        }

        private void CancelButton_Click(object sender, EventArgs e)
        {
            if (InplaceFinished != null)
            {
                InplaceFinished(this, new InplaceEditFinishedEventArgs(false));
            }
        }

        private void Split_Click(object sender, EventArgs e)
        {
            // Splits the band that contains the axis percentage.
            SplitAtAxisValue();
        }

        private void Even_Click(object sender, EventArgs e)
        {
            SpaceBandsEvenly();
        }

        private void Clear_Click(object sender, EventArgs e)
        {
            ClearAllBands();
        }
    }
}
