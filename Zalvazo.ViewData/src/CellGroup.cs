/*
 * Lays out, paints, hit-tests and routes input for an optional header cell with child cells
 * stacked below it. Each pass starts at the group's top, handles the header, then moves down and
 * narrows the area by 6 pixels, leaving a strip on the right. After that it handles each child in
 * order. Painting and hit testing size rows from each cell's Height, with a 1-pixel grid line
 * between rows. HotTrack and Clicked size rows from NCellUnitsHigh and Grid.CellHeight instead.
 * Subclasses supply the header and children; Highlighted and references are passed down to them.
 */
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;
using BraveRia.Schema.SD;
using Zalvazo.Devices;

namespace Zalvazo.ViewData
{
    public abstract class CellGroup : CellBase
    {
        #region Protected Abstract Properties

        protected abstract ICell HeaderCell { get; }

        #endregion

        #region Public Abstract Properties

        public abstract ReadOnlyCollection<ICell> ChildCells { get; }

        #endregion

        #region Public Override Properties

        public override bool HasCellMenu
        {
            get { return false; }
        }

        /// <summary>
        /// Setting the group's highlight also sets every child's highlight; the header picks up the
        /// group's value each time Paint runs.
        /// </summary>
        public override bool Highlighted
        {
            set
            {
                base.Highlighted = value;
                foreach (var cell in ChildCells)
                {
                    cell.Highlighted = value;
                }
            }
        }

        #endregion
        #region Protected Constructor
        protected CellGroup()
        {
        }

        #endregion
        #region Public Override Methods

        /// <summary>
        /// There are two routes after the base paint. If the group is already highlighted, only the
        /// child cells are repainted, with no header, grid lines or strip. Otherwise the group is
        /// first marked highlighted, which also marks the children, and then everything is
        /// repainted.
        /// </summary>
        public override void PaintHighlighted(Graphics graphics, Rectangle rectangle)
        {
            base.PaintHighlighted(graphics, rectangle);
            if (Highlighted)
            {
                Paint(graphics, rectangle, true);
            }
            else
            {
                Highlighted = true;
                Paint(graphics, rectangle, false);
            }
        }

        /// <summary>
        /// Adds up the unit heights of the header, if any, and of each child; for example, a 1-unit
        /// header and children of 1 and 2 units give 4.
        /// </summary>
        public override int NCellUnitsHigh
        {
            get
            {
                int total = 0;
                if (HeaderCell != null)
                {
                    total += HeaderCell.NCellUnitsHigh;
                }
                foreach (var cell in ChildCells)
                {
                    total += cell.NCellUnitsHigh;
                }
                return total;
            }
        }

        public override Rectangle ControlRectangle
        {
            get { return base.ControlRectangle; }
            // Children are placed one under another below the header, each keeping its own Height.
            // For example, with value.Y = 100, a header Height of 20 and children of Height 20 and
            // 40, the children start at Y 120 and 140, at the group's full width.
            set
            {
                base.ControlRectangle = value;
                // Like the other members, a null header adds nothing, so the rows start at the
                // group's top.
                int y = HeaderCell != null ? HeaderCell.Height : 0;
                foreach (CellBase cell in ChildCells)
                {
                    cell.ControlRectangle = new Rectangle(value.X, value.Y + y, value.Width, cell.Height);
                    y += cell.Height;
                }
            }
        }

        #endregion
        #region Private Methods

        /// <summary>
        /// A group with no children fills its whole area and lets the header, if present, paint
        /// across all of it.
        /// </summary>
        private void PaintEmpty(Graphics graphics, Rectangle rectangle)
        {
            FillRectangle(graphics, rectangle);
            if (HeaderCell != null)
            {
                HeaderCell.Paint(graphics, rectangle);
            }
        }

        /// <summary>
        /// Paints the header one pixel shorter than its Height and draws a grid line along that
        /// last pixel. When there are children, the line stops 6 pixels short of the right edge,
        /// where the strip will be drawn. The returned rectangle is where the first child goes:
        /// below the header and 6 pixels narrower. With JustCells it still moves the rectangle but
        /// draws nothing. With no header, the input comes back unchanged.
        /// </summary>
        private Rectangle PaintHeaderCell(Graphics graphics, Rectangle rect, Pen gridPen, bool JustCells)
        {
            if (HeaderCell != null)
            {
                rect.Height = HeaderCell.Height - 1;
                if (!JustCells)
                {
                    HeaderCell.Paint(graphics, rect);
                    if (ChildCells.Count > 0)
                    {
                        graphics.DrawLine(gridPen, rect.Left, rect.Bottom, rect.Right - 6 , rect.Bottom);
                    }
                    else
                    {
                        graphics.DrawLine(gridPen, rect.Left, rect.Bottom, rect.Right , rect.Bottom);
                    }
                }
                rect.Offset(0, rect.Height + 1); // add 1 for the border
                rect.Width -= 6;
            }
            return rect;
        }
        protected override void PaintHot(Graphics graphics, Rectangle rectangle, bool hot, bool hotButton)
        {
            Paint(graphics, rectangle, false);
        }


        /// <summary>
        /// For example, with a group area of (0,0,200,100) and a header Height of 20, the header is
        /// drawn in (0,0,200,19) and its line runs along y = 19 to x = 194. Children start at y =
        /// 20 with a width of 194, and the strip is drawn at (194,19,6,81).
        /// </summary>
        private void Paint(Graphics graphics, Rectangle rectangle, bool JustCells)
        {
            if (HeaderCell != null)
            {
                // The header copies the group's highlight state here, because the Highlighted
                // setter only passes it to the children.
                HeaderCell.Highlighted = Highlighted;
            }

            if (ChildCells.Count < 1)
            {
                PaintEmpty(graphics, rectangle);
            }
            else
            {
                using (var gridPen = new Pen(SystemColors.WindowFrame))
                {
                    var rectHeader = new Rectangle();

                    rectHeader = PaintHeaderCell(graphics, rectangle, gridPen, JustCells);

                    foreach (ICell cell in ChildCells)
                    {
                        // Each child gets its Height minus one, and the spare pixel holds its
                        // bottom grid line. The offset of Height minus one plus one moves exactly
                        // one Height down.
                        rectHeader.Height = cell.Height - 1;
                        cell.Paint(graphics, rectHeader);
                        if (!JustCells)
                        {
                            graphics.DrawLine(gridPen, rectHeader.Left, rectHeader.Bottom, rectHeader.Right, rectHeader.Bottom);
                        }
                        rectHeader.Offset(0, rectHeader.Height + 1);
                    }

                    // Draw the vertical scroll bar.
                    if (!JustCells && HeaderCell != null)
                    {
                        Rectangle rectScroll = rectangle;

                        rectScroll.Y += HeaderCell.Height - 1;
                        rectScroll.Height -= HeaderCell.Height - 1;
                        rectScroll.X = rectScroll.Right - 6;
                        rectScroll.Width = 6;

                        graphics.FillRectangle(CellBackground, rectScroll);

                        if (Highlighted)
                        {
                            HighlightRectangle(graphics, rectScroll);
                        }
                    }
                }
            }
        }
        #endregion
        #region Public Methods
        /// <summary>
        /// Uses the same layout as Paint and returns on the first cell that reports a hit, with the
        /// header checked first. Disabled children are stepped over but still take up their row.
        /// </summary>
        public override bool HitTest(Rectangle rectangle, IHitTestCells hitTestCells)
        {
            Rectangle rect = rectangle;
            if (HeaderCell != null)
            {
                rect.Height = HeaderCell.Height - 1;
                if (HeaderCell.HitTest(rect, hitTestCells))
                {
                    return true;
                }
                rect.Offset(0, rect.Height + 1); // add 1 for the border
                rect.Width -= 6;
            }

            foreach (ICell cell in ChildCells)
            {
                rect.Height = cell.Height - 1;
                if (!cell.Disabled && cell.HitTest(rect, hitTestCells))
                {
                    return true;
                }
                rect.Offset(0, cell.Height);
            }

            return false;
        }


        /// <summary>
        /// Row heights here come from grid units: each unit is Grid.CellHeight plus one pixel, less
        /// one overall. If CellHeight were 20, a 2-unit child would get 20 × 2 + 2 − 1 = 41 pixels,
        /// and the next row would start 42 pixels lower. Disabled children are not tracked but
        /// still take up their row.
        /// </summary>
        public override void HotTrack(Graphics graphics, Rectangle rectangle, int token, bool hot)
        {
            base.HotTrack(graphics, rectangle, token, hot);

            Rectangle rect = rectangle;
            if (HeaderCell != null)
            {
                rect.Height = HeaderCell.NCellUnitsHigh * Grid.CellHeight;
                HeaderCell.HotTrack(graphics, rect, token, hot);
                rect.Offset(0, rect.Height + 1); // add 1 for the border
                rect.Width -= 6;
            }

            foreach (ICell cell in ChildCells)
            {
                rect.Height = cell.NCellUnitsHigh * Grid.CellHeight + cell.NCellUnitsHigh - 1;
                if (!cell.Disabled)
                {
                    cell.HotTrack(graphics, rect, token, hot);
                }
                rect.Offset(0, rect.Height + 1); // add 1 for the border
            }
        }

        /// <summary>
        /// The header is always passed the click, whatever the position. A child only receives the
        /// click when the point falls inside its row, which is worked out with the same unit-based
        /// heights as HotTrack.
        /// </summary>
        public override void Clicked(int positionX, int positionY, Rectangle cellRectangle, Rectangle hitRectangle, Control parent, MouseEventArgs e, int token)
        {
            Rectangle rect = cellRectangle;
            if (HeaderCell != null)
            {
                rect.Height = HeaderCell.NCellUnitsHigh * Grid.CellHeight;
                HeaderCell.Clicked(positionX, positionY, rect, hitRectangle, parent, e, token);
                rect.Offset(0, rect.Height + 1); // add 1 for the border
                rect.Width -= 6;
            }

            foreach (var cell in ChildCells)
            {
                rect.Height = cell.NCellUnitsHigh * Grid.CellHeight + cell.NCellUnitsHigh - 1;
                if (rect.Contains(positionX, positionY))
                {
                    cell.Clicked(positionX, positionY, rect, hitRectangle, parent, e, token);
                }
                rect.Offset(0, rect.Height + 1); // add 1 for the border
            }
        }

        /// <summary>
        /// The header is skipped when it is this group itself, since calling it would re-enter this
        /// same override without end.
        /// </summary>
        public override void SetReferences(Profile profile, ControlList controlList, CommandList commandList, ShiftList shiftList, Shift shift, BaseHid templateHid, ControlProgrammable thisControl, Notifications notify)
        {
            base.SetReferences(profile, controlList, commandList, shiftList, shift, templateHid, thisControl, notify);
            if (HeaderCell != null && HeaderCell != this)
            {
                HeaderCell.SetReferences(profile, controlList, commandList, shiftList, shift, templateHid, thisControl, notify);
            }
            foreach (var cell in ChildCells)
            {
                cell.SetReferences(profile, controlList, commandList, shiftList, shift, templateHid, thisControl, notify);
            }
        }

        /// <summary>
        /// Marks the header and every child; the base implementation is not called.
        /// </summary>
        public override void MarkAsShiftButton()
        {
            if (HeaderCell != null)
            {
                HeaderCell.MarkAsShiftButton();
            }
            foreach (var cell in ChildCells)
            {
                cell.MarkAsShiftButton();
            }
        }

        /// <summary>
        /// Checks the group's own match through the base class, then each child in order. The
        /// header is not consulted.
        /// </summary>
        public override bool ContainsHid(uint hid)
        {
            if (base.ContainsHid(hid))
            {
                return true;
            }
            foreach (var cell in ChildCells)
            {
                if (cell.ContainsHid(hid))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Only the children receive the control reference, not the header or the group itself.
        /// </summary>
        public override void SetCellControlReference(uint hid, HidControl control)
        {
            foreach (var cell in ChildCells)
            {
                cell.SetCellControlReference(hid, control);
            }
        }
        #endregion
        #region Public Override Properties

        public override bool ContainsChildren
        {
            get { return ChildCells.Count > 0; }
        }

        #endregion
        #region Protected Properties

        /// <summary>
        /// If the header is a CellControlCollectionHeader, the group uses that header's brush, so
        /// that the strip and the empty fill match the header. Otherwise it falls back to the
        /// header colour.
        /// </summary>
        protected override Brush CellBackground
        {
            get
            {
                var header = HeaderCell as CellControlCollectionHeader;
                if (header != null)
                {
                    return header.BackgroundBrush;
                }
                else
                {
                    return BrilaDex.UIColors.CellHeader;
                }
            }
        }

        #endregion
        #region Public Methods

        /// <summary>
        /// Does nothing by default; subclasses that hold a child list override it to store
        /// children.
        /// </summary>
        public virtual void AddChild(ICell child)
        {
        }

        #endregion
    }
}
