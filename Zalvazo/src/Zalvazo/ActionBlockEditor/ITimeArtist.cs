/*
 * Contract for an element pairing an action with a millisecond time; cloneable.
 */
using BraveRia.Schema.SD;

namespace Zalvazo.ActionBlockEditor
{
    public interface ITimeArtist
    {
        uint Milliseconds { get; set; }
        Action Action { get; set; }
        ITimeArtist Clone();
    }
}
