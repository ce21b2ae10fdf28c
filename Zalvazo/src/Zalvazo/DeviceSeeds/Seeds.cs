using BraveRia;
using BraveRia.Schema.SD;

namespace Zalvazo.DeviceSeeds
{
    /// <summary>
    /// The seed of the device being edited. Until one is chosen it is an empty seed with no
    /// command list.
    /// </summary>
    public class Seeds
    {
        private static readonly Seeds s_instance = new Seeds();

        public static Seeds Instance
        {
            get { return s_instance; }
        }

        public Seed CurSeed { get; set; } = new Seed(null, null, null);

        /// <summary>
        /// Copies the members of source that destination lacks (by Guid) into destination.
        /// </summary>
        public static void AddMembers(Controller source, Controller destination)
        {
            foreach (Base node in source)
            {
                Member member = node as Member;
                if (member != null && destination.FindChild(delegate(Base b) { return b is Member && ((Member)b).Guid == member.Guid; }) == null)
                {
                    member.Clone(destination);
                }
            }
        }
    }
}
