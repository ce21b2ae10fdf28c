namespace Zalvazo.Devices.FirmwareUpdate.Hawkeye
{
    /// <summary>
    /// Device mode in byte 1 of the update mode feature report, in protocol order.
    /// </summary>
    internal enum UpdateMode : byte
    {
        IDLE,
        UPDATE,
        VERIFY,
        TEST,
        COMMIT
    }

    /// <summary>
    /// Update status in byte 1 of the update status feature report.
    /// </summary>
    internal enum UpdateStatus : byte
    {
        IDLE,
        OPEN,
        BUSY,
        COMPLETE
    }
}
