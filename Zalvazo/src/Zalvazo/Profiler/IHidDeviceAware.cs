/*
 * Lets a profiler component be told of HID devices being added or removed.
 */
using Zalvazo.Devices;

namespace Zalvazo.Profiler
{
    internal interface IHidDeviceAware
    {
        void AddDevice(HidDevice device);
        void RemoveDevice(HidDevice device);
    }
}
