/*
 * Groups child cells under a header cell that is supplied after construction through
 * SetHeaderCell; until then HeaderCell returns null.
 */
using BraveRia.Schema.SD;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;

namespace Zalvazo.ViewData
{
  public class CellMiniStick : CellGroup
  {
    private List<ICell> m_childCells = new List<ICell>();
    private CellControlCollectionHeader m_headerCell;

    public void SetHeaderCell(CellControlCollectionHeader headerCell)
    {
      m_headerCell = headerCell;
    }
    /// <summary>
    /// A CellBase child gets a transparent highlight and this group as its parent; any other ICell
    /// child is stored unchanged.
    /// </summary>
    public override void AddChild(ICell child)
    {
      var cell = child as CellBase;
      if (null != cell)
      {
        cell.HighlightBrush = Brushes.Transparent;
        cell.ParentCell = this;
      }
      m_childCells.Add(child);
    }

    protected override ICell HeaderCell
    {
      get { return m_headerCell; }
    }

    public override ReadOnlyCollection<ICell> ChildCells
    {
      get { return new ReadOnlyCollection<ICell>(m_childCells); }
    }
  }
}
