using Pr0fileEditorForms;
using Zalvazo.ProfileControl;
using BraveRia.Schema.SD;
using System;
using System.Windows.Forms;

namespace Zalvazo.ViewData
{
  /// <summary>
  /// Class to manage the display of the drop-down combo-combo for a shift's fallback setting
  /// An inplace object so we get advantages of the 'closing' contract
  /// </summary>
  class InplaceEditFallbackList : NorvaDor.InplaceDropList
  {
    Notifications Notifications;
    /// <summary>
    /// A placeholder shift used as the "no fallback" entry. It is offered only when the edited
    /// shift has a non-empty Guid and it carries that shift's own Guid.
    /// </summary>
    Shift m_noFallback = Shift.CreateNode( null );
    Shift m_shift;

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="shift">Shift which owns original fallback setting </param>
    /// <param name="shiftList">List of Shifts </param>
    /// <param name="Notify">Delegate for calling when data changed</param>
    public InplaceEditFallbackList(Shift shift, ShiftList shiftList, Notifications Notify)
    {
      DropDownStyle = ComboBoxStyle.DropDownList;
      Notifications = Notify;
      DisplayMember = "";

      m_shift = shift;
      if (shift.Guid != Guid.Empty)
      {
        m_noFallback.Name = Pr0fileEditorForms.Localize.NoFallback;
        m_noFallback.Guid = shift.Guid;
        Items.Add(m_noFallback);
      }
      
      foreach (BraveRia.Base b in shiftList)
      {
        var s = b as Shift;
        // Each candidate fallback is tried on the list and kept only if it causes no shift-state
        // clash. The original fallback is then restored and the fallbacks recomputed.
        if (s != null && shift != s && shift.Fallback != s.Guid )
        {
          var original = shift.Fallback;
          shift.Fallback = s.Guid;
          ShiftList.UpdateFallbacks(shiftList);
          
          if(!ProfileOperations.ShiftStateClash(shiftList))
          {
            Items.Add(s);
          }
      
          shift.Fallback = original;
          ShiftList.UpdateFallbacks(shiftList); ;
        }
      }

      this.SelectedIndex = -1;
    }

    /// <summary>
    /// Saves any inplace edits done.
    /// </summary>
    public override void SaveInplaceEdits()
    {
      Shift selected = SelectedItem as Shift;

      // Nothing is written unless the selection is a shift whose Guid differs from the current
      // fallback.
      if (selected != null && m_shift.Fallback != selected.Guid)
      {
        m_shift.Fallback = selected.Guid;
        Notifications.CallDataChanged(m_shift);
      }
    }

    /// <summary>
    /// Window procedure - virtual method, class is non-sealed
    /// </summary>
    /// <param name="m">a Windows message</param>
    protected override void WndProc(ref Message m)
    {
      // Message 15 (paint) goes to the base window procedure as every other message does, so the
      // list draws itself and its region is validated.
      base.WndProc(ref m);
    }
  }
}
