using System;
using System.IO;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows;

namespace Zalvazo.Helpers
{
    static public class Reflection
    {
        /// <summary>
        /// Open a file stream for reading.
        /// </summary>
        /// <param name="fileName">Fully qualified path name.</param>
        /// <param name="assembly">The assembly where the file resides.</param>
        /// <returns>Null if the file couldn't be opened.</returns>
        static public Stream OpenAssemblyStream(string fileName, Assembly assembly)
        {
            Stream retStream = null;
            if (assembly != null)
            {
                string[] rscNames = assembly.GetManifestResourceNames();
                foreach (string fn in rscNames)
                {
                    if (string.Compare(fn, fileName) == 0)
                    {
                        retStream = assembly.GetManifestResourceStream(fn);
                        break;
                    }
                }
            }
            return retStream;
        }

        /// <summary>
        /// Finds a class that inherits the interface name
        /// </summary>
        /// <param name="asm">The assembly to search through</param>
        /// <param name="findInterface">The interface to find</param>
        /// <returns>A class of that interface</returns>
        static public Type GetInterfaceClass(Assembly asm, string findInterface)
        {
            Type retType = null;
            Type[] asmTypes;
            try
            {
                asmTypes = asm.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                // A controller DLL's WPF types do not load where WPF is absent (Mono); the others do.
                asmTypes = ex.Types;
            }
            foreach (Type asmType in asmTypes)
            {
                if (asmType != null && asmType.IsClass && asmType.GetInterface(findInterface) != null)
                {
                    retType = asmType;
                    break;
                }
            }
            return retType;
        }

        /// <summary>
        /// This function is used to retrieve an interface from an assembly usign reflectoin. 
        /// </summary>
        /// <param name="filename">The full fiename </param>
        /// <param name="interfaceName">Name of the interface</param>
        /// <returns>The named interface or null if not found</returns>
        static public object GrabInterface(string filename, string interfaceName)
        {
            object retInterface = null;
            if (!System.IO.File.Exists(filename))
            {
                return retInterface;
            }

            try
            {
                Type deviceClass = GetInterfaceClass(Assembly.LoadFile(filename), interfaceName);
                if (deviceClass != null)
                {
                    retInterface = Activator.CreateInstance(deviceClass);
                }
            }
            catch (ReflectionTypeLoadException)
            {
            }
            return retInterface;
        }

        static public bool LoadRTFFromDLL(RichTextBox box, string richTextFile, Type type)
        {
            bool loaded = false;
            if (!string.IsNullOrEmpty(richTextFile))
            {
                try
                {
                    TextRange txtRange = new TextRange(box.Document.ContentStart, box.Document.ContentEnd);
                    Stream retStream = OpenAssemblyStream(richTextFile, Assembly.GetAssembly(type));
                    if (retStream != null)
                    {
                        txtRange.Load(retStream, DataFormats.Rtf);
                        loaded = true;
                    }
                }
                catch (Exception)
                {
                }
            }
            return loaded;
        }
    }
}
