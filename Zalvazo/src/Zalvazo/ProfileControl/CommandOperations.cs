/*
 * Static helpers that inspect and reshape a CommandAction, whose children may include ActionBlock
 * items that in turn hold Action items. GetEventType classifies a single action as a press, a
 * release or neither. SimplifyBlock relies on it both to validate BlockMake blocks and to choose
 * which actions to remove. IsSimpleCommand and IsTimedCommand only read the tree, while
 * SimplifyBlock changes it in place, and only after its validation pass over every block has
 * succeeded.
 */
using System;
using System.Collections.Generic;
using BraveRia;
using BraveRia.Schema.SD;
using Action = BraveRia.Schema.SD.Action;

namespace Zalvazo.ProfileControl
{
    public static class CommandOperations
    {
        /// <summary>
        /// Classification returned by GetEventType; None marks actions that count as neither a
        /// press nor a release, such as hot key actions.
        /// </summary>
        public enum EventType
        {
            Press,
            Release,
            None
        };

        /// <summary>
        /// Children that are not ActionBlock items are skipped, so an empty command counts as
        /// simple; the scan stops at the first block of any other type.
        /// </summary>
        public static bool IsSimpleCommand(CommandAction commandAction)
        {
            // A command is simple when it holds no blocks other than BlockMake.

            if (commandAction == null)
            {
                throw new ArgumentNullException("cmd");
            }


            foreach (Base aBase in commandAction)
            {
                ActionBlock aBlock = aBase as ActionBlock;
                if (aBlock != null)
                {
                    if (aBlock.BlockType != ActionBlock.EnumBlockType.BlockMake)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// The result is true when any action inside any block has a positive Time, or when no
        /// visited action has Save set, so an empty command returns true. Example: one block
        /// holding only actions with Time 0 and Save true gives false, while adding an action with
        /// Time 5 gives true.
        /// </summary>
        public static bool IsTimedCommand(CommandAction commandAction)
        {
            bool needsTiming = false;
            bool anyCopy = true;

            foreach (Base aBase in commandAction)
            {
                ActionBlock aBlock = aBase as ActionBlock;
                if (aBlock != null)
                {
                    foreach (Base base2 in aBlock)
                    {
                        Action action = base2 as Action;
                        if (action != null)
                        {
                            if (action.Save)
                            {
                                anyCopy = false;
                            }
                            if (action.Time > 0)
                            {
                                needsTiming = true;
                                // Leaves only the inner loop, so later actions in this block are
                                // not checked for Save; that cannot change the result once
                                // needsTiming is true.
                                break;
                            }
                        }
                    }
                }
            }
            return (needsTiming | anyCopy);
        }

        /// <summary>
        /// Validates the whole command before changing anything, so a false result leaves the tree
        /// untouched. Example: a BlockMake holding press A, press B, release B, release A passes
        /// and ends with only the two presses, while press A, release A, press B fails.
        /// </summary>
        public static bool SimplifyBlock(CommandAction commandAction)
        {
            List<Action> mouseClicks = new List<Action>();

            // Returns false if the command holds a press after a release in a BlockMake block,
            // or a non-empty BlockRepeat or BlockBreak block. Otherwise the release events and
            // the BlockRepeat and BlockBreak blocks are removed.

            bool success = true;
            foreach (Base aBase in commandAction)
            {
                ActionBlock block1 = aBase as ActionBlock;
                if (block1 != null)
                {
                    ActionBlock.EnumBlockType blockType = block1.BlockType;
                    switch(blockType)
                    {
                        case ActionBlock.EnumBlockType.BlockMake:
                            bool sawUpEvent = false;
                            foreach (Base base2 in block1)
                            {
                                Action action = base2 as Action;
                                if (action != null)
                                {
                                    if (GetEventType(action) == EventType.Release)
                                        sawUpEvent = true;
                                    else
                                    {
                                        // Any non-release action after a release fails, including
                                        // one that GetEventType reports as None; the outer loop
                                        // still goes on over the remaining blocks.
                                        if (sawUpEvent)
                                        {
                                            success = false;
                                            break;
                                        }
                                        mouseClicks.Add(action);
                                    }
                                }
                            }
                            break;
                        case ActionBlock.EnumBlockType.BlockRepeat:
                            // repeating blocks with content cannot be simplified
                            if (block1.NChildren > 0)
                            {
                                success = false;
                            }
                            break;
                        case ActionBlock.EnumBlockType.BlockBreak:
                            // break blocks with content cannot be simplified
                            if (block1.NChildren > 0)
                            {
                                success = false;
                            }
                            break;
                    }
                }
            }
            if (success)
            {
                // Iterates by index from the end because removing a child may shrink the children
                // list; going backwards keeps the indices still to be visited valid.
                for (int i = commandAction.NChildren - 1; i >= 0; i--)
                {
                    ActionBlock block1 = commandAction.GetChild(i) as ActionBlock;
                    if (block1 != null)
                    {
                        ActionBlock.EnumBlockType blockType = block1.BlockType;
                        switch(blockType)
                        {
                            case ActionBlock.EnumBlockType.BlockMake:
                                // remove the release events
                                for (int j = block1.NChildren - 1; j >= 0; j--)
                                {
                                    Action action1 = block1.GetChild(j) as Action;
                                    if (action1 != null)
                                    {
                                        if (GetEventType(action1) == EventType.Release)
                                        {
                                            // Setting Save to false and Parent to null is how the
                                            // release action is removed; BlockRepeat and
                                            // BlockBreak blocks, known to be empty after
                                            // validation, are removed the same way below.
                                            action1.Save = false;
                                            action1.Parent = null;
                                        }
                                    }
                                }
                                break;
                            case ActionBlock.EnumBlockType.BlockRepeat:
                                block1.Parent = null;
                                block1.Save = false;
                                break;
                            case ActionBlock.EnumBlockType.BlockBreak:
                                block1.Parent = null;
                                block1.Save = false;
                                break;
                        }
                    }
                }
            }
            return success;
        }

        /// <summary>
        /// Mouse actions with Page 1 and all hot key actions give None; otherwise a Value of
        /// exactly 1 means Press and any other Value, such as 0, means Release.
        /// </summary>
        public static EventType GetEventType(Action action)
        {
            EventType eventType = EventType.None;
            switch (action.DeviceType)
            {
                case Event.EnumDeviceType.DevMouse:
                    if (action.Page == 1)
                        eventType = EventType.None;
                    else if (action.Value == 1)
                        eventType = EventType.Press;
                    else eventType = EventType.Release;
                    break;
                case Event.EnumDeviceType.DevHotKey:
                    eventType = EventType.None;
                    break;
                default:
                    if (action.Value == 1)
                        eventType = EventType.Press;
                    else eventType = EventType.Release;
                    break;
            }
            return eventType;
        }
    }
}
