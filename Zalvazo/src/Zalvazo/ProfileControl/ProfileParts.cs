using System.Collections.Generic;
using BraveRia.Schema.SD;
using Zalvazo.DeviceSeeds;

namespace Zalvazo.ProfileControl
{
    /// <summary>
    /// The profile being edited and its selected shift state, with the lists the profile
    /// operations work on.
    /// </summary>
    public class ProfileParts
    {
        private static readonly ProfileParts s_instance = new ProfileParts();
        private List<FoundInterface> m_controlList = new List<FoundInterface>();

        public static ProfileParts Instance
        {
            get { return s_instance; }
        }

        public Profile Profile { get; set; }

        public Shift ShiftState { get; set; }

        public CommandList CommandList
        {
            get { return Profile == null ? null : FindCommandList(Profile); }
        }

        public BlastList BlastList
        {
            get { return Profile == null ? null : Profile.FindChildRecursive(BlastList.StaticTag) as BlastList; }
        }

        public List<FoundInterface> ControlList
        {
            get { return m_controlList; }
        }

        public CommandList CurrentSeedCommandList
        {
            get { return Seeds.Instance.CurSeed.CommandList; }
        }

        /// <summary>
        /// A profile without commands gets an empty command list, saved with the commands added to it.
        /// </summary>
        public static CommandList FindCommandList(Profile profile)
        {
            CommandList list = profile.FindChildRecursive(CommandList.StaticTag) as CommandList;
            if (list == null)
            {
                list = CommandList.CreateNode(profile);
                list.Save = true;
            }
            return list;
        }
    }
}
