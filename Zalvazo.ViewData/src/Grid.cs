/*
 * Holds the shift-state columns of the editing grid and works out sizes from their cells: header
 * height, per-row height, axis heights and the total body size. The optional new-shift column
 * lives in NewShiftColumn, outside Columns, so each size calculation adds it separately.
 * AllowAddRemoveShiftstate creates or drops that column and switches delete permission on every
 * header. The builder methods turn ministick and slider controls into cells and add them to a
 * column.
 */
using System.Collections.Generic;
using System.Drawing;
using BraveRia;
using BraveRia.Schema.SD;

namespace Zalvazo.ViewData
{
    public partial class Grid
    {
        #region Fields

        /// <summary>
        /// Starting widths for shift columns and for the new-shift column.
        /// </summary>
        public const int InitialColumnWidth = 160;
        public const int InitialAddShiftColumnWidth = 400;

        /// <summary>
        /// Last value applied by AllowAddRemoveShiftstate; it starts true and the setter compares
        /// against it.
        /// </summary>
        public bool m_allowAddRemoveShiftstate = true;

        private bool showHeaders = true;

        #endregion // Fields

        #region Constructors
        public Grid()
        {
            this.Columns = new List<Column>();
        }
        #endregion // Constructors

        #region Properties
        public List<Column> Columns { get; private set; }

        public Column NewShiftColumn { get; private set; }

        public static int CellHeight
        {
            get
            {
                return CellBase.CellHeight;
            }
        }

        /// <summary>
        /// Sets whether the grid will permit users to add/remove shiftstates
        /// </summary>
        public bool AllowAddRemoveShiftstate
        {
            // Write-only. A new value rebuilds or drops the new-shift column and updates
            // AllowDelete on each HeaderCell, leaving headers of other types alone. Setting the
            // current value again returns early, so the column is not recreated.
            set
            {
                if (m_allowAddRemoveShiftstate == value)
                {
                    // Nothing to do.
                    return;
                }

                if (value)
                {
                    AddNewShiftColumn();
                }
                else
                {
                    RemoveNewShiftColumn();
                }

                foreach (Column column in this.Columns)
                {
                    HeaderCell header = column.Header as HeaderCell;
                    if (header != null)
                    {
                        header.AllowDelete = value;
                    }
                }

                m_allowAddRemoveShiftstate = value;
            }
        }

        /// <summary>
        /// Returns the tallest NCellUnitsHigh2 among axis and hat cells at this ordered index
        /// across all columns, never less than 1. Example: one column with a CellAxis of 2 and
        /// another with a Hat of 3 gives 3; an index holding neither gives 1. Columns with fewer
        /// ordered cells are skipped.
        /// </summary>
        public int AxisNCellUnitsHigh(int index)
        {
            int nHigh = 1;

            int next = 0;
            if (this.Columns != null)
            {
                foreach (Column column in this.Columns)
                {
                    if (index < column.OrderedCells.Count)
                    {
                        CellAxis axis = column.OrderedCells[index] as CellAxis;
                        if (axis != null)
                        {
                            next = axis.NCellUnitsHigh2;
                        }
                        else
                        {
                            Hat hat = column.OrderedCells[index] as Hat;
                            if (hat != null)
                            {
                                next = hat.NCellUnitsHigh2;
                            }
                        }
                        if (next > nHigh)
                        {
                            nHigh = next;
                        }
                    }
                }
            }

            return nHigh;
        }

        public bool ShowHeaders
        {
            get
            {
                return this.showHeaders;
            }
            set
            {
                this.showHeaders = value;
            }
        }

        /// <summary>
        /// Header band height: -1 when headers are hidden, otherwise the largest NCellUnitsHigh
        /// among the column headers and the new-shift header, times CellHeight. Every column must
        /// have a Header, since it is read without a null check.
        /// </summary>
        public int MaxHeaderCellHeight
        {
            get
            {
                if (!this.ShowHeaders)
                {
                    return -1;
                }

                int next;
                int iMaxHeight = 0;
                bool haveController = false;
                bool haveControl = false;
                if (this.Columns != null)
                {
                    foreach (Column column in this.Columns)
                    {
                        next = column.Header.NCellUnitsHigh;
                        HeaderCellBase headerCell = column.Header as HeaderCellBase;
                        if (headerCell != null)
                        {
                            // A header that can't be deleted and shows no shift name counts as a
                            // controller header; a header that is not a HeaderCellBase counts as a
                            // control header.
                            if (!headerCell.AllowDelete && !headerCell.ShowShiftName)
                            {
                                haveController = true;
                            }
                        }
                        else
                        {
                            haveControl = true;
                        }
                        if (next > iMaxHeight)
                        {
                            iMaxHeight = next;
                        }
                    }
                }

                Column newShift = this.NewShiftColumn;
                if (newShift != null)
                {
                    ICell cell = newShift.Header;
                    if (cell != null)
                    {
                        next = cell.NCellUnitsHigh;
                        if (next > iMaxHeight)
                        {
                            iMaxHeight = next;
                        }
                    }
                }

                // When only controller-style headers were seen, CellBase.EditHeight is taken off.
                // Example: a tallest header of 3 units gives 3 * CellHeight - EditHeight; with one
                // added non-HeaderCellBase header it is 3 * CellHeight.
                if (haveController && haveControl == false)
                {
                    return (iMaxHeight * Grid.CellHeight) - CellBase.EditHeight;
                }
                return iMaxHeight * Grid.CellHeight;
            }
        }

        /// <summary>
        /// Tallest cell in the given row across columns, read by insertion position in Cells; each
        /// column needs more than row cells or the indexer throws. Returns 0 when there are no
        /// columns.
        /// </summary>
        public int MaxRowHeight(int row)
        {
            int iMaxHeight = 0;
            foreach (Column column in this.Columns)
            {
                if (column.Cells[row].Height > iMaxHeight)
                {
                    iMaxHeight = column.Cells[row].Height;
                }
            }
            return iMaxHeight;
        }

        /// <summary>
        /// Width adds one pixel per column on top of its Width, so two 160-wide columns give 322.
        /// Height sums MaxRowHeight over as many rows as the first column holds, so every column is
        /// expected to have at least that many cells.
        /// </summary>
        public Size BodySize
        {
            get
            {
                int iGridWidth = 0;
                int iGridHeight = 0;
                if (this.Columns != null && this.Columns.Count > 0)
                {
                    foreach (Column column in this.Columns)
                    {
                        iGridWidth += column.Width + 1;
                    }
                    {
                        int iCellCount = this.Columns[0].CellCount;
                        for (int iRow = 0; iRow < iCellCount; iRow++)
                        {
                            iGridHeight += this.MaxRowHeight(iRow);
                        }
                    }
                }

                // The new-shift column adds its width plus one, for example 400 + 1. When there
                // are no rows its header sets the height and adds one pixel per unit: a 2-unit
                // header gives 2 * CellHeight + 2.
                Column newShift = this.NewShiftColumn;
                if (newShift != null)
                {
                    ICell cell = newShift.Header;
                    if (cell != null)
                    {
                        iGridWidth += newShift.Width + 1;
                        if (iGridHeight == 0)
                        {
                            int iHeight = cell.NCellUnitsHigh;
                            iGridHeight = (iHeight * Grid.CellHeight) + iHeight;
                        }
                    }
                }

                return new Size(iGridWidth, iGridHeight);
            }
        }
        #endregion // Properties

        #region Methods
        public void AddShiftColumn(Shift shift, Profile profile, CommandList commandList,
                               ControlList controlList, ShiftList shiftList, Notifications notifications)
        {
            // Forwards to AddColumn with 0 as its first argument.
            AddColumn(0, shift, profile, commandList, controlList, shiftList, notifications);
        }

        /// <summary>
        /// Builds a header-only column at the wide starting width; it gets no ShiftState and is not
        /// added to Columns.
        /// </summary>
        public void AddNewShiftColumn()
        {
            Column column = new Column();

            column.Header = new NewHeaderCell();
            column.Width = InitialAddShiftColumnWidth;

            this.NewShiftColumn = column;
        }


        public void RemoveNewShiftColumn()
        {
            // Dropping the reference is enough, because the size properties check NewShiftColumn
            // for null.
            this.NewShiftColumn = null;
        }

        /// <summary>
        /// Builds one CellMiniStick with a collection header, both referencing the ministick's
        /// template, then adds its axis and button children as child cells; only the ministick cell
        /// itself is added to the column. Children that are neither an axis with a template nor a
        /// button are skipped.
        /// </summary>
        private void AddMinistick(Profile profile, ControlList controllist, CommandList commandList,
                ShiftList shiftList, Shift shift, ControlMiniStick ministick,
                Column column, Notifications Notifications)
        {
            CellMiniStick cellmini = new CellMiniStick();

            CellControlCollectionHeader cellMiniHeader = new CellControlCollectionHeader();
            cellMiniHeader.SetReferences(profile, controllist, commandList, shiftList, shift,
                                                        ministick.Template, null,
                                                        Notifications);
            cellmini.SetReferences(profile, controllist, commandList, shiftList, shift,
                                                        ministick.Template, null,
                                                        Notifications);
            cellmini.SetHeaderCell(cellMiniHeader);

            foreach (Base minichild in ministick)
            {
                ControlAxis axis = minichild as ControlAxis;
                if (axis != null && axis.Template != null)
                {
                    CellAxis cellaxis = new CellAxis();
                    // When an axis's template has the same Hid as the axis, the axis itself gets
                    // its template replaced with that template's first NodeControl child before
                    // the cell is wired; if there is no such child the template stays.
                    if (axis.Template.Hid == axis.Hid)
                    {
                        foreach (Base x in axis.Template)
                        {
                            if (x is NodeControl)
                            {
                                axis.Template = x as NodeControl;
                                break;
                            }
                        }
                    }
                    cellaxis.SetReferences(profile, controllist, commandList, shiftList, shift,
                                                                axis.Template, axis,
                                                                Notifications);
                    // Gives the axis cell this grid as its external height reference.
                    cellaxis.SetExternalHeightReference(this);
                    cellmini.AddChild(cellaxis);
                    continue;
                }

                ControlButton button = minichild as ControlButton;
                if (button != null)
                {
                    CellButton cellbutton = new CellButton();
                    cellbutton.Data = button;
                    cellbutton.SetReferences(profile, controllist, commandList, shiftList, shift,
                                                                button.Template, button,
                                                                Notifications);
                    cellmini.AddChild(cellbutton);
                    continue;
                }
            }

            column.AddCell(cellmini);
        }

        /// <summary>
        /// Unlike a ministick, each slider button becomes its own top-level cell in the column;
        /// children that are not buttons are skipped.
        /// </summary>
        static void AddSliderButtons(Profile profile, ControlList controllist, CommandList commandList,
                ShiftList shiftList, Shift shift, ControlSlider slider,
                Column column, Notifications Notifications)
        {
            foreach (Base child in slider)
            {
                ControlButton button = child as ControlButton;
                if (button != null)
                {
                    CellButton cellbutton = new CellButton();
                    cellbutton.Data = button;
                    cellbutton.SetReferences(profile, controllist, commandList, shiftList, shift,
                                                                button.Template, button,
                                                                Notifications);
                    column.AddCell(cellbutton);
                }
            }
        }

        #endregion // Methods
    }
}
