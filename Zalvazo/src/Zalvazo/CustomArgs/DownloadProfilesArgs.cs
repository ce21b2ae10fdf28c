/*
 * Declares the handler signature for download-profiles events carrying DownloadProfilesArgs.
 */
namespace Zalvazo.CustomArgs
{
    public delegate void DownloadProfilesEventHandler(object sender, DownloadProfilesArgs e);
}
