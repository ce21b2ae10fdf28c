/*
 * Declares the handler signature for startup profile changes carrying
 * StartupProfileChangedEventArgs.
 */
namespace Zalvazo.CustomArgs
{
    public delegate void StartupProfileChangedEventHandler(object sender, StartupProfileChangedEventArgs e);
}
