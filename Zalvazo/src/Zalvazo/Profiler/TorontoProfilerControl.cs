/*
 * Keeps a list of devices found under TorontoDevice.InterfaceGuid and passes them to plugins that
 * implement ITorontoDeviceAware. Start starts the base control and then the enumeration. Each
 * arrival is opened by link name and kept only if its Alias or Balias has been registered, so the
 * lists should be filled before devices arrive. A removal is matched by link name, ignoring case;
 * the device is disposed and dropped from the plugins. A plugin added later receives every device
 * already kept.
 */
using System;
using System.Collections.Generic;

using A = System.Windows.Forms;
using S = Zalvazo.Devices;

namespace Zalvazo.Profiler
{
	public class TorontoProfilerControl : ProfilerControlBase
	{
		/// <summary>
		/// Devices that passed the Alias or Balias check and are still present.
		/// </summary>
		List<S.TorontoDevice> m_deviceList = new List<S.TorontoDevice>();

		List<Guid> m_supportedAliases = new List<Guid>();

		List<Guid> m_supportedBaliases = new List<Guid>();

		/// <summary>
		/// Marked obsolete as an error, so any call fails to compile; it also throws at run time.
		/// </summary>
		[Obsolete("Use TorontoProfilerControl().",true)]
		public TorontoProfilerControl(IsDeviceValidDelegate isValid) :base(isValid)
		{
			throw new NotSupportedException("Use TorontoProfilerControl().");

		}

		public TorontoProfilerControl() : base(null)
		{
		}

		public void AddSupportedAlias(Guid alias)
		{
			m_supportedAliases.Add(alias);
		}

		public void AddSupportedBalias(Guid balias)
		{
			m_supportedBaliases.Add(balias);
		}

		public override void AddPlugin(Zalvazo.Profiler.Plugins.IPlugin plugIn)
		{
			if (plugIn is Zalvazo.Profiler.Plugins.ITorontoDeviceAware)
			{
				Zalvazo.Profiler.Plugins.ITorontoDeviceAware itemp = (plugIn as Zalvazo.Profiler.Plugins.ITorontoDeviceAware);

				// Replays the devices already kept, so a late plugin ends up in the same state as
				// one added before they arrived.
				foreach(var d in m_deviceList)
				{
					itemp.AddDevice(d);
				}
			}
			base.AddPlugin(plugIn);
		}

		public override void Start()
		{
			base.Start();

			StartDeviceEnumeration(S.TorontoDevice.InterfaceGuid);
		}

		protected override void Event_OnDeviceAdded(object sender, S.DeviceChangeEventArgs e)
		{
			base.Event_OnDeviceAdded(sender, e);

			try
			{
				var znewDevice = new S.TorontoDevice(e.Device.LinkName);
				// Either match is enough; a device that matches neither list is not kept and no
				// plugin ever sees it.
				if (m_supportedAliases.Contains(znewDevice.Alias) || m_supportedBaliases.Contains(znewDevice.Balias))
				{
					m_deviceList.Add(znewDevice);
					AddDeviceToPlugins(znewDevice);
				}
			}
			catch
			{

			}
		}

		protected override void Event_OnDeviceRemoved(object sender, S.DeviceChangeEventArgs e)
		{
			base.Event_OnDeviceRemoved(sender, e);

			// Iterates over a copy so that items can be removed during the loop, and every entry
			// with that link name is removed, not just the first.
			foreach (var d in m_deviceList.ToArray())
			{
				if (string.Compare(e.Device.LinkName, d.LinkName,true, System.Globalization.CultureInfo.InvariantCulture) == 0)
				{
					d.Dispose();
					m_deviceList.Remove(d);
					RemoveDeviceFromPlugins(d);
				}
			}
		}

		/// <summary>
		/// Add a new device to all profiler plugins.
		/// </summary>
		/// <param name="device">The new device.</param>
		void AddDeviceToPlugins(S.TorontoDevice device)
		{
			foreach (var p in Plugins)
			{
				if (p is Zalvazo.Profiler.Plugins.ITorontoDeviceAware)
					(p as Zalvazo.Profiler.Plugins.ITorontoDeviceAware).AddDevice(device);
			}
		}

		/// <summary>
		/// Remove a device from all profiler plugins.
		/// </summary>
		/// <param name="device">The old device.</param>
		void RemoveDeviceFromPlugins(S.TorontoDevice device)
		{
			foreach (var p in Plugins)
			{
				if (p is Zalvazo.Profiler.Plugins.ITorontoDeviceAware)
					(p as Zalvazo.Profiler.Plugins.ITorontoDeviceAware).RemoveDevice(device);
			}
		}
	}
}
