using System;

namespace Zalvazo.ActionBlockEditor
{
    /// <summary>
    /// Names the time artist whose time the user asked to change; hand it back to
    /// ActionBlockEditor.SetActionTime with the new time.
    /// </summary>
    public class TimeModificationEventArgs : EventArgs
    {
        public TimeModificationEventArgs(ITimeArtist timeArtist)
        {
            this.TimeArtist = timeArtist;
        }

        public ITimeArtist TimeArtist { get; private set; }
    }
}
