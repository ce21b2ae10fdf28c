/*
 * Carries the pipe ids of a WinUSB interface's bulk and interrupt endpoints and its device speed;
 * only this assembly sets them.
 */
using System;

namespace Zalvazo.Devices.WinUSB
{
    public class DeviceInfo
    {
        internal byte BulkInPipe { get; set; }
        internal byte BulkOutPipe { get; set; }
        internal byte InterruptInPipe { get; set; }
        internal byte InterruptOutPipe { get; set; }
        internal UInt32 DeviceSpeed { get; set; }
    }
}
