namespace Zalvazo.Internet
{
    /// <summary>
    /// The result of a url lookup.
    /// </summary>
    public class Url
    {
    }
}
