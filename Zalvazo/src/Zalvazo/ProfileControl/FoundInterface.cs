namespace Zalvazo.ProfileControl
{
    /// <summary>
    /// A control interface found on the device, as listed in ProfileParts.ControlList.
    /// </summary>
    public class FoundInterface
    {
    }
}
