using System.IO;
using System.Reflection;
using System.Collections.Generic;

namespace Zalvazo.Interfaces
{
    /// <summary>When Views are used the file will be loaded from the resources of the the interface DLL.
    /// 
    /// When DLLs are not used (eg Interfaces within Profiler) this class will be used instead to rout to the
    /// main applications resource files!
    /// </summary>
    public class ViewInterface : IGetStreamData
    {
        private Assembly aAsm;
        private string sPath;

        public ViewInterface(Assembly asm, string path)
        {
            aAsm = asm;
            sPath = path;
        }

        /// <summary>
        /// True when any manifest resource name starts with the configured path, ignoring case.
        /// </summary>
        public bool IsValidResource
        {
            get
            {
                foreach (string file in aAsm.GetManifestResourceNames())
                {
                    if (file.StartsWith(sPath, System.StringComparison.InvariantCultureIgnoreCase))
                    {
                        return true;
                    }
                }
                return false;
            }
        }


        /// <summary>
        /// Returns null when no resource matches, so callers must check the result.
        /// </summary>
        public Stream OpenStream(string fileName)
        {
            Stream stm = null;
            string path = sPath;
            ResolveResourceString(ref path, ref fileName);
            foreach (string file in aAsm.GetManifestResourceNames())
            {
                // Substring skips the path plus one character for the dot separator. For example,
                // path "A.Views" with file "A.Views.x.png" compares "x.png".
                if (file.StartsWith(path, System.StringComparison.InvariantCultureIgnoreCase) &&
                    (file.Substring(path.Length + 1).Equals(fileName, System.StringComparison.InvariantCultureIgnoreCase)))
                {
                    stm = aAsm.GetManifestResourceStream(file);
                    break;
                }
            }
            return stm;
        }

        /// <summary>
        /// Turns a relative name into a dotted resource path. For example, path "A.Views" and
        /// "../Img/x.png" become path "A.Img" and fileName "x.png". Names without a separator
        /// return false and leave both values unchanged.
        /// </summary>
        private bool ResolveResourceString(ref string path, ref string fileName)
        {
            string[] fileNames = fileName.Split(new char[] { '\\', '/' });
            if (fileNames.Length <= 1)
            {
                return false;
            }
            List<string> paths = new List<string>(path.Split(new char[]{'.'}));
            // Set fileName to just the filename
            fileName = fileNames[fileNames.Length - 1];
            // Go through the path looking for .. or specific folder names
            for (int i = 0; i < fileNames.Length - 1; i++)
            {
                if (fileNames[i].Equals(".."))
                {
                    // A ".." with no segments left is ignored instead of failing.
                    if (paths.Count > 0)
                    {
                        paths.RemoveAt(paths.Count - 1);
                    }
                }
                else
                {
                    paths.Add(fileNames[i]);
                }
            }
            // Update path
            path = string.Empty;
            foreach (string newPath in paths)
            {
                path += newPath + ".";
            }
            path = path.TrimEnd(new char[] { '.' });
            return true;
        }
    }
}
