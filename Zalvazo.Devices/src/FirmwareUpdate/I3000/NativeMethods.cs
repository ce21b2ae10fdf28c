using System.Runtime.InteropServices;

namespace Zalvazo.Devices.FirmwareUpdate.I3000
{
    /// <summary>
    /// The chip vendor's bootloader (DFU) library that the I3000 updater drives; every call but
    /// GetTransProgress returns 0 on success. It is not part of this project.
    /// </summary>
    internal static class NativeMethods
    {
        private const string DfuDll = "I3000Dfu.dll";

        [DllImport(DfuDll)]
        internal static extern int ConnectToBootloader();

        [DllImport(DfuDll)]
        internal static extern int DisConnectBootloader();

        [DllImport(DfuDll)]
        internal static extern int LoadProgdata(byte[] firmware, out byte[] buffer, out byte[] xdata, out byte[] uvector);

        [DllImport(DfuDll)]
        internal static extern int EraseByAddr(ushort start, ushort end, ushort offset);

        [DllImport(DfuDll)]
        internal static extern int Program(ushort start);

        [DllImport(DfuDll)]
        internal static extern int VerifyByAddr(ushort start, ushort length, ushort offset);

        [DllImport(DfuDll)]
        internal static extern int ExecuteProgramFrom(ushort address);

        [DllImport(DfuDll)]
        internal static extern int SwitchToUserProgram();

        /// <summary>
        /// Percentage of the running erase, program or verify.
        /// </summary>
        [DllImport(DfuDll)]
        internal static extern int GetTransProgress();
    }
}
