namespace Zalvazo.Profiler.Plugins.GroupedDevices
{
    using System;
    using Zalvazo.Devices;

    /// <summary>
    /// One physical device seen through its two interfaces: the programmable one that takes
    /// profiles and the group one that reports its group id. Interfaces belong together when
    /// vendor, product and serial number match.
    /// </summary>
    internal sealed class CompositeDevice : IDisposable
    {
        public TorontoDevice ProgrammableInterface { get; private set; }

        public GroupedDevice GroupInterface { get; private set; }

        public bool IsComplete
        {
            get { return ProgrammableInterface != null && GroupInterface != null; }
        }

        public bool AddProgrammableInterface(TorontoDevice device)
        {
            if (ProgrammableInterface != null || !IsSameDevice(device))
                return false;
            ProgrammableInterface = device;
            return true;
        }

        public bool AddGroupInterface(GroupedDevice device)
        {
            if (GroupInterface != null || !IsSameDevice(device))
                return false;
            GroupInterface = device;
            return true;
        }

        public bool IsMe(string linkName)
        {
            return (ProgrammableInterface != null && string.Compare(ProgrammableInterface.LinkName, linkName, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
                || (GroupInterface != null && string.Compare(GroupInterface.LinkName, linkName, true, System.Globalization.CultureInfo.InvariantCulture) == 0);
        }

        /// <summary>
        /// Releases the group interface, which the profiler opened; the programmable interface
        /// belongs to the profiler control.
        /// </summary>
        public void Dispose()
        {
            if (GroupInterface != null)
                GroupInterface.Dispose();
        }

        private bool IsSameDevice(HidDevice device)
        {
            HidDevice other = (HidDevice)ProgrammableInterface ?? GroupInterface;
            return other == null || (other.Vid == device.Vid && other.Pid == device.Pid && other.SerialNumber == device.SerialNumber);
        }
    }
}
