using Pr0fileEditorForms;
using Zalvazo.ProfileControl;
using AldeRia;
using AldeRia.Utils;
using BraveRia;
using BraveRia.Schema.SD;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Zalvazo.ViewData
{
  class InplaceEditSimpleCommand : ActionCommandEditor, NorvaDor.IInplaceEdit
  {
    #region Private member data

    Notifications                           Notifications;
    CommandList                             m_commandlist;
    ControlButton                           m_button;
    Band                                    m_band;
    Directional                             m_directional;
    bool                                    m_direction;
    CommandAction                           m_currentCommand;

    NorvaDor.ICloseInplaceEdits       m_inplaceManager;

    #endregion

    #region IInplaceEdit methods
    /// <summary>
    /// Closes the inplace editor.
    /// </summary>
    public void CloseInplaceEditor(bool cancelled)
    {
      Parent.Controls.Remove(this);
      Dispose();
    }

    /// <summary>
    /// Saves the inplace editor changes.
    /// </summary>
    public void SaveInplaceEdits()
    {
      if (Dirty)
      {
        // Only a dirty editor writes anything.
        CommandAction cmdact = Command;
        // we're normally rebinding a new guid to a new node, but in the case of
        // a template right-click existing command we need to keep the guid
        // but use the new node
        if (m_currentCommand != null)
        {
          // make a list of all the action blocks in the existing command.
          var cmdacts = new List<Base>();
          Action<Base> findAB = (child) =>
          {
            var ab = child as ActionBlock;
            if (ab != null) { cmdacts.Add(ab); }
          };
          // clear the parent
          Action<Base> clearParent = (child) =>
          {
            child.Parent = null;
          };
          // assign the existing command as the new parent
          Action<Base> reassignParent = (child) =>
          {
            child.Parent = m_currentCommand;
          };
          // detach the action blocks of the existing command
          m_currentCommand.ForEach(findAB);
          // The old blocks are detached from a separate list so the tree is not changed while
          // ForEach is walking it.
          cmdacts.ForEach(clearParent);
          // pick up the action blocks of the new command
          cmdacts.Clear();
          cmdact.ForEach(findAB);
          // change the parent of the new block
          cmdacts.ForEach(reassignParent);
        }
        else
        {
          // not an assignment, a new command so set the guid
          cmdact.Name = CellBase.NextNewCommandName(m_commandlist);
          cmdact.Guid = Guid.NewGuid();
          cmdact.Parent = m_commandlist;
          if (m_button != null)
          {
            m_button.AssignCommand(cmdact, true);
          }
          else if (m_band != null)
          {
            m_band.Command = cmdact.Guid;
            // Walks up to the nearest programmable control and sets its role to bands.
            for (Base b = m_band.Parent; b != null; b = b.Parent)
            {
              var ctrl = b as ControlProgrammable;
              if (ctrl != null)
              {
                ctrl.RoleType = PersistRole.EnumRoleType.RoleBands;
                break;
              }
            }
          }
          else if (m_directional != null)
          {
            // True binds the command to Up, false to Down.
            if (m_direction)
            {
              m_directional.Up = cmdact.Guid;
            }
            else
            {
              m_directional.Down = cmdact.Guid;
            }
            // Walks up to the nearest programmable control and sets its role to directional.
            for (Base b = m_directional.Parent; b != null; b = b.Parent)
            {
              var ctrl = b as ControlProgrammable;
              if (ctrl != null)
              {
                ctrl.RoleType = PersistRole.EnumRoleType.RoleDirectional;
                break;
              }
            }
          }
        }

        // Notifies about the command first and then about whichever target was set.
        Notifications.CallDataChanged(cmdact);

        if (m_button != null)
        {
          Notifications.CallDataChanged(m_button);
        }
        else if (m_band != null)
        {
          Notifications.CallDataChanged(m_band);
        }
        else if (m_directional != null)
        {
          Notifications.CallDataChanged(m_directional);
        }
      }
    }
    /// <summary>
    /// Sets the manager
    /// </summary>
    /// <param name="manager">the manager to set</param>
    public void SetManager(NorvaDor.InplaceEditManager manager)
    {
      if (manager == null)
      {
        throw new ArgumentNullException("manager");
      }

      m_inplaceManager = manager;
    }
    #endregion

    /// <summary>
    /// Constructor
    /// </summary>
    public InplaceEditSimpleCommand(CommandList commandlist, CommandAction currentCommand, ControlButton button, Notifications Notify)
    {
      m_commandlist = commandlist;
      m_currentCommand = currentCommand;
      m_button = button;
      Notifications = Notify;

      this.InplaceFinished += new EventHandler<InplaceEditFinishedEventArgs>(InplaceEditSimpleCommand_InplaceFinished);
    }
    /// <summary>
    /// Constructor
    /// </summary>
    public InplaceEditSimpleCommand(CommandList commandlist, CommandAction currentCommand, Band band, Notifications Notify)
    {
      m_commandlist = commandlist;
      m_currentCommand = currentCommand;
      m_band = band;
      Notifications = Notify;

      this.InplaceFinished += new EventHandler<InplaceEditFinishedEventArgs>(InplaceEditSimpleCommand_InplaceFinished);
    }
    /// <summary>
    /// Constructor
    /// </summary>
    public InplaceEditSimpleCommand(CommandList commandlist, CommandAction currentCommand, Directional directional, bool direction, Notifications Notify)
    {
      m_commandlist = commandlist;
      m_currentCommand = currentCommand;
      m_directional = directional;
      m_direction = direction;
      Notifications = Notify;

      this.InplaceFinished += new EventHandler<InplaceEditFinishedEventArgs>(InplaceEditSimpleCommand_InplaceFinished);
    }

    /// <summary>
    /// A cancelled edit closes with cancelled=true. SetManager must have been called before this
    /// runs.
    /// </summary>
    void InplaceEditSimpleCommand_InplaceFinished(object sender, InplaceEditFinishedEventArgs e)
    {
      if (e.Oked)
      {
        m_inplaceManager.Close(false);
      }
      else
      {
        m_inplaceManager.Close(true);
      }
    }
  }
}
