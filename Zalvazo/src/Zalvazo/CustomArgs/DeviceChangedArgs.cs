/*
 * Declares the handler signature for device change events carrying DeviceChangedArgs.
 */
namespace Zalvazo.CustomArgs
{
    public delegate void DeviceChangedEventHandler(object sender, DeviceChangedArgs e);
}
