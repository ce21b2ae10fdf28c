using System.Drawing;
using System.Windows.Forms;
using Zalvazo.Devices;

namespace Zalvazo.Profiler.Plugins
{
    /// <summary>
    /// Tray icon of a flight device, shown with its hardware icon and name while the plugin runs.
    /// </summary>
    internal sealed class FightDeviceUi
    {
        private NotifyIcon m_notifyIcon = new NotifyIcon();

        public FightDeviceUi(HidDevice device, Icon icon)
        {
            Device = device;
            m_notifyIcon.Icon = icon;
            string name = device.FriendlyName ?? string.Empty;
            // A tray text over 63 characters is rejected.
            m_notifyIcon.Text = name.Length > 63 ? name.Substring(0, 63) : name;
        }

        public HidDevice Device { get; private set; }

        public void Start()
        {
            m_notifyIcon.Visible = true;
        }

        public void Stop()
        {
            m_notifyIcon.Visible = false;
        }

        public void Close()
        {
            Stop();
            m_notifyIcon.Dispose();
        }
    }
}
