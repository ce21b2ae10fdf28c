using A = System.Windows.Forms;

namespace Zalvazo.Profiler.Plugins
{
    /// <summary>
    /// The Plugin for the PC.
    /// </summary>
	public class FightDeviceProfiler : IPlugin, System.IDisposable, IHidDeviceAware
	{
		#region Member Data
		System.Collections.Generic.List<FightDeviceUi> m_controlList = new System.Collections.Generic.List<FightDeviceUi>();
		System.Drawing.Icon m_icon;
		/// <summary>
		/// Decides whether a device added later is started at once or waits for Start.
		/// </summary>
		bool m_running = false;
		#endregion

		#region Constructor
		/// <summary>
		/// The constructor for the control.
		/// </summary>
		/// <param name="icon">The hardware icon for the hardware.</param>
		public FightDeviceProfiler(System.Drawing.Icon icon)
		{
			m_icon = icon;
		}
		#endregion

		#region IPlugin
		/// <summary>
		/// Start the plugIn
		/// </summary>
		public void Start()
		{
			//Set the status variable to notify when new devices are added
			m_running = true;

			//Start each device UI
			foreach (FightDeviceUi control in m_controlList.ToArray())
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
			foreach (FightDeviceUi control in m_controlList.ToArray())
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

		/// <summary>
		/// Dispose of the plugIn.
		/// </summary>
		public void Dispose()
		{
		}
		#endregion

		public void AddDevice(Zalvazo.Devices.HidDevice device)
		{
			var newControl = new FightDeviceUi(device, m_icon);
			m_controlList.Add(newControl);
			if (m_running)
			{
				newControl.Start();
			}
		}

		public void RemoveDevice(Zalvazo.Devices.HidDevice device)
		{

			// Only the first UI with a matching link name, compared without case, is closed and
			// removed.
			foreach (FightDeviceUi control in m_controlList.ToArray())
			{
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
