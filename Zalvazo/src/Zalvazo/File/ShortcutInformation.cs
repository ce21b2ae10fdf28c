/*
 * Holds a Windows shortcut's settings as plain properties, so one can be read from an
 * IWshShortcut, changed and written out again. The copying constructor takes each field from a
 * loaded shortcut, while the empty one only sets WindowStyle. SetupDirectoryInfo fills the target,
 * icon and link path for a shortcut to a folder. CreateShortcut then saves a .lnk at FullName.
 */
using System;
using System.IO;
using IWshRuntimeLibrary;

namespace Zalvazo.File
{
    public sealed class ShortcutInformation
    {
        public ShortcutInformation(IWshShortcut shortcut)
        {
            Arguments = shortcut.Arguments;
            Description = shortcut.Description;
            FullName = shortcut.FullName;
            Hotkey = shortcut.Hotkey;
            IconLocation = shortcut.IconLocation;
            TargetPath = shortcut.TargetPath;
            WindowStyle = shortcut.WindowStyle;
            WorkingDirectory = shortcut.WorkingDirectory;
        }

        public ShortcutInformation()
        {
            // 1 is the normal window style, used when no shortcut was read.
            WindowStyle = 1;
        }

        public string Arguments
        {
            get;
            set;
        }

        public string Description
        {
            get;
            set;
        }

        public string FullName
        {
            get;
            set;
        }

        public string Hotkey
        {
            get;
            set;
        }

        public string IconLocation
        {
            get;
            set;
        }

        public string TargetPath
        {
            get;
            set;
        }

        public int WindowStyle
        {
            get;
            set;
        }

        public string WorkingDirectory
        {
            get;
            set;
        }

        /// <summary>
        /// FullName is the shortcut's file, ".lnk" included, as a shortcut read back gives it.
        /// </summary>
        public void CreateShortcut()
        {
            WshShellClass wshShell = new WshShellClass();
            IWshShortcut shortcut = wshShell.CreateShortcut(FullName) as IWshShortcut;
            shortcut.Arguments = Arguments;
            shortcut.Description = Description;
            shortcut.IconLocation = IconLocation;
            shortcut.TargetPath = TargetPath;
            shortcut.WindowStyle = WindowStyle;
            shortcut.WorkingDirectory = WorkingDirectory;
            // Save writes the shortcut file to FullName.
            shortcut.Save();
        }

        public void SetupDirectoryInfo(string dir, string linkDir)
        {
            TargetPath = dir;
            // The "path,index" form with no path selects icon index 0.
            IconLocation = ",0";

            // The last path segment names the link: dir 'C:\Data\Logs' with linkDir 'D:\Links'
            // gives 'D:\Links\Logs.lnk'. A dir ending in a separator leaves an empty last part,
            // which gives a file named just '.lnk'.
            string[] parts = dir.Split(Path.DirectorySeparatorChar);
            FullName = linkDir + Path.DirectorySeparatorChar + parts[parts.Length - 1] + ".lnk";
        }
    }
}
