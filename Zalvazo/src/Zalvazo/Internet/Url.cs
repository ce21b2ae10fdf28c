namespace Zalvazo.Internet
{
    /// <summary>
    /// Holds one pending lookup: the url asked for, the callback to report to, and the result.
    /// </summary>
    struct UrlInfoRequest
    {
        public string url;
        public UrlInfoRequestDelegate reportInfoTo;
        public Url info;
    }

    /// <summary>
    /// Called with the result of a url lookup.
    /// </summary>
    public delegate void UrlInfoRequestDelegate(Url info);

    /// <summary>
    /// The result of a url lookup.
    /// </summary>
    public class Url
    {
    }
}
