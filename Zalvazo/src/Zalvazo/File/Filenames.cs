/*
 * Builds a controller .dll path under Folders.Controllers from either a name or a Guid.
 */
using System;
using System.IO;

namespace Zalvazo.File
{
    public static class Filenames
    {
        public static String MakeDeviceDLLFilename(Guid guid)
        {
            // Hyphens become underscores before the name is built.
            return MakeDeviceDLLFilename(guid.ToString().Replace('-', '_'));
        }

        public static String MakeDeviceDLLFilename(String name)
        {
            return Folders.Controllers + name + ".dll";
        }
    }
}
