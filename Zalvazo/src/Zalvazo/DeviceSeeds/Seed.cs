using System;
using System.Collections.Generic;

using BraveRia;
using BraveRia.Schema.SD;

namespace Zalvazo.DeviceSeeds
{
    /// <summary>
    /// A seed pairs one default controller definition with the profile and command list it came
    /// from, and it sorts by the controller's display text.
    /// </summary>
    public class Seed : IComparable
    {
        public Seed(Profile profile, Controller controller, CommandList commandList)
        {
            m_profile = profile;
            m_controller = controller;
            m_commandList = commandList;
        }

        public Profile Profile
        {
            get
            {
                return m_profile;
            }
        }

        public Controller Controller
        {
            get
            {
                return m_controller;
            }
        }

        public CommandList CommandList
        {
            get
            {
                return m_commandList;
            }
        }

        public Guid Guid
        {
            get
            {
                return m_controller.Guid;
            }
        }

        public override string ToString()
        {
            return m_controller.ToString();
        }


        /// <summary>
        /// This merges this seed's controller into the given profile tree and returns the
        /// controller that now lives there, whether it was found already or newly cloned.
        /// </summary>
        public Controller AddTo(Base profile)
        {
            // Retrieve The controller list!
            ControllerList controllerList = profile.FindChildRecursive(ControllerList.StaticTag) as ControllerList;
            // When the profile has no controller list, a new one is made with Save off, so merging
            // a seed doesn't write an empty list on its own.
            if (controllerList == null)
            {
                controllerList = new ControllerList(profile);
                controllerList.Save = false;
            }

            // Check to see if we have a controller available in that list.
            Controller destController = null;

            // Iterate through the controller list and find out the controller is available.
            foreach (Base node in controllerList)
            {
                // Found a controller
                Controller cont = node as Controller;
                if (cont != null)
                {
                    // If GUID's match.
                    if (this.m_controller.Guid == cont.Guid)
                    {
                        // The first controller with the same Guid is the one that gets used, and
                        // any later duplicates are left as they are.
                        destController = cont;
                        break;
                    }
                }
            }

            // If the destination controller has not been discovered. We need to copy it.
            if (destController == null)
            {
                // Clone a controller into one we need.
                destController = this.m_controller.Clone(controllerList) as Controller;
                // A cloned default is marked not to save, the same as a list made above.
                destController.Save = false;


                // If there are any shifts, then we need to ensure they are created properly.
                ShiftList destShiftList = destController.FindChild(ShiftList.StaticTag) as ShiftList;
                if (destShiftList != null)
                {
                    Shift shift;

                    // Seed all shift guids, because we will likely have two controllers with the same shift guids if we don't
                    Guid newGuid = Guid.NewGuid();
                    Guid oldGuid = Guid.Empty;
                    Dictionary<Guid, Guid> guidMap = new Dictionary<Guid, Guid>();

                    foreach (Base destShift in destShiftList)
                    {
                        if (destShift is Shift)
                        {
                            shift = destShift as Shift;

                            // Every shift in the list gets a new Guid. Its old Guid is
                            // kept, so every shift that falls back to it can be pointed at the new
                            // one. This way two copies of one definition never share a shift Guid.
                            oldGuid = shift.Guid;
                            newGuid = Guid.NewGuid();
                            guidMap[oldGuid] = newGuid;
                            shift.Guid = newGuid;
                        }
                    }

                    // Make sure all fallback references to shifts are turned into the new Guids
                    foreach (Base destShift in destShiftList)
                    {
                        shift = destShift as Shift;
                        if (shift == null)
                        {
                            continue;
                        }

                        foreach (KeyValuePair<Guid, Guid> pair in guidMap)
                        {
                            if (shift.Fallback == pair.Key)
                            {
                                shift.Fallback = pair.Value;
                                break;
                            }
                        }
                    }
                }
            }
            else
            {
                // We can't add a new controller, but we can add members into it!
                Seeds.AddMembers(this.m_controller, destController);
            }

            // The result can be the existing controller with the seed's members merged in, so
            // callers must not take it to be a fresh copy.
            return destController;

        }

        /// <summary>
        /// Anything that is not a Seed, null included, returns 1 and sorts before this seed.
        /// </summary>
        public int CompareTo(Object obj)
        {
            int value = 1;
            Seed tObj = obj as Seed;
            if (tObj != null)
            {
                string str = tObj.ToString();
                // The ordinal comparison is case-sensitive and ignores culture, so "Zeta" sorts
                // before "alpha".
                return string.Compare(ToString(), str, StringComparison.Ordinal);
            }

            return value;
        }

        private Profile m_profile;
        private Controller m_controller;
        private CommandList m_commandList;

    }
}
