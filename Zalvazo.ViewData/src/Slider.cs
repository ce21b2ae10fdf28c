/*
 * Provides a CellGroup whose header and children are set from outside through SetHeaderCell and
 * AddChild, keeping the children in a list in the order they were added.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using BraveRia.Schema.SD;

namespace Zalvazo.ViewData
{


    public class Slider : CellGroup
    {

        CellControlCollectionHeader m_headerCell;
        
        /// <summary>
        /// The header may stay null, and CellGroup then lays out the children from the group's top.
        /// </summary>
        public void SetHeaderCell(CellControlCollectionHeader headerCell)
        {
           m_headerCell = headerCell;
        }
        
        protected override Brush CellBackground
        {
            get { return BrilaDex.UIColors.CellHeader; }
        }

        public override void AddChild(ICell child)
        {
            m_childCells.Add(child);
        }

        protected override ICell HeaderCell
        {
            get { return m_headerCell; }
        }

        public override ReadOnlyCollection<ICell> ChildCells
        {
            // Each call returns a new read-only wrapper over the live list, so children added
            // later show through in it.
            get { return new ReadOnlyCollection<ICell>(m_childCells); }
        }

        private List<ICell> m_childCells = new List<ICell>();
    }
}
