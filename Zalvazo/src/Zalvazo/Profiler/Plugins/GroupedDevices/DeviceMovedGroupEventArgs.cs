namespace Zalvazo.Profiler.Plugins.GroupedDevices
{
    using System;

    /// <summary>
    /// A device that now reports another group id than the group holding it.
    /// </summary>
    internal sealed class DeviceMovedGroupEventArgs : EventArgs
    {
        public DeviceMovedGroupEventArgs(CompositeDevice device)
        {
            Device = device;
        }

        public CompositeDevice Device { get; private set; }
    }
}
