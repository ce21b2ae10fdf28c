/*
 * Shows the commands of one command list that the profile no longer uses, lets the user pick some
 * or all of them for removal, and detaches the picked commands when OK is pressed. FillListView
 * runs once, from the constructor, and groups each unused command by the index CommandImageIndex
 * returns. Both delete buttons only move items from the view into the shared m_delmes queue. The
 * profile data changes only in ButtonOk_Click, which clears each queued command's Parent and
 * raises one DataChanged for the command list. The shift and band walkers fill m_usedCommands,
 * keyed by command Guid.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Zalvazo.ProfileControl;
using BraveRia;
using Zalvazo.DeviceSeeds;
using BraveRia.Schema.SD;
using Pr0fileEditorForms;

namespace Zalvazo.ViewData
{
    internal class DeleteUnusedCommandDlg : UnusedCommandDialog 
    {
        private Notifications Notifications;
        private Profile m_profile = null;
        private CommandList m_commandlist = null;
        private EnumNodes m_enumBands = null;
        private int m_int = 0;
        /// <summary>
        /// Maps each command Guid found by the shift and band walkers to the order it was first
        /// seen, taken from the running m_int counter; ContainsKey checks keep each Guid to one
        /// entry.
        /// </summary>
        Dictionary<Guid, int> m_usedCommands = new Dictionary<Guid, int>();
        /// <summary>
        /// List items taken out of the view and waiting for OK; nothing is detached until
        /// ButtonOk_Click walks this list.
        /// </summary>
        List<ListViewItem> m_delmes = new List<ListViewItem>();

        public DeleteUnusedCommandDlg(Profile profile,
                                      CommandList commandlist,
                                      Notifications Notify)
            : base()
        {
            m_profile = profile;
            m_commandlist = commandlist;

            this.Notifications = Notify;

            // The list is filled once here and is not refilled later, so it reflects the command
            // list as it was when the dialog was built.
            this.FillListView();

            this.ButtonDeleteAll.Click += new EventHandler(ButtonDeleteAll_Click);
            this.ButtonDeleteSelected.Click += new EventHandler(ButtonDeleteSelected_Click);
            this.ButtonOk.Click += new EventHandler(ButtonOk_Click);
        }

        private void FillListView()
        {
            this.ListView.Clear();

            // The order of these five groups matters: CommandImageIndex's result is used below
            // both as the image and as the position in Groups, so an index from 0 to 4 picks these
            // groups in insertion order.
            List<string> caGroups = new List<string>();
            caGroups.Add("Key Presses");
            caGroups.Add("Macros");
            caGroups.Add("Advanced Commands");
            caGroups.Add("Temporal Commands");
            caGroups.Add("Cycle Commands");

            // Insert the groups
            foreach (string group in caGroups)
            {
                this.ListView.Groups.Add(new ListViewGroup(group));
            }

            // The in-use set comes from ProfileOperations and not from m_usedCommands; a command
            // is listed only when its Guid is absent from it.
            List<Guid> torvavoUsedCommands = ProfileOperations.UsedCommandGuids();

            // Add the commands that are not in use
            foreach (Base child in m_commandlist)
            {
                // Children that are not Command nodes are skipped.
                Command command = child as Command;
                if (command != null)
                {
                    if (!torvavoUsedCommands.Contains(command.Guid))
                    {
                        // create a new list view item
                        ListViewItem lvi = new ListViewItem();
                        lvi.Tag = command;
                        lvi.Text = command.Name;
                        lvi.ImageIndex = CommandImageIndex(command);
                        lvi.Group = this.ListView.Groups[lvi.ImageIndex];
                        // Add to the list view.
                        this.ListView.Items.Add(lvi);
                    }
                }
            }
        }

        private void ButtonDeleteSelected_Click(object sender, EventArgs e)
        {
            if (this.ListView.SelectedItems.Count > 0)
            {
                // Selected items tagged with a Command are queued first and removed from the view
                // in a second loop, so SelectedItems is not changed while it is being enumerated.
                foreach (ListViewItem lvi in this.ListView.SelectedItems)
                {
                    if (lvi.Tag is Command)
                    {
                        m_delmes.Add(lvi);
                    }
                }
                foreach (ListViewItem lvi in m_delmes)
                {
                    this.ListView.Items.Remove(lvi);
                }
            }
        }

        private void ButtonDeleteAll_Click(object sender, EventArgs e)
        {
            // Same two-pass pattern as the selected case, run over every item in the view.
            foreach (ListViewItem lvi in this.ListView.Items)
            {
                if (lvi.Tag is Command)
                {
                    m_delmes.Add(lvi);
                }
            }
            foreach (ListViewItem lvi in m_delmes)
            {
                this.ListView.Items.Remove(lvi);
            }
        }

        private void ButtonOk_Click(object sender, EventArgs e)
        {
            // Only queued items holding a Command are touched; each one is unlinked by setting its
            // Parent to null.
            foreach (ListViewItem lvi in this.m_delmes)
            {
                Command command = lvi.Tag as Command;
                if (command != null)
                {
                    command.Parent = null;
                }
            }
            // One notification covers all removals, and it is raised even when nothing was queued.
            this.Notifications.CallDataChanged(this.m_commandlist);
            this.Close();
        }

        /// <summary>
        /// Example: a simple CommandAction whose make block plays regularly gives 0; a non-simple
        /// CommandAction gives 2; a simple one with no make block falls through to the type checks
        /// and ends at 3 unless it is a cycle or temporal command.
        /// </summary>
        private static int CommandImageIndex(Command command)
        {
            // Default for any command that none of the checks below matches.
            int iImageIndex = 3;

            CommandAction action = command as CommandAction;

            if (action != null)
            {
                if (CommandOperations.IsSimpleCommand(action))
                {
                    // There should only be one and it should be a key press action block.
                    foreach (Base child in command)
                    {
                        ActionBlock block = child as ActionBlock;
                        if (block != null && block.BlockType == ActionBlock.EnumBlockType.BlockMake)
                        {
                            // Regular playback gives 0, any other playback gives 1.
                            return block.PlaybackType == ActionBlock.EnumPlaybackType.PlayRegular ? 0 : 1;
                        }
                    }
                }
                else
                {
                    return 2;
                }
            }

            if (command is CommandCycle)
            {
                return 3;
            }
            else if (command is CommandTemporal)
            {
                return 4;
            }

            return iImageIndex;
        }

        /// <summary>
        /// Collects command Guids referenced by a node: ShiftCommand children of a Shift, band
        /// commands and Up/Down directionals of an axis, and band commands of buttons and hats; a
        /// ministick recurses into its children. It returns Continue in every case, so an
        /// enumeration keeps going.
        /// </summary>
        private EnumNodesState FindCommandsInShiftsAndBands(Base node)
        {
            if (node is Shift)
            {
                foreach (Base child in node)
                {
                    ShiftCommand shiftCommand = child as ShiftCommand;
                    if (shiftCommand != null)
                    {
                        if (!m_usedCommands.ContainsKey(shiftCommand.Command))
                        {
                            m_usedCommands.Add(shiftCommand.Command, this.m_int++);
                        }
                    }
                }
            }
            else if (node is ControlMiniStick)
            {
                foreach (Base child in node)
                {
                    FindCommandsInShiftsAndBands(child);
                }
            }
            else if (node is ControlAxis)
            {
                EnumRoleBands(node);

                Directional directional = node.FindChild(Directional.StaticTag) as Directional;
                if (directional != null)
                {
                    // Guid.Empty marks an unassigned direction and is not recorded.
                    if (directional.Up != Guid.Empty && !m_usedCommands.ContainsKey(directional.Up))
                    {
                        m_usedCommands.Add(directional.Up, this.m_int++);
                    }
                    if (directional.Down != Guid.Empty && !m_usedCommands.ContainsKey(directional.Down))
                    {
                        m_usedCommands.Add(directional.Down, this.m_int++);
                    }

                }
            }
            else if (node is ControlButton)
            {
                EnumRoleBands(node);
            }
            else if (node is ControlHat)
            {
                EnumRoleBands(node);
            }

            return EnumNodesState.Continue;
        }

        /// <summary>
        /// Walks the node's "bands/band" path and calls EnumStartBand for each match.
        /// </summary>
        private void EnumRoleBands(Base node)
        {
            EnumBands.Enum(node, EnumStartBand, "bands/band");
        }

        /// <summary>
        /// Records a band's command Guid once; nodes that are not Band are ignored.
        /// </summary>
        private EnumNodesState EnumStartBand(Base node)
        {
            Band band = node as Band;

            if ((band != null) && (!m_usedCommands.ContainsKey(band.Command)))
            {
                m_usedCommands.Add(band.Command, m_int++);
            }

            return EnumNodesState.Continue;
        }

        private EnumNodesState FindCommandsInOtherCommands(Base node)
        {
            return EnumNodesState.Continue;        
        }
        #region Properties
        /// <summary>
        /// Created on first use and reused for every later band walk.
        /// </summary>
        private EnumNodes EnumBands
        {
            get
            {
                if (m_enumBands == null)
                {
                    m_enumBands = new EnumNodes();
                }

                return m_enumBands;
            }
        }
        
        #endregion // Properties

    }
}
