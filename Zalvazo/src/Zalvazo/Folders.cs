using System;
using System.IO;

namespace Zalvazo
{
    /// <summary>
    /// Where the program finds its parts, beside the program itself. Folder names end in a
    /// separator, as Filenames and ViewHelpers join them by concatenation.
    /// </summary>
    public static class Folders
    {
        public static string Controllers
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Controllers") + Path.DirectorySeparatorChar; }
        }

        public static string Views
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Views") + Path.DirectorySeparatorChar; }
        }

        /// <summary>
        /// The profile file extension, without the dot.
        /// </summary>
        public const string Pr0fileExtension = "pr0";
    }
}
