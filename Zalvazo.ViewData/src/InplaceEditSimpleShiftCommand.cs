using System;
using System.Collections.Generic;
using AldeRia;
using AldeRia.Utils;
using BraveRia;
using BraveRia.Schema.SD;

namespace Zalvazo.ViewData
{
    /// <summary>
    /// In-place editor of a shift state's own command: the edited blocks replace those of the
    /// current command, or a new command is made and assigned to the shift.
    /// </summary>
    class InplaceEditSimpleShiftCommand : ActionCommandEditor, NorvaDor.IInplaceEdit
    {
        Notifications Notifications;
        CommandList m_commandlist;
        CommandAction m_currentCommand;
        Shift m_shift;
        NorvaDor.ICloseInplaceEdits m_inplaceManager;

        public InplaceEditSimpleShiftCommand(CommandList commandlist, CommandAction currentCommand, Shift shift, Notifications notify)
        {
            m_commandlist = commandlist;
            m_currentCommand = currentCommand;
            m_shift = shift;
            Notifications = notify;
            // The manager's argument means "cancelled", so an OK finish passes false. SetManager
            // must have been called before the edit finishes.
            InplaceFinished += (sender, e) => m_inplaceManager.Close(!e.Oked);
        }

        public void CloseInplaceEditor(bool cancelled)
        {
            // The editor removes and disposes itself whether or not the edit was cancelled.
            Parent.Controls.Remove(this);
            Dispose();
        }

        public void SaveInplaceEdits()
        {
            // Nothing is written unless the blocks were edited.
            if (!Dirty)
                return;
            CommandAction command = Command;
            if (m_currentCommand != null)
            {
                // Blocks are gathered into a list first and reparented afterwards, so that no
                // child collection is changed while it is being walked.
                var blocks = new List<Base>();
                m_currentCommand.ForEach(child => { if (child is ActionBlock) blocks.Add(child); });
                blocks.ForEach(child => child.Parent = null);
                blocks.Clear();
                command.ForEach(child => { if (child is ActionBlock) blocks.Add(child); });
                blocks.ForEach(child => child.Parent = m_currentCommand);
                // An empty edited name keeps the current command's name.
                if (!string.IsNullOrEmpty(command.Name))
                    m_currentCommand.Name = command.Name;
                // The command the shift already references is notified, not the edited copy.
                command = m_currentCommand;
            }
            else
            {
                if (string.IsNullOrEmpty(command.Name))
                    command.Name = CellBase.NextNewCommandName(m_commandlist);
                // The Guid is set before the assignment, since the shift refers to the command by
                // Guid alone.
                command.Guid = Guid.NewGuid();
                command.Parent = m_commandlist;
                m_shift.AssignShiftCommand(command.Guid);
            }
            Notifications.CallDataChanged(command);
            Notifications.CallDataChanged(m_shift);
        }

        public void SetManager(NorvaDor.InplaceEditManager manager)
        {
            if (manager == null)
                throw new ArgumentNullException("manager");
            m_inplaceManager = manager;
        }
    }
}
