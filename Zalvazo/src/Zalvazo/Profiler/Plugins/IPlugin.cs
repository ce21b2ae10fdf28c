/*
 * Plugins get start, stop, pause and resume calls; an internal interface tracks added and removed
 * TorontoDevices.
 */
using Zalvazo.Devices;

namespace Zalvazo.Profiler.Plugins
{
    public interface IPlugin
    {
        void Start();
        void Stop();
        void Pause();
        void Resume();
    }

    internal interface ITorontoDeviceAware
    {
        void AddDevice(TorontoDevice device);
        void RemoveDevice(TorontoDevice device);
    }
}
