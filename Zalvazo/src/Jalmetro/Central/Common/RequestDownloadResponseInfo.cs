/*
 * Adds no members of its own beyond those inherited from ResponseInfo.
 */
using System.Xml.Serialization;

namespace Jalmetro.Central.Common
{
    public sealed class RequestDownloadResponseInfo : ResponseInfo
    {
    }
}
