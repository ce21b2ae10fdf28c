using System.Drawing;

namespace Zalvazo.Properties
{
    /// <summary>
    /// The profiler's menu images. Their artwork is not in the source, so they are blank
    /// placeholders of menu-icon size.
    /// </summary>
    internal class Resources
    {
        internal static Bitmap Folder { get { return new Bitmap(16, 16); } }
        internal static Bitmap Dot { get { return new Bitmap(16, 16); } }
    }
}
