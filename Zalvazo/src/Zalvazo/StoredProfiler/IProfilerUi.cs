/*
 * Contract for a stored-profiler UI, configured by Setup with a device, a profile directory and
 * two icons, plus start, stop and close.
 */
using Zalvazo.Devices;
using System.Drawing;

namespace Zalvazo.StoredProfiler
{
    public interface IProfilerUi
    {
        string LinkName { get; }
        void Setup(string deviceName, HidDevice device, string profileDirectory, Icon unprofiledIcon, Icon profiledIcon, string userInterface);
        void Start();
        void Stop();
        void Close();
    }
}
