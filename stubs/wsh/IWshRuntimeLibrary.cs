// Stand-in for IWshRuntimeLibrary, the Windows Script Host object model (a COM library, wshom.ocx),
// with only the members the program calls: WshShell.CreateShortcut and IWshShortcut. A shortcut is
// kept as a small text file of "Name=value" lines instead of a Windows .lnk; creating a shortcut
// on an existing file loads its values, as WSH does, and Save writes them back.
using System;
using System.Collections.Generic;
using System.IO;

namespace IWshRuntimeLibrary
{
    public interface IWshShortcut
    {
        string Arguments { get; set; }
        string Description { get; set; }
        string FullName { get; }
        string Hotkey { get; set; }
        string IconLocation { get; set; }
        string TargetPath { get; set; }
        int WindowStyle { get; set; }
        string WorkingDirectory { get; set; }
        void Save();
    }

    public class WshShell
    {
        public object CreateShortcut(string pathLink)
        {
            if (!pathLink.EndsWith(".lnk", StringComparison.OrdinalIgnoreCase) && !pathLink.EndsWith(".url", StringComparison.OrdinalIgnoreCase))
                throw new ArgumentException("Shortcut path must end with .lnk or .url", "pathLink");
            // A .url path gets a full shortcut here, with Arguments, Hotkey and the rest; WSH
            // gives a URL shortcut instead, with only FullName, TargetPath and Save.
            return new WshShortcut(Path.GetFullPath(pathLink));
        }
    }

    public class WshShellClass : WshShell
    {
    }

    internal class WshShortcut : IWshShortcut
    {
        private readonly Dictionary<string, string> m_values = new Dictionary<string, string>();

        public WshShortcut(string fullName)
        {
            FullName = fullName;
            WindowStyle = 1;
            if (File.Exists(fullName))
            {
                foreach (string line in File.ReadAllLines(fullName))
                {
                    int eq = line.IndexOf('=');
                    if (eq > 0)
                        m_values[line.Substring(0, eq)] = line.Substring(eq + 1);
                }
            }
        }

        private string Get(string name)
        {
            string value;
            return m_values.TryGetValue(name, out value) ? value : "";
        }

        public string Arguments { get { return Get("Arguments"); } set { m_values["Arguments"] = value; } }
        public string Description { get { return Get("Description"); } set { m_values["Description"] = value; } }
        public string FullName { get; private set; }
        public string Hotkey { get { return Get("Hotkey"); } set { m_values["Hotkey"] = value; } }
        public string IconLocation { get { return Get("IconLocation"); } set { m_values["IconLocation"] = value; } }
        public string TargetPath { get { return Get("TargetPath"); } set { m_values["TargetPath"] = value; } }
        public string WorkingDirectory { get { return Get("WorkingDirectory"); } set { m_values["WorkingDirectory"] = value; } }

        public int WindowStyle
        {
            get { int style; return int.TryParse(Get("WindowStyle"), out style) ? style : 1; }
            set { m_values["WindowStyle"] = value.ToString(); }
        }

        public void Save()
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> v in m_values)
                lines.Add(v.Key + "=" + (v.Value ?? "").Replace("\r", " ").Replace("\n", " "));
            File.WriteAllLines(FullName, lines.ToArray());
        }
    }
}
