using BraveRia.Schema.SD;

namespace Zalvazo.ViewData
{
    public partial class Grid
    {
        /// <summary>
        /// Builds the column of a shift state: its header, then a cell (or a group of cells) per
        /// control of the shift, in the shift's order.
        /// </summary>
        public void AddColumn(int position, Shift shift, Profile profile, CommandList commandList,
                              ControlList controlList, ShiftList shiftList, Notifications notifications)
        {
            Column column = new Column();
            column.ShiftState = shift;
            column.Width = InitialColumnWidth;

            HeaderCell header = new HeaderCell();
            header.AllowDelete = m_allowAddRemoveShiftstate;
            header.SetReferences(profile, controlList, commandList, shiftList, shift, null, null, notifications);
            column.Header = header;

            // Ministicks and sliders build their own cells through the helpers, so the generic
            // path below is skipped for them.
            foreach (NodeControl control in shift.Controls)
            {
                ControlMiniStick ministick = control as ControlMiniStick;
                if (ministick != null)
                {
                    AddMinistick(profile, controlList, commandList, shiftList, shift, ministick, column, notifications);
                    continue;
                }
                ControlSlider slider = control as ControlSlider;
                if (slider != null)
                {
                    AddSliderButtons(profile, controlList, commandList, shiftList, shift, slider, column, notifications);
                    continue;
                }

                CellBase cell = null;
                if (control is ControlAxis)
                {
                    CellAxis axis = new CellAxis();
                    axis.SetExternalHeightReference(this);
                    cell = axis;
                }
                else if (control is ControlHat)
                {
                    Hat hat = new Hat((ControlHat)control);
                    hat.SetExternalHeightReference(this);
                    cell = hat;
                }
                else if (control is ControlButton)
                {
                    cell = new CellButton {Data = (ControlButton)control};
                }
                else if (control is ControlMousePointer)
                {
                    cell = new CellMousePointer((ControlMousePointer)control);
                }
                // Controls of any other type get no cell in the column.
                if (cell == null)
                    continue;
                // The programmable reference is null for controls that are not
                // ControlProgrammable.
                cell.SetReferences(profile, controlList, commandList, shiftList, shift, control.Template, control as ControlProgrammable, notifications);
                column.AddCell(cell);
            }

            // This runs after every cell is in place, including those the helpers added.
            foreach (ICell cell in column.Cells)
                cell.MarkAsShiftButton();
            // position must lie within 0..Columns.Count; passing Count appends the column.
            Columns.Insert(position, column);
        }
    }
}
