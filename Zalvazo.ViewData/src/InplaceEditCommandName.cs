/*
 * Edits a command's name in place. Setting Cmnd loads its name into the box, and SaveInplaceEdits
 * writes back a changed, non-empty name and raises data-changed; an empty box leaves the old name.
 */
using BraveRia.Schema.SD;
using System;
using System.Windows.Forms;

namespace Zalvazo.ViewData
{
  class InplaceEditCommandName : NorvaDor.InplaceEditBox
  {
    Notifications Notifications;
    Command m_cmd;

    public InplaceEditCommandName(Notifications Notify)
    {
      Notifications = Notify;
    }

    public override void SaveInplaceEdits()
    {
      if (m_cmd.Name != Text && !String.IsNullOrEmpty(Text))
      {
        m_cmd.Name = Text;
        Notifications.CallDataChanged(m_cmd);
      }
    }

    public Command Cmnd
    {
      set
      {
        if (value == null)
        {
          throw new ArgumentNullException("value");
        }

        m_cmd = value;
        Text = m_cmd.Name;
      }
    }
  }
}
