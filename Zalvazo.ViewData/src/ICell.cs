using System.Drawing;
using System.Windows.Forms;
using BraveRia.Schema.SD;
using Zalvazo.Devices;

namespace Zalvazo.ViewData
{
    /// <summary>
    /// One cell of the grid: paints itself, finds its regions under the mouse and handles clicks.
    /// </summary>
    public interface ICell
    {
        int Index { get; }
        int Height { get; }
        int NCellUnitsHigh { get; }
        bool Highlighted { get; set; }
        bool Disabled { get; }
        bool ContainsChildren { get; }
        bool HasCellMenu { get; }

        void Paint(Graphics graphics, Rectangle rectangle);
        void PaintHighlighted(Graphics graphics, Rectangle rectangle);
        bool HitTest(Rectangle rectangle, IHitTestCells hitTestCells);
        void HotTrack(Graphics graphics, Rectangle rectangle, int token, bool hot);
        void Clicked(int positionX, int positionY, Rectangle cellRectangle, Rectangle hitRectangle, Control parent, MouseEventArgs e, int token);
        void SetReferences(Profile profile, ControlList controlList, CommandList commandList, ShiftList shiftList, Shift shift, BaseHid templateHid, ControlProgrammable thisControl, Notifications notify);
        void MarkAsShiftButton();
        bool ContainsHid(uint hid);
        void SetCellControlReference(uint hid, HidControl control);
    }

    /// <summary>
    /// What a cell asks of the control that hit-tests it.
    /// </summary>
    public interface IHitTestCells
    {
        Point CursorPosition { get; }
        bool HitTestRectangle(Rectangle rectangle, ICell cell, Rectangle cellRectangle, int token, Cursor cursor);
    }

    /// <summary>
    /// Column dragging driven by the grid header's mouse events.
    /// </summary>
    public interface IDragColumns
    {
        void StartDragColumns(MouseEventArgs e);
        void MoveDragColumns();
        void EndDragColumns(bool commit);
        void SetCursor();
    }

    public enum CallbackMessage
    {
        ScrollToControl,
    }

    public enum EditFlags
    {
        None,
        Name,
        Command,
        // A new command that plays as a macro, edited in place.
        Macro,
        // A new command, edited in the command dialog.
        Advanced,
    }

    public enum Direction
    {
        Up,
        Down,
    }

    /// <summary>
    /// Calls back to the view when a cell changes profile data or the shift states.
    /// </summary>
    public class Notifications
    {
        public delegate void DataChangedHandler(object data);
        public delegate void ShiftHandler(Shift shift);

        public event DataChangedHandler DataChanged;
        public event ShiftHandler NewShift;
        public event ShiftHandler DelShift;

        public void CallDataChanged(object data)
        {
            if (DataChanged != null)
                DataChanged(data);
        }

        public void CallNewShift(Shift shift)
        {
            if (NewShift != null)
                NewShift(shift);
        }

        public void CallDelShift(Shift shift)
        {
            if (DelShift != null)
                DelShift(shift);
        }
    }

    /// <summary>
    /// The page hot tracking paints on: the cell's own graphics and rectangle.
    /// </summary>
    public class GraphicsPage
    {
        public Graphics graphics;
        public Rectangle rectangle;

        public GraphicsPage(Graphics graphics, Rectangle rectangle)
        {
            this.graphics = graphics;
            this.rectangle = rectangle;
        }

        public bool StartPaint()
        {
            return graphics != null && rectangle.Width > 0 && rectangle.Height > 0;
        }

        public void FinishPaint()
        {
        }
    }
}
