/*
 * Contract for opening a named resource as a stream.
 */
using System.IO;

namespace Zalvazo.Interfaces
{
    public interface IGetStreamData
    {
        Stream OpenStream(string fileName);
    }
}
