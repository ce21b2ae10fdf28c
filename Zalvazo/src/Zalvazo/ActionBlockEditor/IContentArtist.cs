/*
 * Contract for an element that shows arbitrary content and can clone itself.
 */
namespace Zalvazo.ActionBlockEditor
{
    public interface IContentArtist
    {
        object DisplayContent { get; set; }
        IContentArtist Clone();
    }
}
