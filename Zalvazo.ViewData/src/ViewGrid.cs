using System;
using System.Drawing;
using System.Windows.Forms;
using BraveRia;
using BraveRia.Schema.SD;
using NorvaDor;
using Zalvazo.CustomArgs;
using Zalvazo.Devices;
using Zalvazo.Interfaces;
using Zalvazo.ProfileEvents;

namespace Zalvazo.ViewData
{
    /// <summary>
    /// The grid control the views derive from: the column headers above, the cells below in a
    /// scrolled panel, one column per shift state. It paints the cells, hit-tests them under the
    /// mouse, passes clicks on and turns the cells' notifications into profile events.
    /// </summary>
    public class ViewGrid : UserControl, IHitTestCells, IDragColumns
    {
        private readonly Grid m_grid = new Grid();
        private readonly ViewGridHeader m_header = new ViewGridHeader();
        private readonly Panel m_headerHost = new Panel();
        private readonly Panel m_body = new Panel();
        private readonly GridBody m_cells = new GridBody();
        private readonly Notifications m_notifications = new Notifications();
        private ControlList m_controlList;
        private ShiftList m_shiftList;
        private CommandList m_commandList;
        private bool m_useHScroll = true;

        // What the last hit test found.
        private Point m_cursorPosition;
        private ICell m_hitCell;
        private Rectangle m_hitCellRectangle;
        private Rectangle m_hitRectangle;
        private int m_hitToken;
        private Cursor m_hitCursor;
        private ICell m_hotCell;
        private Rectangle m_hotRectangle;
        private int m_hotToken;
        private Column m_dragColumn;
        private Shift m_selectedShift;

        public ViewGrid()
        {
            m_body.Dock = DockStyle.Fill;
            m_body.AutoScroll = true;
            m_body.Controls.Add(m_cells);
            m_headerHost.Dock = DockStyle.Top;
            m_headerHost.Controls.Add(m_header);
            Controls.Add(m_body);
            Controls.Add(m_headerHost);

            m_header.Grid = m_grid;
            m_header.ColumnDragger = this;
            m_header.MouseDown += Header_MouseDown;
            m_header.MouseMove += Header_MouseMove;
            m_cells.Paint += Cells_Paint;
            m_cells.MouseDown += Cells_MouseDown;
            m_cells.MouseMove += Cells_MouseMove;
            // AutoScrollPosition.X is 0 or negative, so scrolling 120 pixels right moves the
            // header to Left -120 and keeps it over its columns.
            m_body.Scroll += (sender, e) => m_header.Left = m_body.AutoScrollPosition.X;

            m_notifications.DataChanged += data => ProfileEvents.ControlDataChange.Broadcast(new ControlDataChangeArgs(data));
            m_notifications.NewShift += shift => ProfileEvents.ShiftStateAdded.Broadcast(new ShiftStateAddedArgs(shift));
            m_notifications.DelShift += shift => ProfileEvents.ShiftStateDeleted.Broadcast(new ShiftStateDeletedArgs(shift));
            // Unregistered in Dispose; the two calls must stay paired.
            CellBase.ICellCallback.Register(CellCallback);
        }

        #region Properties
        protected Profile Profile { get; set; }
        protected Controller Controller { get; set; }

        protected IProfileEvents ProfileEvents
        {
            get { return EventsInstance.Events; }
        }

        public Grid DataGrid
        {
            get { return m_grid; }
        }

        public Grid Grid
        {
            get { return m_grid; }
        }

        public ViewGridHeader GridHeader
        {
            get { return m_header; }
        }

        public bool ColumnDraggingEnabled { get; set; }

        public bool UseHScroll
        {
            get { return m_useHScroll; }
            set
            {
                m_useHScroll = value;
                Relayout();
            }
        }

        public ICell SelectedCell { get; set; }
        public Rectangle SelectedRectangle { get; set; }

        public Point CursorPosition
        {
            get { return m_cursorPosition; }
        }
        #endregion

        #region Loading
        /// <summary>
        /// Finds the controller's controls and shifts and the profile's commands (given to the
        /// CommandListEditor the cells' menus use), and joins every shift's controls to the
        /// controller's.
        /// </summary>
        protected virtual void ProfileChanged()
        {
            // Passing true cancels an open in-place edit, whose data belongs to the profile being
            // replaced.
            InplaceEditManager.Instance.Close(true);
            SelectedCell = null;
            // Both would otherwise point at cells of the old profile.
            m_hotCell = null;
            m_controlList = Controller == null ? null : Controller.FindChildRecursive(ControlList.StaticTag) as ControlList;
            m_shiftList = Controller == null ? null : Controller.FindChildRecursive(ShiftList.StaticTag) as ShiftList;
            m_commandList = Profile == null ? null : Profile.FindChildRecursive(CommandList.StaticTag) as CommandList;
            new CommandListEditor(m_notifications);
            CommandListEditor.Instance.CommandList = m_commandList;
            // Without both lists nothing is linked, and LoadColumns builds no columns.
            if (m_controlList == null || m_shiftList == null)
                return;
            ShiftLinks.LinkTemplates(m_controlList);
            foreach (Base child in m_shiftList)
            {
                Shift shift = child as Shift;
                if (shift != null)
                    ShiftLinks.LinkShift(shift, m_controlList);
            }
            // Fallbacks and the shift button list are worked out only after every shift is linked.
            // ControlDataChanged keeps the same order.
            ShiftList.UpdateFallbacks(m_shiftList);
            m_shiftList.UpdateShiftButtonList();
        }

        /// <summary>
        /// One column per shift state in the order of the shift list, then the column that
        /// creates a shift state.
        /// </summary>
        protected void LoadColumns(Profile profile, Controller controller)
        {
            // Cleared first so that a reload does not duplicate columns. The grid is laid out even
            // when left empty.
            m_grid.Columns.Clear();
            if (profile != null && controller != null && m_shiftList != null && m_controlList != null)
            {
                foreach (Base child in m_shiftList)
                {
                    Shift shift = child as Shift;
                    if (shift != null)
                        m_grid.AddColumn(m_grid.Columns.Count, shift, profile, m_commandList, m_controlList, m_shiftList, m_notifications);
                }
                if (m_grid.NewShiftColumn != null)
                    m_grid.NewShiftColumn.Header.SetReferences(profile, m_controlList, m_commandList, m_shiftList, ShiftLinks.NewShift(m_controlList), null, null, m_notifications);
            }
            Relayout();
            Invalidate(true);
        }

        protected void AddShiftStateColumn(Shift shift)
        {
            // Without a control list the column is built for an unlinked shift.
            if (m_controlList != null)
                ShiftLinks.LinkShift(shift, m_controlList);
            m_grid.AddColumn(m_grid.Columns.Count, shift, Profile, m_commandList, m_controlList, m_shiftList, m_notifications);
            Relayout();
        }
        #endregion

        #region Profile events
        /// <summary>
        /// Any change may alter fallbacks, shift buttons and row heights: all are worked out
        /// again and the grid laid out and painted anew.
        /// </summary>
        protected void ControlDataChanged(ControlDataChangeArgs args)
        {
            if (m_shiftList != null)
            {
                ShiftList.UpdateFallbacks(m_shiftList);
                m_shiftList.UpdateShiftButtonList();
            }
            foreach (Column column in m_grid.Columns)
            {
                foreach (ICell cell in column.Cells)
                    cell.MarkAsShiftButton();
            }
            Relayout();
            Invalidate(true);
        }

        protected void NewShift(ShiftStateAddedArgs args)
        {
            AddShiftStateColumn(args.ShiftState);
            // ControlDataChanged never reads its argument, so null is passed.
            ControlDataChanged(null);
        }

        protected void DelShift(ShiftStateDeletedArgs args)
        {
            // Every column showing the deleted shift goes.
            m_grid.Columns.RemoveAll(column => column.ShiftState == args.ShiftState);
            ControlDataChanged(null);
        }

        protected void SetCellControl(uint id, HidControl control, int columnIndex)
        {
            // An index out of range is ignored.
            if (columnIndex < 0 || columnIndex >= m_grid.Columns.Count)
                return;
            foreach (ICell cell in m_grid.Columns[columnIndex].Cells)
                cell.SetCellControlReference(id, control);
        }

        protected void SelectControl(uint id, int columnIndex)
        {
            if (columnIndex < 0 || columnIndex >= m_grid.Columns.Count)
                return;
            foreach (ICell cell in m_grid.Columns[columnIndex].Cells)
            {
                // The first cell holding the HID wins. If none does, the selection is left as it
                // was.
                if (cell.ContainsHid(id))
                {
                    SelectedCell = cell;
                    return;
                }
            }
        }

        /// <summary>
        /// Only the selected cell stays highlighted.
        /// </summary>
        protected void HighlightControl()
        {
            foreach (Column column in m_grid.Columns)
            {
                foreach (ICell cell in column.Cells)
                    cell.Highlighted = cell == SelectedCell;
            }
            m_cells.Invalidate();
        }

        private void CellCallback(ICellCallbackArgs args)
        {
            Relayout();
            CellBase cell = args.Cell as CellBase;
            // The AutoScrollPosition getter returns negatives while the setter takes positives.
            // Negating X keeps the horizontal scroll, and Y brings the cell's top into view.
            if (cell != null && args.Message == CallbackMessage.ScrollToControl && m_body.Controls.Contains(m_cells))
                m_body.AutoScrollPosition = new Point(-m_body.AutoScrollPosition.X, cell.ControlRectangle.Y);
            Invalidate(true);
        }
        #endregion

        #region Layout and painting
        /// <summary>
        /// Sizes the header and the cell area to the grid and gives each cell its rectangle.
        /// </summary>
        protected void Relayout()
        {
            m_header.FitData(0);
            m_headerHost.Height = Math.Max(m_header.Height, 0);
            Size size = m_grid.BodySize;
            if (!m_useHScroll)
                size.Width = Math.Min(size.Width, m_body.ClientSize.Width);
            m_cells.Size = size;
            ForEachCell((cell, rectangle) =>
            {
                CellBase cellBase = cell as CellBase;
                if (cellBase != null)
                    cellBase.ControlRectangle = rectangle;
                return false;
            });
            // Layout can change the scroll position, so the header is aligned again.
            m_header.Left = m_body.AutoScrollPosition.X;
        }

        /// <summary>
        /// Walks the cells column by column with their rectangles (the border line below and
        /// right of each left out) until the action returns true.
        /// </summary>
        private void ForEachCell(Func<ICell, Rectangle, bool> action)
        {
            int x = 0;
            foreach (Column column in m_grid.Columns)
            {
                int y = 0;
                for (int row = 0; row < column.CellCount; row++)
                {
                    // A row is as high as its highest cell in any column, so rows line up across
                    // columns.
                    int height = m_grid.MaxRowHeight(row);
                    // Two columns 100 wide with rows 20 and 30 high give the second column's
                    // second cell (101, 20, 100, 29).
                    if (action(column.Cells[row], new Rectangle(x, y, column.Width, height - 1)))
                        return;
                    y += height;
                }
                x += column.Width + 1;
            }
        }

        private void Cells_Paint(object sender, PaintEventArgs e)
        {
            Graphics graphics = e.Graphics;
            // The whole area is cleared first, since the loop paints only cells.
            graphics.Clear(SystemColors.Window);
            using (Pen pen = new Pen(BrilaDex.UIColors.CellFrame))
            {
                ForEachCell((cell, rectangle) =>
                {
                    cell.Paint(graphics, rectangle);
                    // Rectangle.Bottom and Right lie just outside the cell: for (0, 0, 100, 19)
                    // they are 19 and 100. The lines fill the pixel that ForEachCell leaves out.
                    graphics.DrawLine(pen, rectangle.Left, rectangle.Bottom, rectangle.Right, rectangle.Bottom);
                    graphics.DrawLine(pen, rectangle.Right, rectangle.Top, rectangle.Right, rectangle.Bottom);
                    return false;
                });
            }
        }
        #endregion

        #region Hit testing and clicks
        /// <summary>
        /// A cell may test several regions. Only one holding the cursor is recorded, and each such
        /// call overwrites the last.
        /// </summary>
        public bool HitTestRectangle(Rectangle rectangle, ICell cell, Rectangle cellRectangle, int token, Cursor cursor)
        {
            if (!rectangle.Contains(m_cursorPosition))
                return false;
            m_hitCell = cell;
            m_hitCellRectangle = cellRectangle;
            m_hitRectangle = rectangle;
            m_hitToken = token;
            m_hitCursor = cursor;
            return true;
        }

        private bool HitTestCells(Point point)
        {
            m_cursorPosition = point;
            m_hitCell = null;
            // The walk stops at the first cell that holds the point and reports a hit. m_hitCell
            // is reset so a miss leaves it null.
            ForEachCell((cell, rectangle) => rectangle.Contains(point) && cell.HitTest(rectangle, this));
            return m_hitCell != null;
        }

        private bool HitTestHeaders(Point point)
        {
            m_cursorPosition = point;
            m_hitCell = null;
            int x = 0;
            int height = m_header.Height - 1;
            foreach (Column column in m_grid.Columns)
            {
                Rectangle rectangle = new Rectangle(x, 0, column.Width, height);
                if (rectangle.Contains(point))
                    return column.Header.HitTest(rectangle, this);
                x += column.Width + 1;
            }
            Column newShift = m_grid.NewShiftColumn;
            if (newShift != null)
            {
                Rectangle rectangle = new Rectangle(x, 0, newShift.Width, height);
                if (rectangle.Contains(point))
                    return newShift.Header.HitTest(rectangle, this);
            }
            return false;
        }

        private void Cells_MouseDown(object sender, MouseEventArgs e)
        {
            // Passing false ends an open in-place edit as accepted before the click is handled.
            InplaceEditManager.Instance.Close(false);
            if (HitTestCells(e.Location))
            {
                SelectShiftAt(e.X);
                SelectedCell = m_hitCell;
                SelectedRectangle = m_hitCellRectangle;
                m_hitCell.Clicked(e.X, e.Y, m_hitCellRectangle, m_hitRectangle, m_cells, e, m_hitToken);
            }
        }

        private void Header_MouseDown(object sender, MouseEventArgs e)
        {
            if (!HitTestHeaders(e.Location))
                return;
            SelectShiftAt(e.X);
            // Token 0 on a header is no region. Such a press can start a column drag instead.
            if (m_hitToken != 0)
                m_hitCell.Clicked(e.X, e.Y, m_hitCellRectangle, m_hitRectangle, m_header, e, m_hitToken);
        }

        /// <summary>
        /// A click in a shift state's column selects that shift state: each change is broadcast
        /// once, before the click is passed on (the listeners close an open in-place editor).
        /// </summary>
        private void SelectShiftAt(int x)
        {
            foreach (Column column in m_grid.Columns)
            {
                // Each column takes its width plus the 1-pixel line. With columns 100 wide, x 150
                // leaves 49 after the first and -52 after the second, so the second is selected.
                // Header and cell coordinates both count from the grid's left edge, since the
                // header moves with the scroll.
                x -= column.Width + 1;
                if (x >= 0)
                    continue;
                if (column.ShiftState != m_selectedShift)
                {
                    m_selectedShift = column.ShiftState;
                    ProfileEvents.ShiftStateSelectionChange.Broadcast(new ShiftStateSelectionChangeArgs(m_selectedShift));
                }
                return;
            }
        }

        private void Cells_MouseMove(object sender, MouseEventArgs e)
        {
            HotTrack(m_cells, HitTestCells(e.Location));
        }

        private void Header_MouseMove(object sender, MouseEventArgs e)
        {
            // Hot tracking stops while a column is dragged.
            if (m_dragColumn == null)
                HotTrack(m_header, HitTestHeaders(e.Location));
        }

        /// <summary>
        /// The region left is painted cold and the one entered hot.
        /// </summary>
        private void HotTrack(Control control, bool hit)
        {
            ICell cell = hit ? m_hitCell : null;
            control.Cursor = hit ? m_hitCursor : Cursors.Default;
            // When the cell and the token are unchanged nothing is repainted. Leaving with no hot
            // cell does nothing.
            if (cell == m_hotCell && (!hit || m_hitToken == m_hotToken))
                return;
            // This paints outside Paint; the next full paint draws over it.
            using (Graphics graphics = control.CreateGraphics())
            {
                if (m_hotCell != null)
                    m_hotCell.HotTrack(graphics, m_hotRectangle, m_hotToken, false);
                m_hotCell = cell;
                if (cell != null)
                {
                    m_hotRectangle = m_hitCellRectangle;
                    m_hotToken = m_hitToken;
                    cell.HotTrack(graphics, m_hotRectangle, m_hotToken, true);
                }
            }
        }
        #endregion

        #region Column dragging
        /// <summary>
        /// A shift column is dragged by its header outside the header's regions.
        /// </summary>
        public void StartDragColumns(MouseEventArgs e)
        {
            m_dragColumn = null;
            // Cleared first, so a refused start leaves no stale drag. Only a press outside any
            // header region (token 0) starts one.
            if (!ColumnDraggingEnabled || !HitTestHeaders(e.Location) || m_hitToken != 0)
                return;
            // The new-shift column's header is not in Columns, so it finds nothing and no drag
            // starts.
            m_dragColumn = m_grid.Columns.Find(column => column.Header == m_hitCell);
        }

        public void MoveDragColumns()
        {
            SetCursor();
        }

        /// <summary>
        /// On release the dragged column takes the place of the column under the mouse.
        /// </summary>
        public void EndDragColumns(bool commit)
        {
            Column column = m_dragColumn;
            // Cleared before the commit check, so a cancelled drag ends too.
            m_dragColumn = null;
            if (!commit || column == null)
                return;
            int x = 0;
            // A release right of every column moves the dragged column to the end.
            int position = m_grid.Columns.Count - 1;
            // MousePosition is in screen coordinates. The header's client X counts from the grid's
            // left edge, as the header moves with the scroll.
            int mouseX = m_header.PointToClient(MousePosition).X;
            for (int index = 0; index < m_grid.Columns.Count; index++)
            {
                x += m_grid.Columns[index].Width + 1;
                if (mouseX < x)
                {
                    position = index;
                    break;
                }
            }
            // position is taken from the list before removal and is at most Count - 1, so the
            // Insert stays in range. Moving column 0 of 3 with position 2 puts it last.
            m_grid.Columns.Remove(column);
            m_grid.Columns.Insert(position, column);
            Relayout();
            Invalidate(true);
        }

        public void SetCursor()
        {
            Cursor.Current = m_dragColumn != null ? Cursors.SizeWE : (m_hitCursor ?? Cursors.Default);
        }
        #endregion

        /// <summary>
        /// Mono's Invalidate(true) reaches the children alone, not the header and cells inside
        /// their hosts, so they are invalidated here.
        /// </summary>
        protected override void OnInvalidated(InvalidateEventArgs e)
        {
            base.OnInvalidated(e);
            m_header.Invalidate();
            m_cells.Invalidate();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            Relayout();
        }

        protected override void Dispose(bool disposing)
        {
            // The static registration is dropped only on an explicit dispose.
            if (disposing)
                CellBase.ICellCallback.Unregister(CellCallback);
            base.Dispose(disposing);
        }

        /// <summary>
        /// The double-buffered area the cells are painted on.
        /// </summary>
        private class GridBody : Control
        {
            public GridBody()
            {
                // Cells_Paint clears and redraws the whole area on each paint, so it is buffered
                // to avoid flicker.
                DoubleBuffered = true;
            }
        }
    }
}
