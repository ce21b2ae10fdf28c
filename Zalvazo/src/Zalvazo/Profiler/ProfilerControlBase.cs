using System;
using System.Collections.Generic;
using Zalvazo.Devices;
using Zalvazo.Profiler.Plugins;

namespace Zalvazo.Profiler
{
    /// <summary>
    /// Base class for a profile control. Inherits must implement a constructor that correctly fetches devices we want.
    /// Only high-level profilers need concern themselves with plug-ins. A profile may have many plug-ins, which often
    /// aim for specific tasks, such as LCD, LED, Strafing, Etc.
    /// </summary>
    public abstract class ProfilerControlBase
    {
        #region Types

        /// <summary>
        /// Delegate for determining if a device is valid.
        /// </summary>
        /// <param name="device">The device to test.</param>
        /// <returns>true/false - Whether the profiler wants the device or not.</returns>
        public delegate bool IsDeviceValidDelegate(Device device);

        /// <summary>
        /// These values track the state last applied to all plugins, so a plugin added later can be
        /// brought into line.
        /// </summary>
        private enum RunState
        {
            Running,
            Paused,
            Stopped
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor.
        /// </summary>
        //---------------------------------------------------------------------------------
        // Function:   ProfilerControlBase
        // Purpose:    Constructor.
        // Parameters: .
        // Returns:    .
        //---------------------------------------------------------------------------------
        //{C8DAC92B-C44D-42eb-B932-8128CF7A6ECE}
        public ProfilerControlBase(IsDeviceValidDelegate isValid)
        {
        }

        #endregion

        #region Accessors

        protected List<IPlugin> Plugins
        {
            get { return m_pluginList; }
        }

        #endregion

        #region Plugin handling

        private RunState PlugInState
        {
            get { return s_plugInState; }
        }

        #endregion

        #region Public Methods

        //---------------------------------------------------------------------------------
        // Function:   Close
        // Purpose:    Stop device listening and all plugins.
        // Parameters: .
        // Returns:    .
        //---------------------------------------------------------------------------------
        //{C8DAC92B-C44D-42eb-B932-8128CF7A6ECE}
        public void Close()
        {
            // Stop listening for devices first, then stop the plugins
            if (m_deviceEnumerator != null)
            {
                // Listening stops before the plugins do, so no add or remove event reaches a
                // plugin that has already stopped.
                m_deviceEnumerator.StopListen();
            }
            StopPlugins();
        }

        //---------------------------------------------------------------------------------
        // Function:   AddPlugin
        // Purpose:    Registers a plug-in.
        // Parameters: plugin.
        // Returns:    .
        //---------------------------------------------------------------------------------
        //{C8DAC92B-C44D-42eb-B932-8128CF7A6ECE}
        public virtual void AddPlugin(IPlugin plugIn)
        {
            // Add to the list
            m_pluginList.Add(plugIn);
            // Each new plugin is always started and then moved to the current state. While Paused
            // it gets Start then Pause, and while Stopped it gets Start then Stop.
            plugIn.Start();

            switch (PlugInState)
            {
                // The state starts as Paused, so a plugin added before Start is started and then
                // paused.
                case RunState.Paused: plugIn.Pause(); break;
                case RunState.Stopped: plugIn.Stop(); break;
            }
        }

        //---------------------------------------------------------------------------------
        // Function:   RemovePlugin
        // Purpose:    Stops and unregisters a plug-in.
        // Parameters: plugin.
        // Returns:    .
        //---------------------------------------------------------------------------------
        //{C8DAC92B-C44D-42eb-B932-8128CF7A6ECE}
        public virtual void RemovePlugin(IPlugin plugin)
        {
            // A plugin that is not registered is ignored and is not stopped.
            if (m_pluginList.Contains(plugin) == true)
            {
                plugin.Stop();
                m_pluginList.Remove(plugin);
            }
        }

        /// <summary>
        /// Start overlap for daughter classes.
        /// </summary>
        //---------------------------------------------------------------------------------
        // Function:   Start
        // Details:    Start overlap for daughter classes.
        // Parameters: .
        // Returns:    .
        //---------------------------------------------------------------------------------
        //{C8DAC92B-C44D-42eb-B932-8128CF7A6ECE}
        public virtual void Start()
        {
            StartPlugins();
        }
        #endregion

        #region Private methods

        //---------------------------------------------------------------------------------
        // Function:   StartDeviceEnumeration
        // Purpose:    Start Device Enumeration
        // Parameters: interfaceGuid. This is the interface that we want to connect to.
        // Returns:    .
        //---------------------------------------------------------------------------------
        // {C8DAC92B-C44D-42eb-B932-8128CF7A6ECE}
        protected virtual void StartDeviceEnumeration(Guid interfaceGuid)
        {
            // Calling this again replaces the enumerator without stopping the old one, so both
            // would keep raising events.
            m_deviceEnumerator = new DeviceList(interfaceGuid);
            m_deviceEnumerator.OnDeviceAdded += new EventHandler<DeviceChangeEventArgs>(Event_OnDeviceAdded);
            m_deviceEnumerator.OnDeviceRemoved += new EventHandler<DeviceChangeEventArgs>(Event_OnDeviceRemoved);
            // Existing devices are listed before listening starts, so each connected device gets
            // an add event.
            m_deviceEnumerator.EnumerateExistingDevices();
            m_deviceEnumerator.StartListen();
        }

        /// <summary>
        /// These do nothing here. Derived classes override them to react, and the base is called
        /// first.
        /// </summary>
        protected virtual void Event_OnDeviceAdded(object sender, DeviceChangeEventArgs e)
        {
        }

        protected virtual void Event_OnDeviceRemoved(object sender, DeviceChangeEventArgs e)
        {
        }

        //---------------------------------------------------------------------------------
        // Function:   StartPlugins
        // Details:    Gets the plugins start verb.
        // Parameters: .
        // Returns:    .
        //---------------------------------------------------------------------------------
        //{C8DAC92B-C44D-42eb-B932-8128CF7A6ECE}
        private void StartPlugins()
        {
            foreach (IPlugin plugin in m_pluginList) // Iterate
            {
                plugin.Start();
            }

            // The state is set only after every plugin has been called, so an exception part way
            // leaves the old state in place.
            s_plugInState = RunState.Running;
        }

        //---------------------------------------------------------------------------------
        // Function:   PausePlugins
        // Details:    Gets the plugins pause verb.
        // Parameters: .
        // Returns:    .
        //---------------------------------------------------------------------------------
        //{C8DAC92B-C44D-42eb-B932-8128CF7A6ECE}
        private void PausePlugins()
        {
            foreach (IPlugin plugin in m_pluginList) // Iterate
            {
                plugin.Pause();
            }

            s_plugInState = RunState.Paused;
        }

        //---------------------------------------------------------------------------------
        // Function:   ResumePlugins
        // Details:    Gets the plugins resume verb.
        // Parameters: .
        // Returns:    .
        //---------------------------------------------------------------------------------
        //{C8DAC92B-C44D-42eb-B932-8128CF7A6ECE}
        private void ResumePlugins()
        {
            foreach (IPlugin plugin in m_pluginList) // Iterate
            {
                plugin.Resume();
            }

            s_plugInState = RunState.Running;
        }

        //---------------------------------------------------------------------------------
        // Function:   StopPlugins
        // Details:    Gets the plugins stop verb.
        // Parameters: .
        // Returns:    .
        //---------------------------------------------------------------------------------
        //{C8DAC92B-C44D-42eb-B932-8128CF7A6ECE}
        private void StopPlugins()
        {
            foreach (IPlugin plugin in m_pluginList) // Iterate
            {
                plugin.Stop();
            }

            s_plugInState = RunState.Stopped;
        }

        #endregion

        #region Fields

        private DeviceList m_deviceEnumerator;

        // Control flow
        private RunState s_plugInState = RunState.Paused;

        private List<IPlugin> m_pluginList = new List<IPlugin>();

        #endregion
    }
}
