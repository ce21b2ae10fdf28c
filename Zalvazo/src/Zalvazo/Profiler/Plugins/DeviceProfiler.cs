using A = System.Windows.Forms;

namespace Zalvazo.Profiler.Plugins
{
    /// <summary>
    /// The Plugin for the PC.
    /// </summary>
	public class DeviceProfiler : IPlugin, ITorontoDeviceAware
	{
		#region Member Data
		System.Collections.Generic.List<TorontoDeviceUi> m_controlList = new System.Collections.Generic.List<TorontoDeviceUi>();
		string m_deviceName;
		string m_profileDirectory;
		System.Drawing.Icon m_unprofiledIcon;
		System.Drawing.Icon m_profiledIcon;
		string m_userInterface;
		bool m_running = false;
		#endregion

		#region Constructor
		/// <summary>
		/// The constructor for the control.
		/// </summary>
		/// <param name="deviceName">The Pro PC's name.</param>
		/// <param name="unprofiledIcon">The icon to display when there is no profile for the PC.</param>
		/// <param name="profiledIcon">The icon to display when the PC has a profile.</param>
		/// <param name="userInterface">The path to the profile editor.</param>
		/// <param name="profileDirectory">The path to the directory that the PC's profiles are saved under.</param>
		public DeviceProfiler(string deviceName, System.Drawing.Icon unprofiledIcon, System.Drawing.Icon profiledIcon, string userInterface, string profileDirectory)
		{
			m_deviceName = deviceName;
			m_profileDirectory = profileDirectory;
			m_unprofiledIcon = unprofiledIcon;
			m_profiledIcon = profiledIcon;
			m_userInterface = userInterface;
		}
		#endregion

        public bool IsDefaultProfileEnabled
        {
            get { return m_isDefaultProfilerEnabled; }
            // Pushed to every existing UI; new UIs copy it in AddDevice, so all devices stay in
            // line.
            set { 
                m_isDefaultProfilerEnabled = value;
                // Iterated directly, not as a copy, so setting this while devices are being added
                // or removed can throw.
                foreach (TorontoDeviceUi control in m_controlList)
                {
                    control.IsDefaultProfileEnabled = m_isDefaultProfilerEnabled;
                }
            }
        }

		#region IPlugin
		/// <summary>
		/// Start the plugIn
		/// </summary>
		public void Start()
		{
			//Set the status variable to notify when new devices are added
			m_running = true;

			//Start each device UI
			foreach (TorontoDeviceUi control in m_controlList.ToArray())
			{
				control.Start();
			}
		}

		/// <summary>
		/// Stop the plugIn.
		/// </summary>
		public void Stop()
		{
			//set the status variable to notify when new devices are added
			m_running = false;

			//Stop each device UI
			foreach (TorontoDeviceUi control in m_controlList.ToArray())
			{
				control.Stop();
			}
		}

		/// <summary>
		/// Pause the plugIn.
		/// </summary>
		public void Pause()
		{
			this.Stop();
		}

		/// <summary>
		/// Resume the plugIn.
		/// </summary>
		public void Resume()
		{
			this.Start();
		}
		#endregion



        /// <summary>
        /// True by default so Default profiles get the localized label unless it is turned off.
        /// </summary>
        bool m_isDefaultProfilerEnabled = true;
		public void AddDevice(Zalvazo.Devices.TorontoDevice device)
		{
			// The UI is created, and shows its tray icon, even while the plugin is stopped; only
			// the polling thread waits for Start.
			var newControl = new TorontoDeviceUi(m_deviceName, device, m_profileDirectory, m_unprofiledIcon, m_profiledIcon, m_userInterface);
            newControl.IsDefaultProfileEnabled = IsDefaultProfileEnabled;
			m_controlList.Add(newControl);
			if (m_running)
			{
				newControl.Start();
			}
		}

		public void RemoveDevice(Zalvazo.Devices.TorontoDevice device)
		{

			foreach (TorontoDeviceUi control in m_controlList.ToArray())
			{
				// Link names are compared without case, the same way the profiler control matches
				// removals; only the first match is closed.
				if (string.Compare(device.LinkName, control.Device.LinkName, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
				{
					control.Close();
					m_controlList.Remove(control);
					return;
				}
			}
		}
	};
}
