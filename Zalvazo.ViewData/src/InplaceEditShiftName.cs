/*
 * Edits a shift's name in place. Setting Shift loads its name, and SaveInplaceEdits writes back a
 * changed name and raises data-changed.
 */
using Pr0fileEditorForms;
using Zalvazo.ProfileControl;
using BraveRia.Schema.SD;
using System;
using System.Windows.Forms;

namespace Zalvazo.ViewData
{
  class InplaceEditShiftName : NorvaDor.InplaceEditBox
  {
    Notifications Notifications;
    Shift m_shift;

    public InplaceEditShiftName(Notifications Notify)
    {
      this.Notifications = Notify;
    }

    public override void SaveInplaceEdits()
    {
      if(m_shift.Name != Text) 
      {
        // An empty box is replaced by the localized unnamed text, both in the box and on the
        // shift.
        if (string.IsNullOrEmpty(Text))
        {
          Text = Pr0fileEditorForms.Localize.ShiftstateUnnamed;
        }
        m_shift.Name = Text;
        Notifications.CallDataChanged(m_shift);
      }
    }

    public Shift Shift
    {
      set
      {
        if (value == null)
        {
          throw new ArgumentNullException("value");
        }

        m_shift = value;
        Text = m_shift.Name;
      }
    }
  }
}
