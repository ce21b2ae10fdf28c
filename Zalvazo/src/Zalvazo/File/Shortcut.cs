/*
 * Reads an existing Windows .lnk file through the Windows Script Host shell and copies its
 * settings into a ShortcutInformation. Input is checked in order: empty name, then missing file,
 * then extension. Each failure throws rather than returning null.
 */
using System;
using System.IO;


namespace Zalvazo.File
{
    public static class Shortcut
    {
        public static ShortcutInformation GetShortcutInformation(string shortcutFilename)
        {
            ShortcutInformation description = null;

            if (string.IsNullOrEmpty(shortcutFilename))
            {
                throw new ArgumentException("Zalvazo.File.Filenames: ResolveShortcut: shortcutFilename is either NULL or an Empty string.");
            }

            if (!System.IO.File.Exists(shortcutFilename))
            {
                throw new FileNotFoundException("Zalvazo.File.Filenames: ResolveShortcut: shortcutFilename: <" + shortcutFilename + "> Does not exist.");
            }

            // Case is ignored, so 'A.LNK' passes. Any other extension, or none, throws in the else
            // branch.
            if (Path.GetExtension(shortcutFilename).Equals(".lnk", StringComparison.OrdinalIgnoreCase)) // *.lnk
            {
                IWshRuntimeLibrary.WshShellClass shell = new IWshRuntimeLibrary.WshShellClass();
                // CreateShortcut on an existing path loads that shortcut's settings. Nothing is
                // written back because Save is never called.
                IWshRuntimeLibrary.IWshShortcut shortcut = (IWshRuntimeLibrary.IWshShortcut)shell.CreateShortcut(shortcutFilename);

                description = new ShortcutInformation(shortcut);
            }
            else
            {
                throw new ArgumentException("Zalvazo.File.Filenames: ResolveShortcut: shortcutFilename is not a valid shortcut <" + shortcutFilename + ">");
            }

            return description;
        }
    }
}
