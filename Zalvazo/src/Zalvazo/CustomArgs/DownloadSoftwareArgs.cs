/*
 * Declares the handler signature for download-software events carrying DownloadSoftwareArgs.
 */
namespace Zalvazo.CustomArgs
{
    public delegate void DownloadSoftwareEventHandler(object sender, DownloadSoftwareArgs e);
}
