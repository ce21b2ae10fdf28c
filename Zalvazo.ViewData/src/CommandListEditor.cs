using System;
using System.Collections.Generic;
using BraveRia;
using Zalvazo.DeviceSeeds;
using BraveRia.Schema.SD;
using System.Windows.Forms;

namespace Zalvazo.ViewData
{
    /// <summary>
    /// Holds the profile command list being edited and builds menus from it plus the current
    /// factory seed's list.
    /// </summary>
    public class CommandListEditor
    {
        private static Notifications Notifications;
        private static CommandListEditor s_instance = null;

        private CommandList m_commandList;

        public CommandListEditor(Notifications notify)
        {
            CommandListEditor.Notifications = notify;
        }

        /// <summary>
        /// The lazily created instance reuses whatever Notifications the last constructor call
        /// stored, which stays null if no editor was ever built.
        /// </summary>
        public static CommandListEditor Instance
        {
            get
            {
                if (s_instance == null)
                {
                    s_instance = new CommandListEditor(CommandListEditor.Notifications);
                }

                return s_instance;
            }
        }

        public CommandList CommandList
        {
            get { return m_commandList; }
            set { m_commandList = value; }
        }

        public void AddCommandToCommandList(BraveRia.Base command)
        {
            // Skips commands already parented to this list, so repeated calls raise no extra
            // change notification.
            if (command != null
                && CommandList != null
                && command.Parent != CommandList)
            {
                // The editor is built to key off of having a Profile as the highest parent to a Command.
                // If a command defined on a Factory Seed is being used as a command list then it will
                // appear to be in a read-only state while it is really not.
                // Therefore, we need to awlays make a parent connection to the command list and
                // not the editor as this fools it the command to think that we are editing a
                // Factory Seed Command rather than it's intended parent, the Profile.
                command.Parent = CommandList;
                // The user has explicitly requested that this command be part of this profile,
                // hence tell the world that the profile has changed.
                CommandListEditor.Notifications.CallDataChanged(CommandList);
            }
        }        
        #region Methods

        /// <summary>
        /// The menu gets items sorted by text under the current UI culture, case-sensitive; nothing
        /// is added when neither list holds a CommandAction.
        /// </summary>
        public void AddCommandsTo(Command currentCommand, EventHandler menuItemClickHandler, ref ContextMenuStrip menu)
        {
            List<ToolStripMenuItem> items = null;

            AddCommandsTo(currentCommand, menuItemClickHandler, ref items);

            if (items != null)
            {
                items.Sort
                (
                    delegate(ToolStripMenuItem lhs, ToolStripMenuItem rhs)
                    {
                     	return string.Compare(lhs.Text, rhs.Text, false,
                            System.Threading.Thread.CurrentThread.CurrentUICulture);
                    }
                );

                foreach (ToolStripMenuItem item in items)
                {
                    menu.Items.Add(item);
                }

                // Only the temporary list is cleared; the items themselves stay in the menu.
                items.Clear();
            }
        }

        /// <summary>
        /// Add the Command List commands to the menu, checking the one that is
        /// specified.
        /// </summary>
        /// <param name="menuItemClickHandler"></param>
        public void AddCommandsTo(Command currentCommand, EventHandler menuItemClickHandler, ref List<ToolStripMenuItem> list)
        {
            // Profile commands are added before seed commands, so when both hold the same Guid the
            // profile entry is the one kept.
            if (menuItemClickHandler == null)
            {
                throw new ArgumentNullException("menuItemClickHandler");
            }

            // first add the profile commands
            CommandList commandlist = this.CommandList;
            if (commandlist != null)
            {
                AddCommandsFrom(commandlist, currentCommand, menuItemClickHandler, ref list);
            }

            // now the factory seed commands
            commandlist = Seeds.Instance.CurSeed.CommandList;
            // The seed list is only added when a profile command list is set.
            if (m_commandList != null)
            {
                AddCommandsFrom(commandlist, currentCommand, menuItemClickHandler, ref list);
            }
        }

        /// <summary>
        /// Adds one item per CommandAction not already listed by Guid, so list stays null when no
        /// CommandAction is found. The check scans the list, so cost grows with the square of the
        /// count.
        /// </summary>
        private static void AddCommandsFrom(CommandList commandlist, Command currentCommand,
                EventHandler menuItemClickHandler, ref List<ToolStripMenuItem> list)
        {

            if (commandlist != null)
            {
                foreach (Base childNode in commandlist)
                {
                    CommandAction commandAction = childNode as CommandAction;
                    if (commandAction != null)
                    {
                        if (list == null)
                        {
                            list = new List<ToolStripMenuItem>();
                        }

                        // make sure that it is not already a menu option
                        bool bAdd = true;
                        foreach (ToolStripMenuItem item in list)
                        {
                            // Every Tag in the list is a Command, since only this method fills it.
                            if ((item.Tag as Command).Guid == commandAction.Guid)
                            {
                                bAdd = false;
                                break;
                            }
                        }

                        if (bAdd)
                        {
                            ToolStripMenuItem item = new ToolStripMenuItem();
                            item.Text = commandAction.Name;
                            item.Tag = commandAction;
                            item.Click += menuItemClickHandler;

                            if (currentCommand != null)
                            {
                                if (commandAction.Guid == currentCommand.Guid)
                                {
                                    item.CheckState = CheckState.Checked;
                                }
                            }

                            list.Add(item);
                        }
                    }
                }
            }
        }
        #endregion // Methods
    }
}
