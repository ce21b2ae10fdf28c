using System.Collections.Generic;
using System.Collections.ObjectModel;
using BraveRia.Schema.SD;

namespace Zalvazo.ViewData
{
    /// <summary>
    /// One column of the grid for a single shift state; Cells keeps every cell in the order added,
    /// while OrderedCells is indexed by control index.
    /// </summary>
    public class Column
    {
        #region Fields

        private ICell[] lOrderedCells = null;

        #region Field Width

        private int m_width = 0;

        // fields
        #endregion Field Width

        private Shift sShiftState = null;
        private ICell m_header = null;
        private List<ICell> m_cells = new List<ICell>();

        #endregion // Fields

        #region Properties

        public ReadOnlyCollection<ICell> Cells
        {
            get
            {
                return new ReadOnlyCollection<ICell>(m_cells);
            }
        }

        public ReadOnlyCollection<ICell> OrderedCells
        {
            get
            {
                // Throws if ShiftState was never set, since the array is only created there; an
                // "add shiftstate" column has no ordered cells.
                return new ReadOnlyCollection<ICell>(lOrderedCells);
            }
        }

        #region Property Width

        public int Width
        {
            get
            {
                return m_width;
            }
            set
            {
                m_width = value;
            }
        }

        // properties
        #endregion Property Width

        public Shift ShiftState
        {
            get { return this.sShiftState; }
            set 
            { 
                this.sShiftState = value;
                // Setting the shift state discards any ordered cells already placed, so it must be
                // set before cells are added. A null shift throws here.
                lOrderedCells = new ICell[this.sShiftState.Controls.Count];
            }
        }
        
        public int CellCount
        {
            get
            {
                return m_cells.Count;
            }
        }

        #endregion // Properties

        #region Methods

        /// <summary>
        /// The cell always goes into Cells; it enters OrderedCells only when the shift state is set
        /// and the index is inside that shift's control range.
        /// </summary>
        public void AddCell(ICell cell)
        {
            m_cells.Add(cell);

            // Only add if this column is part of the real shiftstate as opposed to
            // being an "add shiftstate" column.
            if (lOrderedCells != null && cell.Index < sShiftState.Controls.Count)
            {
                AddCells(cell);
            }
        }

        /// <summary>
        /// Recursive: a group fills its own slot, then each child fills the slot at the child's
        /// index. Slots already filled keep their first cell.
        /// </summary>
        private void AddCells(ICell cell)
        {
            // The ordered collection is made up of control elements which each correspond to a shiftstate.
            // Ministick has 2 children (x and y) and hence there can be 2 cells which correspond 
            // to the same control.
            if (lOrderedCells[cell.Index] != null)
            {
                return;
            }

            lOrderedCells[cell.Index] = cell;

            if (cell.ContainsChildren)
            {
                CellGroup group = cell as CellGroup;
                if (group != null)
                {
                    foreach (ICell childCell in group.ChildCells)
                    {
                        AddCells(childCell);
                    }
                }
            }
        }

        public ICell Header
        {
            get { return m_header; }
            set { m_header = value; }
        }

        #endregion // Methods
    }
}
