using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Zalvazo.Alias;
using Zalvazo.Devices;
using Zalvazo.Localization;
using Zalvazo.Profiler.Plugins;
using Zalvazo.VidPid;

namespace Zalvazo.Profiler
{
    /// <summary>
    /// The profiler tray program: a tray icon per device, whose menu sends the profiles of the
    /// profile folder to it, and a linker that switches profiles with the program in front.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// The user's profiles, and the links of programs to profiles, under the maker's name.
        /// </summary>
        public static readonly string ProfileFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "Calbelia", "Profiles");
        public static readonly string LinksFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Calbelia", "ProfileLinks.xml");

        /// <summary>
        /// The flight sticks and throttles that show their hardware icon.
        /// </summary>
        private static readonly ushort[] FlightPids = { Pid.X55_RhinoStick, Pid.X55_RhinoThrottle, Pid.X56_RhinoStick, Pid.X56_RhinoThrottle };

        [STAThread]
        public static void Main()
        {
            Language.RestoreLocalization();
            ProfilerControlBase[] controls = Start(EditorPath(), ProfileFolder, LinksFile);
            Application.Run();
            foreach (ProfilerControlBase control in controls)
            {
                control.Close();
            }
            Analytics.Instance.Terminate();
        }

        /// <summary>
        /// Creates the profiler controls with their plugins, starts them and opens Analytics.
        /// </summary>
        public static ProfilerControlBase[] Start(string editor, string profileFolder, string linksFile)
        {
            Icon unprofiled = BlankIcon();
            Icon profiled = BlankIcon();

            // Every device with a known alias; an empty name shows the device's own.
            TorontoProfilerControl toronto = new TorontoProfilerControl();
            foreach (Guid alias in Aliases.GetAliases().Keys)
            {
                toronto.AddSupportedAlias(alias);
            }
            toronto.AddPlugin(new DeviceProfiler(string.Empty, unprofiled, profiled, editor, profileFolder));
            toronto.AddPlugin(new ProfileLinker(linksFile));
            // The devices with a group interface: one icon per group id they report.
            DeviceGroupProfiler groups = new DeviceGroupProfiler(string.Empty, unprofiled, profiled, editor, profileFolder);
            groups.AddSupportedDevice(Vid.Zalvazo, Pid.ProFlightCombatPedals);
            toronto.AddPlugin(groups);

            FightProfilerControl fight = new FightProfilerControl(device => device.Vid == Vid.GalraZo && Array.IndexOf(FlightPids, device.Pid) >= 0);
            fight.AddPlugin(new FightDeviceProfiler(BlankIcon()));

            toronto.Start();
            fight.Start();

            // The tray's events report for the device it serves (the first found), as the editor's
            // start reports for its device's controller.
            DeviceList served = new DeviceList(TorontoDevice.InterfaceGuid);
            served.EnumerateExistingDevices();
            Analytics.Instance.Open("Profiler", served.Devices.Count > 0 ? TorontoDevice.GetAlias(served.Devices[0].LinkName) : Guid.Empty);
            return new ProfilerControlBase[] { toronto, fight };
        }

        /// <summary>
        /// The editor start's output, built beside this one: Pr0fileEditor/bin/(configuration)/net48.
        /// </summary>
        public static string EditorPath()
        {
            DirectoryInfo output = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            return Path.Combine(output.Parent.Parent.Parent.Parent.FullName, "Pr0fileEditor", "bin", output.Parent.Name, output.Name, "Pr0fileEditor.exe");
        }

        /// <summary>
        /// The tray artwork is not in the source: blank placeholders, each its own icon.
        /// </summary>
        private static Icon BlankIcon()
        {
            using (Bitmap bitmap = new Bitmap(16, 16))
            {
                return Icon.FromHandle(bitmap.GetHicon());
            }
        }
    }
}
