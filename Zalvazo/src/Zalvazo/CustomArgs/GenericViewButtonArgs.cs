/*
 * Declares the generic view button handler signature; its argument type is DeviceChangedArgs.
 */
namespace Zalvazo.CustomArgs
{
    public delegate void GenericViewButtonEventHandler(object sender, DeviceChangedArgs e);
}
