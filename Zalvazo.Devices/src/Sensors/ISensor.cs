namespace Zalvazo.Devices.Sensors
{
    /// <summary>
    /// Marks the sensor classes (one per sensor chip) that a device can carry.
    /// </summary>
    public interface ISensor
    {
    }
}
