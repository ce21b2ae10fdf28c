using System;
using System.Collections.Generic;
using Zalvazo.ProfileEvents;
using Zalvazo.CustomArgs;
using Zalvazo.Helpers;
using BraveRia.Schema.SD;
using BraveRia;
using Zalvazo.DeviceSeeds;

namespace Zalvazo.ProfileControl
{
    /// <summary>
    /// Utility class to assist with profile operations in common code.
    /// </summary>
    public static class ProfileOperations
    {
        private static readonly object PADLOCK = new object();
        private static volatile UsedCommands m_instance = null;

        /// <summary>
        /// Define the size for previewing images in the application.
        /// </summary>
        public static System.Drawing.Size PreferedBlastImageSize = new System.Drawing.Size(97, 72);

        /// <summary>
        /// Class which holds the used guids.
        /// </summary>
        public class UsedCommands
        {
            private EnumNodes m_enumBands = null;
            private System.Collections.Generic.List<System.Guid> m_usedCommands = new System.Collections.Generic.List<Guid>();

            /// <summary>
            /// Singleton instance
            /// </summary>
            public static UsedCommands Instance
            {
                get
                {
                    if (m_instance == null)
                    {
                        lock (PADLOCK)
                        {
                            // The null check is not repeated inside the lock, so two threads that
                            // both see null can each build an instance and the last one written
                            // wins; callers that cached the first instance would then hold a
                            // different used-command list.
                            m_instance = new UsedCommands();
                        }
                    }
                    return m_instance;
                }
            }

            /// <summary>
            /// Band enumerator
            /// </summary>
            public EnumNodes EnumBands
            {
                get
                {
                    if (m_enumBands == null)
                        m_enumBands = new EnumNodes();
                    return m_enumBands;
                }
            }

            /// <summary>
            /// Holds a list of the commands used
            /// </summary>
            public List<Guid> UsedCommandGuids { get { return m_usedCommands; } }
        }

        /// <summary>
        /// Detect shift state clash: 1 or more shift states will clash with another; control assignments to mouse might not be mouse
        /// </summary>
        /// <param name="shiftList">shift list</param>
        /// <returns>true for any clash</returns>
        public static bool ShiftStateClash(BraveRia.Base shiftList)
        {
            bool bClash = false;
            foreach (BraveRia.Base node in shiftList)
            {
                BraveRia.Schema.SD.Shift shift = node as BraveRia.Schema.SD.Shift;

                if(shift != null)
                {
                    // Returns as soon as any shift has a clash on either axis; bClash is never
                    // set, so reaching the end always means no clash was found.
                    if(AxisClash(shift, BraveRia.Schema.SD.PersistRole.EnumRoleType.RoleMouseX))
                    {
                        return true;
                    }
                    if (AxisClash(shift, BraveRia.Schema.SD.PersistRole.EnumRoleType.RoleMouseY))
                    {
                        return true;
                    }
                }
            }

            return bClash;
        }

        /// <summary>
        /// Detect axis role clash: >1 controls have mouseAxis assigned
        /// </summary>
        /// <param name="shift">shift node</param>
        /// <param name="mouseAxis">mouse axis</param>
        /// <returns>true for clash</returns>
        public static bool AxisClash(BraveRia.Schema.SD.Shift shift, BraveRia.Schema.SD.PersistRole.EnumRoleType mouseAxis)
        {
            bool bClash = false;

            try
            {
                // The return value is ignored; only the InvalidOperationException raised for a
                // second match matters. An ArgumentException for a non-mouse role is not caught
                // and reaches the caller.
                GetControlAssignedToMouseAxis(shift, mouseAxis);
            }
            catch (System.InvalidOperationException)
            {
                bClash = true;
            }

            return bClash;
        }

        /// <summary>
        /// get control that is assigned to mouse x or mouse Y
        /// </summary>
        /// <param name="shiftState"></param>
        /// <param name="mouseAxis"></param>
        /// <returns></returns>
        public static BraveRia.Schema.SD.ControlProgrammable GetControlAssignedToMouseAxis(BraveRia.Schema.SD.Shift shiftState, BraveRia.Schema.SD.PersistRole.EnumRoleType mouseAxis)
        {
            BraveRia.Schema.SD.ControlProgrammable controlAssigned = null;

            // RoleMouse is accepted as well as X and Y, although the message names only the two
            // single axes. Any other role throws before the controls are scanned.
            if ((mouseAxis != BraveRia.Schema.SD.PersistRole.EnumRoleType.RoleMouseX) &&
                (mouseAxis != BraveRia.Schema.SD.PersistRole.EnumRoleType.RoleMouseY) &&
                (mouseAxis != BraveRia.Schema.SD.PersistRole.EnumRoleType.RoleMouse))
            {
                throw new System.ArgumentException("Zalvazo.ProfileControl.ProfileOperations.AxisClash: mouseAxis role not set to RoleMouseX or RoleMouseY");
            }

            foreach (BraveRia.Base node in shiftState.Controls)
            {
                if (node is BraveRia.Schema.SD.ControlAxis)
                {
                    BraveRia.Schema.SD.ControlAxis axis = node as BraveRia.Schema.SD.ControlAxis;
                    BraveRia.Schema.SD.ControlProgrammable control;

                    // If the control is assigned to a physical mouse axis then
                    // it will have a fallback role not a role type.
                    if (axis.RoleType == BraveRia.Schema.SD.PersistRole.EnumRoleType.RoleFallback)
                    {
                        control = axis.RoleFallbackEndPoint;
                    }
                    else
                    {
                        control = axis.RoleProgramming;
                    }

                    if (control != null && mouseAxis == control.RoleType)
                    {
                        if (controlAssigned != null)
                        {
                            // A second control with the same mouse role is reported by throwing;
                            // AxisClash relies on this exception to detect the clash, so returning
                            // early here would hide it.
                            throw new System.InvalidOperationException("Zalvazo.ProfileControl.ProfileOperations.GetControlAssignedToMouseAxis: More than one control assigned to " + mouseAxis);
                        }

                        controlAssigned = control;
                    }
                }
                else if (node is BraveRia.Schema.SD.ControlHat)
                {
                    BraveRia.Schema.SD.ControlHat hat = node as BraveRia.Schema.SD.ControlHat;
                    BraveRia.Schema.SD.ControlProgrammable control;

                    // If the control is assigned to a physical mouse axis then
                    // it will have a fallback role not a role type.
                    if (hat.RoleType == BraveRia.Schema.SD.PersistRole.EnumRoleType.RoleFallback)
                    {
                        control = hat.RoleFallbackEndPoint;
                    }
                    else
                    {
                        control = hat.RoleProgramming;
                    }

                    if (control != null && mouseAxis == control.RoleType)
                    {
                        if (controlAssigned != null)
                        {
                            // Axes and hats share one result, so an axis and a hat both holding
                            // the role also count as a clash.
                            throw new System.InvalidOperationException("Zalvazo.ProfileControl.ProfileOperations.GetControlAssignedToMouseAxis: More than one control assigned to " + mouseAxis);
                        }

                        controlAssigned = control;
                    }
                }
            }
            return controlAssigned;
        }

        /// <summary>
        /// Assign control id to mouse axis
        /// </summary>
        /// <param name="controlId">control hid id</param>
        /// <param name="role">mouse axis role</param>
        public static void AssignMouse(uint controlId, BraveRia.Schema.SD.PersistRole.EnumRoleType role)
        {
            // Any control already holding the requested role is moved to RoleBands first, so that
            // after assignment only one control holds it and GetControlAssignedToMouseAxis does
            // not throw.
            UnassignMouse(role);

            switch (role)
            {
                // The combined role and the single-axis roles cannot coexist: assigning RoleMouse
                // clears both single axes, and assigning either axis clears RoleMouse.
                case BraveRia.Schema.SD.PersistRole.EnumRoleType.RoleMouse:
                    UnassignMouse(BraveRia.Schema.SD.PersistRole.EnumRoleType.RoleMouseX);
                    UnassignMouse(BraveRia.Schema.SD.PersistRole.EnumRoleType.RoleMouseY);
                    break;
                case BraveRia.Schema.SD.PersistRole.EnumRoleType.RoleMouseX:
                case BraveRia.Schema.SD.PersistRole.EnumRoleType.RoleMouseY:
                    UnassignMouse(BraveRia.Schema.SD.PersistRole.EnumRoleType.RoleMouse);
                    break;
            }

            // A control id of zero only clears the role, leaving no control assigned to it.
            if (controlId > 0)
            {
                BraveRia.Schema.SD.ControlProgrammable control = ProfileOperations.FindControl(controlId);

                if (control != null)
                {
                    SetControlRole(control, role);
                }
            }
        }

        /// <summary>
        /// Unassign (fallback unused) control with current mouse axis role
        /// </summary>
        /// <param name="role"></param>
        public static void UnassignMouse(BraveRia.Schema.SD.PersistRole.EnumRoleType role)
        {
            // Throws InvalidOperationException if the current shift already has more than one
            // control with this role, so a clashing profile cannot be unassigned through this
            // path.
            BraveRia.Schema.SD.ControlProgrammable controlAssigned = ProfileOperations.GetControlAssignedToMouseAxis(ProfileParts.Instance.ShiftState, role);

            if (controlAssigned != null)
            {
                // Unassigned controls go back to RoleBands, not to RoleFallback or
                // RoleUnprogrammed.
                SetControlRole(controlAssigned, BraveRia.Schema.SD.PersistRole.EnumRoleType.RoleBands);
            }
        }

        /// <summary>
        /// Updates the sensitivity value for the mouse
        /// </summary>
        /// <param name="role">role type</param>
        /// <param name="value">sensitivity</param>
        public static void UpdateMouseSensitivityValue(BraveRia.Schema.SD.PersistRole.EnumRoleType role, uint value)
        {
            // With no control holding the role this returns quietly, but a role other than the
            // three mouse roles throws ArgumentException here, before the default case below is
            // reached.
            BraveRia.Schema.SD.ControlProgrammable controlAssigned = ProfileOperations.GetControlAssignedToMouseAxis(ProfileParts.Instance.ShiftState, role);

            if (controlAssigned == null)
            {
                return;
            }

            switch (role)
            {
                case BraveRia.Schema.SD.PersistRole.EnumRoleType.RoleMouseX:
                    BraveRia.Schema.SD.MouseX roleX = controlAssigned.FindChild(BraveRia.Schema.SD.MouseX.StaticTag) as BraveRia.Schema.SD.MouseX;
                    if (roleX != null)
                    {
                        roleX.SetSensivity(value);
                    }
                    break;
                case BraveRia.Schema.SD.PersistRole.EnumRoleType.RoleMouseY:
                    BraveRia.Schema.SD.MouseY roleY = controlAssigned.FindChild(BraveRia.Schema.SD.MouseY.StaticTag) as BraveRia.Schema.SD.MouseY;
                    if (roleY != null)
                    {
                        roleY.SetSensivity(value);
                    }
                    break;
                case BraveRia.Schema.SD.PersistRole.EnumRoleType.RoleMouse:
                    BraveRia.Schema.SD.Mouse roleXY = controlAssigned.FindChild(BraveRia.Schema.SD.Mouse.StaticTag) as BraveRia.Schema.SD.Mouse;
                    if (roleXY != null)
                    {
                        // The combined mouse role has a single sensitivity, written to both X and
                        // Y.
                        roleXY.SetXSensivity(value);
                        roleXY.SetYSensivity(value);
                    }
                    break;
                default:
                    throw new System.ArgumentException("Zalvazo.ProfileControl.ProfileOperations.UpdateMouseSensitivityValue: mouseAxis role not set to RoleMouseX or RoleMouseY");
            }
        }

        /// <summary>
        /// Get a list of all the command guids in the current profile that are used.
        /// It only returns the uniquely used ones.
        /// </summary>
        /// <returns>List of command guids</returns>
        public static List<Guid> UsedCommandGuids()
        {
            return UsedCommandGuids(ProfileParts.Instance.Profile);
        }

        /// <summary>
        /// Case where a profile has been passed not using the current profile
        /// </summary>
        /// <param name="profile">the profile to evaluate</param>
        /// <returns>List of command guids</returns>
        public static List<Guid> UsedCommandGuids(Profile profile)
        {
            System.Collections.Generic.List<Guid> usedCommands = ProfileOperations.UsedCommands.Instance.UsedCommandGuids;
            // The shared singleton list is cleared and refilled on every call, so a list
            // previously obtained from UsedCommands.Instance.UsedCommandGuids changes under the
            // caller; the copy built below is what keeps the returned list stable.
            usedCommands.Clear();

            CommandList commandList = ProfileParts.FindCommandList(profile);

            EnumNodes enumNodes = new EnumNodes();
            // The enumeration callbacks receive only the node, so they collect results into the
            // shared singleton list rather than a local one; that is why it must be cleared first.
            enumNodes.Enum(profile, FindCommandsInShiftsAndBands, "controllers/controller/shifts/shift/assignments/*");
            // The callback for the command list always returns Continue and adds nothing, so
            // commands referenced only from other commands are not counted as used.
            enumNodes.Enum(commandList, FindCommandsInOtherCommands, "*");

            // Return a copy so that a later call, which clears the shared list, does not empty the
            // caller's result.
            List<Guid> guids = new List<Guid>();
            foreach (Guid guid in usedCommands)
            {
                guids.Add(guid);
            }

            return guids;
        }

        /// <summary>
        /// Get a list of all the command guids in the current profile that are NOT being used.
        /// </summary>
        /// <returns>List of command guids</returns>
        public static List<Guid> UnusedCommandGuids()
        {
            return UnusedCommandGuids(ProfileParts.Instance.Profile);
        }

        public static List<Guid> UnusedCommandGuids(Profile profile)
        {
            List<Guid> usedCommands = ProfileOperations.UsedCommandGuids(profile);
            List<Guid> unusedCommands = new List<Guid>();

            CommandList commandList = ProfileParts.FindCommandList(profile);
            foreach (Command command in commandList)
            {
                if (!usedCommands.Contains(command.Guid))
                {
                    unusedCommands.Add(command.Guid);
                }
            }

            return unusedCommands;
        }

        /// <summary>
        /// Finds the commands that are used in commands. Wraps and does nothing.
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        private static EnumNodesState FindCommandsInOtherCommands(Base node)
        {
            return EnumNodesState.Continue;
        }
        /// <summary>
        /// Finds the commands that are used in shifts and controls. Adds to the used command list if
        /// it doesn't already exist.
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        private static EnumNodesState FindCommandsInShiftsAndBands(Base node)
        {
            System.Collections.Generic.List<Guid> usedCommands = ProfileOperations.UsedCommands.Instance.UsedCommandGuids;

            // Deal with shifts
            if (node is BraveRia.Schema.SD.Shift)
            {
                // Only the direct ShiftCommand children of a shift are counted, and each GUID is
                // added at most once.
                foreach (BraveRia.Base child in node)
                {
                    ShiftCommand shiftCommand = child as ShiftCommand;
                    if (shiftCommand != null)
                    {
                        if (!usedCommands.Contains(shiftCommand.Command))
                        {
                            usedCommands.Add(shiftCommand.Command);
                        }
                    }
                }
            }
            // Deal with controls
            else if (node is ControlMiniStick)
            {
                foreach (BraveRia.Base child in node)
                {
                    // A mini stick carries no bands of its own here; its child controls are
                    // processed through this same method.
                    FindCommandsInShiftsAndBands(child);
                }
            }
            else if (node is ControlAxis || node is ControlMouseAxis)
            {
                // Band commands are collected into the shared list through EnumStartBand; the
                // EnumNodes object used for this is reused from the singleton.
                EnumRoleBands(node);
                
                BraveRia.Schema.SD.Directional directional = node.FindChild(BraveRia.Schema.SD.Directional.StaticTag) as BraveRia.Schema.SD.Directional;

                if (directional != null)
                {
                    // Empty directional GUIDs are skipped. Band commands are not filtered this
                    // way, so Guid.Empty can end up in the used list.
                    if (directional.Up != Guid.Empty)
                    {
                        if (!usedCommands.Contains(directional.Up))
                        {
                            usedCommands.Add(directional.Up);
                        }
                    }

                    if (directional.Down != Guid.Empty)
                    {
                        if (!usedCommands.Contains(directional.Down))
                        {
                            usedCommands.Add(directional.Down);
                        }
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
        /// Enumerates the bands of the given control node.
        /// </summary>
        /// <param name="node"></param>
        private static void EnumRoleBands(BraveRia.Base node)
        {
            UsedCommands.Instance.EnumBands.Enum(node, EnumStartBand, "bands/band");
        }
        
        /// <summary>
        /// Starts a band enumeration.
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        private static EnumNodesState EnumStartBand(BraveRia.Base node)
        {
            System.Collections.Generic.List<Guid> usedCommands = ProfileOperations.UsedCommands.Instance.UsedCommandGuids;
            
            if (node is BraveRia.Schema.SD.Band)
            {
                BraveRia.Schema.SD.Band band = node as BraveRia.Schema.SD.Band;
                if(band != null)
                {
                    // The duplicate check keeps each command GUID in the list only once, even when
                    // several bands share a command.
                    if (!usedCommands.Contains(band.Command))
                    {
                        usedCommands.Add(band.Command);
                    }
                }
            }
            return EnumNodesState.Continue;
        }

        /// <summary>
        /// Create a new command
        /// The commands Guid will be the ID to identify the command
        /// </summary>
        /// <returns></returns>
        public static BraveRia.Schema.SD.CommandAction CreateNewCommand()
        {
            BraveRia.Schema.SD.CommandAction command = BraveRia.Schema.SD.CommandAction.CreateNode(null);
            
            command.Guid = System.Guid.NewGuid();
            command.Save = true;

            CompleteCommand(command);

            return command;
        }

        /// <summary>
        /// If any of the command blocks are missing, add them in. This will
        /// be important to ensure the Radar panel renders correctly.
        /// </summary>
        /// <param name="command"></param>
        public static void CompleteCommand(Command command)
        {
            bool found_block_make = false;
            bool found_block_repeat = false;
            bool found_block_break = false;
            
            // Look through the child nodes applicable for this type of command
            for (int index = 0; index < command.NChildren; ++index)
            {
                // The direct cast throws if any child is not an ActionBlock; the null check below
                // only guards against null children.
                ActionBlock action_block = (ActionBlock)command.GetChild(index);

                if (action_block != null)
                {
                    switch (action_block.BlockType)
                    {
                        case BraveRia.Schema.SD.ActionBlock.EnumBlockType.BlockMake:
                            found_block_make = true;
                            break;

                        case BraveRia.Schema.SD.ActionBlock.EnumBlockType.BlockRepeat:
                            found_block_repeat = true;
                            break;

                        case BraveRia.Schema.SD.ActionBlock.EnumBlockType.BlockBreak:
                            found_block_break = true;
                            break;
                    }
                }
            }

            // It may already be present if it's been loaded in from file
            if (false == found_block_make)
            {
                ActionBlock block_make = BraveRia.Schema.SD.ActionBlock.CreateNode(command);
                block_make.BlockType = ActionBlock.EnumBlockType.BlockMake;
                block_make.PlaybackType = ActionBlock.EnumPlaybackType.PlayMacro;
                block_make.Save = true;    // ensure it is written for each new command
            }

            // It may already be present if it's been loaded in from file
            if (false == found_block_repeat)
            {
                ActionBlock block_repeat = BraveRia.Schema.SD.ActionBlock.CreateNode(command);
                block_repeat.BlockType = ActionBlock.EnumBlockType.BlockRepeat;
                block_repeat.PlaybackType = ActionBlock.EnumPlaybackType.PlayMacro;
                block_repeat.Save = true;    // ensure it is written for each new command
            }

            // It may already be present if it's been loaded in from file
            if (false == found_block_break)
            {
                ActionBlock block_break = BraveRia.Schema.SD.ActionBlock.CreateNode(command);
                block_break.BlockType = ActionBlock.EnumBlockType.BlockBreak;
                block_break.PlaybackType = ActionBlock.EnumPlaybackType.PlayMacro;
                block_break.Save = true;    // ensure it is written for each new command
            }
        }

        /// <summary>
        /// Transfers all of the child nodes from
        /// one command to the other
        /// </summary>
        /// <param name="toCommand">the copy destination</param>
        /// <param name="fromCommand">the copy source</param>
        public static void MoveCommandData(BraveRia.Schema.SD.CommandAction toCommand, BraveRia.Schema.SD.CommandAction fromCommand)
        {
            // Remove all of the existing content
            while (toCommand.NChildren > 0)
            {
                BraveRia.Base node = toCommand.GetChild(0);

                node.Parent = null;
                node.Save = false;
            }

            // Move over the incoming set
            while (fromCommand.NChildren > 0)
            {
                BraveRia.Base node = fromCommand.GetChild(0);
                node.Parent = toCommand;
                node.Save = true;
            }

            // Tell the world that this command has changed
            ProfileEvents.EventsInstance.Events.ControlDataChange.Broadcast(new ControlDataChangeArgs(toCommand));
        }

        /// <summary>
        /// Find control, given the hidId.
        /// </summary>
        /// <param name="hidId">HID id</param>
        /// <returns>null for control not in list</returns>
        public static BraveRia.Schema.SD.ControlProgrammable FindControl(uint hidId)
        {
            BraveRia.Schema.SD.ControlProgrammable control = BraveRia.Schema.SD.ControlProgrammable.FindProgrammableControl(hidId, ProfileParts.Instance.ShiftState);

            return control;
        }

        /// <summary>
        /// Finds a command that matches the guid.
        /// </summary>
        /// <param name="commandGuid">guid of the command to find</param>
        /// <returns>command if found, null if not found</returns>
        public static BraveRia.Schema.SD.Command FindCommand(Guid commandGuid)
        {
            Command command = null;

            // The profile's own command list is searched first, so it takes precedence over the
            // current seed list when both contain the GUID.
            command = FindCommand(ProfileParts.Instance.CommandList, commandGuid);
            if (command == null)
            {
                command = FindCommand(ProfileParts.Instance.CurrentSeedCommandList, commandGuid);
            }

            return command;
        }

        /// <summary>
        /// Finds a command that matches the guid.
        /// </summary>
        /// <param name="commandGuid">guid of the command to find</param>
        /// <returns>command if found, null if not found</returns>
        public static BraveRia.Schema.SD.Command FindCommand(BraveRia.Schema.SD.CommandList commandList, Guid commandGuid)
        {
            Command command = null;

            // An empty GUID or a null list gives null without searching.
            if ((commandGuid != Guid.Empty) && (commandList != null))
            {
                command = commandList.GetCommand(commandGuid);
            }

            return command;
        }

        /// <summary>
        /// Finds a command that matches the guid.
        /// </summary>
        /// <param name="commands">List of commands</param>
        /// <param name="commandGuid">guid of the command to find</param>
        /// <returns>command if found, null if not found</returns>
        public static BraveRia.Schema.SD.Command FindCommand(System.Collections.Generic.List<BraveRia.Schema.SD.Command> commands, Guid commandGuid)
        {
            Command command = null;

            if ((commandGuid != Guid.Empty) && (commands != null))
            {
                foreach (Command loopCommand in commands)
                {
                    if (loopCommand.Guid == commandGuid)
                    {
                        command = loopCommand;
                        break;
                    }
                }
            }

            return command;
        }

        /// <summary>
        /// Check if a command is assigned to a control.
        /// </summary>
        /// <param name="commandGuid">guid of the command</param>
        /// <returns>true if the command is assigned to a control</returns>
        public static bool IsCommandAssigned(Guid commandGuid)
        {
            bool assigned = ProfileOperations.UsedCommandGuids().Contains(commandGuid);

            return assigned;
        }

        /// <summary>
        /// TryRemoveCommandFromCommandList
        /// </summary>
        /// <param name="commandGuid"></param>
        /// <returns></returns>
        public static Boolean TryRemoveCommandFromCommandList(Guid commandGuid)
        {
            return TryRemoveCommandFromCommandList(commandGuid, true);
        }

        /// <summary>
        /// TryRemoveCommandFromCommandList
        /// </summary>
        /// <param name="commandGuid"></param>
        /// <returns></returns>
        public static Boolean TryRemoveCommandFromCommandList(Guid commandGuid, bool removeCommandIcon)
        {
            return ProfileOperations.TryRemoveCommandFromCommandList(ProfileOperations.FindCommand(ProfileParts.Instance.CommandList, commandGuid), removeCommandIcon);
        }

        /// <summary>
        /// TryRemoveCommandFromCommandList
        /// </summary>
        /// <param name="command"></param>
        /// <returns></returns>
        public static Boolean TryRemoveCommandFromCommandList(Command command)
        {
            return TryRemoveCommandFromCommandList(command, true);
        }

        /// <summary>
        /// TryRemoveCommandFromCommandList
        /// </summary>
        /// <param name="command"></param>
        /// <returns></returns>
        public static Boolean TryRemoveCommandFromCommandList(Command command, bool removeCommandIcon)
        {
            Boolean success = false;

            if (command == null)
            {
                return success;
            }

            // Removal happens only when no shift, band or direction uses the command; otherwise
            // nothing changes and false is returned.
            if (false == ProfileOperations.IsCommandAssigned(command.Guid))
            {
                ProfileOperations.RemoveCommandFromCommandList(command);
                success = true;
            }

            // Once the command is removed, its image goes too, unless another command still uses
            // it; the result tells of the command alone.
            if (success && removeCommandIcon)
                TryRemoveBlastFromBlastList(command.Icon);

            return success;
        }

        /// <summary>
        /// Remove a command from the command list
        /// </summary>
        /// <param name="commandGuid"></param>
        public static Boolean RemoveCommandFromCommandList(Guid commandGuid)
        {
            return RemoveCommandFromCommandList(ProfileOperations.FindCommand(commandGuid), true);
        }

        /// <summary>
        /// Remove a command from the command list
        /// </summary>
        /// <param name="commandGuid"></param>
        public static Boolean RemoveCommandFromCommandList(Guid commandGuid, bool removeCommandIcon)
        {
            return RemoveCommandFromCommandList(ProfileOperations.FindCommand(commandGuid), removeCommandIcon);
        }

        /// <summary>
        /// Remove a command from the command list
        /// </summary>
        /// <param name="command"></param>
        public static Boolean RemoveCommandFromCommandList(Command command)
        {
            // This overload keeps the image by default, whereas the GUID overload removes it by
            // default.
            return RemoveCommandFromCommandList(command, false);
        }

        /// <summary>
        /// Remove a command from the command list
        /// </summary>
        /// <param name="command"></param>
        public static Boolean RemoveCommandFromCommandList(Command command, bool removeCommandIcon)
        {
            // A null command counts as success, and the command is detached without checking
            // whether it is still assigned.
            Boolean success = true;

            if (command == null)
            {
                return success;
            }

            // Remove this from the command list
            command.Save = false;
            // Clearing Parent detaches the command from the command list; Save false keeps it from
            // being written out.
            command.Parent = null;

            // tell the world that this command list has changed
            ProfileEvents.EventsInstance.Events.ControlDataChange.Broadcast(new ControlDataChangeArgs(ProfileParts.Instance.CommandList));

            if(removeCommandIcon)
            {
                // The command stays removed whatever the image removal returns.
                TryRemoveBlastFromBlastList(command.Icon);
            }
            
            return success;
        }

        /// <summary>
        /// For a given command guid, find its associated image.
        /// </summary>
        /// <param name="commandGuid">guid of the command</param>
        /// <returns>the image if the command was found and had an associated image or else null</returns>
        public static System.Windows.Media.Imaging.BitmapSource GetBitmapSourceAssociatedWithCommand(Guid commandGuid)
        {
            System.Drawing.Bitmap commandBitmap = ProfileOperations.GetBitmapAssociatedWithCommand(commandGuid);
            if (commandBitmap == null)
            {
                return null;
            }

            return ImageHelpers.ConvertToBitmapSource(commandBitmap);

        }

        /// <summary>
        /// For a given command guid, find its associated image.
        /// </summary>
        /// <param name="commandGuid">guid of the command</param>
        /// <returns>the image if the command was found and had an associated image or else null</returns>
        public static System.Drawing.Bitmap GetBitmapAssociatedWithCommand(Guid commandGuid)
        {
            Command command = ProfileOperations.FindCommand(commandGuid);
            if (command == null)
            {
                return null;
            }

            return GetBitmapFromBlast(command.Icon);
        }

        /// <summary>
        /// For a given blast guid, find its associated image.
        /// </summary>
        /// <param name="blastGuid">guid of the blast</param>
        /// <returns>the image if the command was found and had an associated image or else null</returns>
        public static System.Drawing.Bitmap GetBitmapFromBlast(Guid blastGuid)
        {
            if (ProfileParts.Instance.BlastList == null)
            {
                return null;
            }

            Blast blast = ProfileParts.Instance.BlastList.GetBlast(blastGuid);
            if (blast == null)
            {
                return null;
            }

            return ImageHelpers.DeserialiseBitmapFromBase64(blast.Data);
        }

        /// <summary>
        /// Save the image and assign it to a command
        /// </summary>
        /// <param name="commandGuid"></param>
        /// <param name="image"></param>
        public static void AssignImageToCommand(Guid commandGuid, System.Drawing.Bitmap image)
        {
            Guid blastGuid = ProfileOperations.AddImageToBlastList(image);

            ProfileOperations.AssignBlastToCommand(commandGuid, blastGuid);
        }

        /// <summary>
        /// Save the image and assign it to a command
        /// </summary>
        /// <param name="command"></param>
        /// <param name="image"></param>
        public static void AssignImageToCommand(BraveRia.Schema.SD.Command command, System.Drawing.Bitmap image)
        {
            Guid blastGuid = ProfileOperations.AddImageToBlastList(image);

            ProfileOperations.AssignBlastToCommand(command, blastGuid);
        }

        /// <summary>
        /// AssignCommandToControl
        /// </summary>
        /// <param name="id"></param>
        /// <param name="command"></param>
        public static void AssignCommandToControl(uint id, uint band, BraveRia.Schema.SD.Command command)
        {
            BraveRia.Schema.SD.ControlProgrammable control = ProfileOperations.FindControl(id);

            if (control != null)
            {
                control.AssignCommand(band, command, true, true);
                
                ProfileEvents.EventsInstance.Events.ControlDataChange.Broadcast(new ControlDataChangeArgs(control));
            }
        }

        /// <summary>
        /// AssignCommandToControl
        /// </summary>
        /// <param name="id"></param>
        /// <param name="direction"></param>
        /// <param name="command"></param>
        public static void AssignCommandToControl(uint id, BraveRia.Schema.SD.Directional.AxisDirection direction, BraveRia.Schema.SD.Command command)
        {
            BraveRia.Schema.SD.ControlProgrammable control = ProfileOperations.FindControl(id);

            if (control != null)
            {
                if (command == null)
                {
                    BraveRia.Schema.SD.Directional.AssignCommand(control, direction, System.Guid.Empty);
                }
                else
                {
                    BraveRia.Schema.SD.Directional.AssignCommand(control, direction, command.Guid);
                }
                control.Save = true;

                ProfileEvents.EventsInstance.Events.ControlDataChange.Broadcast(new ControlDataChangeArgs(control));
            }

        }

        /// <summary>
        /// AssignCommandToButton
        /// </summary>
        /// <param name="button"></param>
        /// <param name="command"></param>
        public static void AssignCommandToButton(BraveRia.Schema.SD.ControlButton button, BraveRia.Schema.SD.Command command)
        {
            // Throws if command is null; the directional overload instead treats null as clearing
            // the direction.
            AssignCommandToButton(button, command.Guid);
        }

        /// <summary>
        /// AssignCommandToButton
        /// </summary>
        /// <param name="hidId"></param>
        /// <param name="command"></param>
        public static void AssignCommandToButton(uint hidId, BraveRia.Schema.SD.Command command)
        {
            System.Collections.Generic.List<FoundInterface> controls = ProfileParts.Instance.ControlList;
            BraveRia.Schema.SD.Shift currentShift = ProfileParts.Instance.ShiftState;

            BraveRia.Schema.SD.ControlButton button = ProfileOperations.FindControl(hidId) as BraveRia.Schema.SD.ControlButton;

            if (button != null)
            {
                ProfileOperations.AssignCommandToButton(button, command);
            }
        }

        /// <summary>
        /// AssignCommandToButton
        /// </summary>
        /// <param name="button"></param>
        /// <param name="commandGuid"></param>
        public static void AssignCommandToButton(BraveRia.Schema.SD.ControlButton button, Guid commandGuid)
        {
            button.AssignCommand(commandGuid, true);
            ProfileEvents.EventsInstance.Events.ControlDataChange.Broadcast(new ControlDataChangeArgs(button));
        }

        /// <summary>
        /// AddCommandToCommandList
        /// </summary>
        /// <param name="command"></param>
        public static void AddCommandToCommandList(BraveRia.Schema.SD.Command command)
        {
            command.Parent = ProfileParts.Instance.CommandList;
            // An existing GUID is kept and a new one is generated only when it is empty; the
            // command is re-parented even if it already belongs to another list.
            if (command.Guid == Guid.Empty)
            {
                command.Guid = System.Guid.NewGuid();
            }
            command.Save = true;

            ProfileEvents.EventsInstance.Events.ControlDataChange.Broadcast(new ControlDataChangeArgs(command.Parent));
        }

        /// <summary>
        /// Add an image to the blast list and return its guid
        /// </summary>
        /// <param name="image"></param>
        /// <returns>the guid of the image</returns>
        public static Guid AddImageToBlastList(System.Drawing.Bitmap image)
        {
            return AddImageToBlastList(image, Guid.NewGuid());
        }

        /// <summary>
        /// Add an image to the blast list and return its guid
        /// </summary>
        /// <param name="image"></param>
        /// <returns>the guid of the image</returns>
        public static Guid AddImageToBlastList(System.Drawing.Bitmap image, Guid imageGuid)
        {
            // make sure it doesn't exist already
            if (null != ProfileOperations.FindBlast(imageGuid))
            {
                return Guid.Empty;
            }

            // assume we are good to go; a profile without images gets a blast list, saved with them
            BlastList blasts = ProfileParts.Instance.BlastList ?? BlastList.CreateNode(ProfileParts.Instance.Profile);
            blasts.Save = true;
            Blast blast = BraveRia.Schema.SD.Blast.CreateNode(blasts);

            // The image is stored as base64 text within the blast node, and GetBitmapFromBlast
            // decodes it from there.
            blast.Data = ImageHelpers.SerialiseBitmapAsBase64(image);
            blast.Guid = imageGuid;
            blast.Save = true;

            ProfileEvents.EventsInstance.Events.ControlDataChange.Broadcast(new ControlDataChangeArgs(blast));

            return blast.Guid;
        }

        /// <summary>
        /// Assigns an image to the command
        /// </summary>
        /// <param name="commandGuid"></param>
        /// <param name="blastGuid"></param>
        public static void AssignBlastToCommand(Guid commandGuid, Guid blastGuid)
        {
            AssignBlastToCommand(ProfileOperations.FindCommand(commandGuid), blastGuid);
        }

        /// <summary>
        /// Assigns an image to the command
        /// </summary>
        /// <param name="command"></param>
        /// <param name="blastGuid"></param>
        public static void AssignBlastToCommand(Command command, Guid blastGuid)
        {
            if (command == null)
            {
                return;
            }

            command.Icon = blastGuid;
            command.Save = true;

            ProfileEvents.EventsInstance.Events.ControlDataChange.Broadcast(new ControlDataChangeArgs(command));
        }

        /// <summary>
        /// rename the command
        /// </summary>
        /// <param name="commandGuid"></param>
        /// <param name="name"></param>
        public static Boolean RenameCommand(Guid commandGuid, String name)
        {
            Command command = ProfileOperations.FindCommand(commandGuid);
            if (command == null)
            {
                return false;
            }

            command.Name = name;
            ProfileEvents.EventsInstance.Events.ControlDataChange.Broadcast(new ControlDataChangeArgs(command));

            return true;
        }

        /// <summary>
        /// Removes the command from the button
        /// </summary>
        /// <param name="hidId"></param>
        public static void RemoveCommandFromButton(uint hidId)
        {
            // For buttons the band is always 1.
            ProfileOperations.RemoveCommandFromControl(ProfileOperations.FindControl(hidId) as ControlButton, 1);
        }

        /// <summary>
        /// Removes the command from the button
        /// </summary>
        /// <param name="button"></param>
        public static void RemoveCommandFromButton(BraveRia.Schema.SD.ControlButton button)
        {
            ProfileOperations.RemoveCommandFromControl(button, 1);
        }

        /// <summary>
        /// Removes the command from the control
        /// </summary>
        /// <param name="hidId"></param>
        /// <param name="band"></param>
        public static void RemoveCommandFromControl(uint hidId, uint band)
        {
            ProfileOperations.RemoveCommandFromControl(ProfileOperations.FindControl(hidId), band);
        }

        /// <summary>
        /// Removes the command from the control
        /// </summary>
        /// <param name="hidId"></param>
        /// <param name="direction"></param>
        public static void RemoveCommandFromControl(uint hidId, BraveRia.Schema.SD.Directional.AxisDirection direction)
        {
            BraveRia.Schema.SD.ControlProgrammable control = ProfileOperations.FindControl(hidId);
            if (control == null)
            {
                return;
            }

            BraveRia.Schema.SD.Directional.RemoveCommand(control, direction);
            control.Save = true;

            // tell the world something changed
            ProfileEvents.EventsInstance.Events.ControlDataChange.Broadcast(new ControlDataChangeArgs(control));
        }

        /// <summary>
        /// Removes the command from the control
        /// </summary>
        /// <param name="control"></param>
        /// <param name="band"></param>
        public static void RemoveCommandFromControl(BraveRia.Schema.SD.ControlProgrammable control, uint band)
        {
            if (control == null)
            {
                return;
            }

            // A null command clears the band.
            control.AssignCommand(band, null, false, false);
            control.Save = true;

            // tell the world something changed
            ProfileEvents.EventsInstance.Events.ControlDataChange.Broadcast(new ControlDataChangeArgs(control));
        }

        /// <summary>
        /// Removes the blast (by setting the blast id to Empty) from a given command.
        /// </summary>
        /// <param name="command">command ref</param>
        public static void RemoveBlastFromCommand(BraveRia.Schema.SD.Command command)
        {
            if (command == null)
            {
                return;
            }

            Guid blastGuid = command.Icon;
            // Only the command's reference is cleared; the blast stays in the blast list, and the
            // blastGuid saved above is not used.
            command.Icon = Guid.Empty;

            ProfileEvents.EventsInstance.Events.ControlDataChange.Broadcast(new ControlDataChangeArgs(command));
        }

        public static Boolean TryRemoveBlastFromBlastList(Guid blastGuid)
        {
            return TryRemoveBlastFromBlastList(ProfileOperations.FindBlast(blastGuid));
        }

        public static Boolean TryRemoveBlastFromBlastList(Blast blast)
        {
            if (blast == null)
            {
                return false;
            }

            Boolean success = true;
            // A blast is removed only when no command in the profile's own list refers to it; seed
            // commands are not checked.
            foreach (BraveRia.Schema.SD.Command command in ProfileParts.Instance.CommandList)
            {
                if (command.Icon == blast.Guid)
                {
                    success = false;
                    break;
                }
            }

            if (success)
            {
                blast.Save = false;
                blast.Parent = null;

                ProfileEvents.EventsInstance.Events.ControlDataChange.Broadcast(new ControlDataChangeArgs(ProfileParts.Instance.BlastList));
            }

            return success;
        }

        /// <summary>
        /// Helper to find a blast from the blast list
        /// </summary>
        /// <param name="blastGuid">guid of the blast to seek</param>
        /// <returns>the found blast or else null if not found</returns>
        public static BraveRia.Schema.SD.Blast FindBlast(Guid blastGuid)
        {
            Blast blast = null;

            // A profile without a blast list has no blast to find, as in GetBitmapFromBlast.
            if (ProfileParts.Instance.BlastList == null)
            {
                return blast;
            }

            foreach (BraveRia.Schema.SD.Blast candidateBlast in ProfileParts.Instance.BlastList)
            {
                if (candidateBlast.Guid == blastGuid)
                {
                    blast = candidateBlast;
                    break;
                }
            }

            return blast;
        }

        /// <summary>
        /// Get a list of unique buttons that are assigned for shifting.
        /// </summary>
        /// <param name="shiftList"></param>
        /// <returns></returns>
        public static List<uint> GetShiftSelectionButtonList(BraveRia.Schema.SD.ShiftList shiftList)
        {
            if (shiftList == null)
            {
                return null;
            }

            System.Collections.Generic.List<uint> usedButtonList = new System.Collections.Generic.List<uint>();
            BraveRia.Schema.SD.ButtonCombo buttonCombo;

            foreach (BraveRia.Base node in shiftList)
            {
                BraveRia.Schema.SD.Shift shift = node as BraveRia.Schema.SD.Shift;

                if (shift != null)
                {
                    // Only the first ButtonCombo found in each shift is read; buttons are
                    // collected across all shifts without duplicates.
                    buttonCombo = shift.FindChildRecursive(ButtonCombo.StaticTag) as ButtonCombo;
                    if (buttonCombo != null)
                    {
                        foreach (ButtonHid buttonHid in buttonCombo)
                        {
                            if (false == usedButtonList.Contains(buttonHid.Value))
                            {
                                usedButtonList.Add(buttonHid.Value);
                            }
                        }
                    }
                }
            }

            return usedButtonList;
        }

        /// <summary>
        /// Wrapper for getting a list of all the commands. Adds commands in the current device and the seeds.
        /// </summary>
        /// <returns></returns>
        public static System.Collections.Generic.List<Command> GetAllCommands()
        {
            // Get all the commands
            List<Command> allCommands = new List<Command>();

            // Add in the commands for this device
            CommandList commandList = ProfileParts.Instance.CommandList;
            if (commandList != null)
            {
                foreach (Command command in commandList)
                {
                    if (command != null)
                    {
                        allCommands.Add(command);
                    }
                }
            }

            // Add in the seed commands for this device
            commandList = Seeds.Instance.CurSeed.CommandList;
            if (commandList != null)
            {
                foreach (Command command in commandList)
                {
                    if (command != null)
                    {
                        allCommands.Add(command);
                    }
                }
            }

            return allCommands;
        }

        /// <summary>
        /// Wrapper function for assigning the control to unprogrammed.
        /// </summary>
        /// <param name="control"></param>
        public static void SetControlToUnprogrammed(BraveRia.Schema.SD.ControlProgrammable control)
        {
            ProfileOperations.SetControlRole(control, PersistRole.EnumRoleType.RoleUnprogrammed);
        }

        /// <summary>
        /// Wrapper function for assigning the control to Fallback.
        /// </summary>
        /// <param name="control"></param>
        public static void SetControlToFallback(BraveRia.Schema.SD.ControlProgrammable control)
        {
            ProfileOperations.SetControlRole(control, PersistRole.EnumRoleType.RoleFallback);
        }

        /// <summary>
        /// Set the role of the control. The role affects the RoleType variable.
        /// </summary>
        /// <param name="control">Control to operate on</param>
        /// <param name="role">Enum describing the role to set the control to</param>
        public static void SetControlRole(BraveRia.Schema.SD.ControlProgrammable control, PersistRole.EnumRoleType role)
        {
            // An unchanged role returns early with no event and without creating the mouse child
            // node.
            if (control.RoleType == role)
            {
                return;
            }

            control.RoleType = role;

            switch (role)
            {
                case BraveRia.Schema.SD.PersistRole.EnumRoleType.RoleMouse:
                    // The FindChild result is overwritten by the loop below, which keeps the first
                    // Mouse child found, or null if there is none.
                    BraveRia.Schema.SD.Mouse x = control.FindChild(BraveRia.Schema.SD.Mouse.StaticTag) as BraveRia.Schema.SD.Mouse;
                    foreach (BraveRia.Base child in control)
                    {
                        x = child as BraveRia.Schema.SD.Mouse;
                        if (x != null)
                        {
                            break;
                        }
                    }

                    if (x == null)
                    {
                        x = BraveRia.Schema.SD.Mouse.CreateNode(control);
                        x.Save = true;
                    }

                    ProfileEvents.EventsInstance.Events.ControlDataChange.Broadcast(new ControlDataChangeArgs(x));

                    break;
                case BraveRia.Schema.SD.PersistRole.EnumRoleType.RoleMouseX:
                    BraveRia.Schema.SD.MouseX xChild = control.FindChild(BraveRia.Schema.SD.MouseX.StaticTag) as BraveRia.Schema.SD.MouseX;
                    if (xChild == null)
                    {
                        xChild = BraveRia.Schema.SD.MouseX.CreateNode(control);

                        // set the default sensitivity to middle of range
                        xChild.Sensitivity = xChild.Sensitivity = (uint)((float)(xChild.Max - xChild.Min) / 2f) + xChild.Min;
                        xChild.Save = true;
                    }

                    ProfileEvents.EventsInstance.Events.ControlDataChange.Broadcast(new ControlDataChangeArgs(xChild));
                    break;
                case BraveRia.Schema.SD.PersistRole.EnumRoleType.RoleMouseY:
                    BraveRia.Schema.SD.MouseY yChild = control.FindChild(BraveRia.Schema.SD.MouseY.StaticTag) as BraveRia.Schema.SD.MouseY;
                    if (yChild == null)
                    {
                        yChild = BraveRia.Schema.SD.MouseY.CreateNode(control);

                        // set the default sensitivity to middle of range
                        yChild.Sensitivity = yChild.Sensitivity = (uint)((float)(yChild.Max - yChild.Min) / 2f) + yChild.Min;
                        yChild.Save = true;
                    }

                    ProfileEvents.EventsInstance.Events.ControlDataChange.Broadcast(new ControlDataChangeArgs(yChild));
                    break;
                // Every other role raises the change event on the control itself rather than on a
                // child node.
                default:
                    ProfileEvents.EventsInstance.Events.ControlDataChange.Broadcast(new ControlDataChangeArgs(control));
                    break;
            }
        }
    }
}
