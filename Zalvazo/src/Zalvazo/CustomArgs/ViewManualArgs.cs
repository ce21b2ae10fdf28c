/*
 * Declares the handler signature for view-manual events carrying ViewManualArgs.
 */
namespace Zalvazo.CustomArgs
{
    public delegate void ViewManualEventHandler(object sender, ViewManualArgs e);
}
