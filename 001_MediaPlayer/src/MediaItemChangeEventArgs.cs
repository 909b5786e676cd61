/*
 * Cancelable event data for switching from one media item to another. Handlers may set Cancel or
 * replace NewMediaItem before the change is applied, while OldMediaItem stays read-only.
 */
using System.ComponentModel;

namespace MediaPlayer
{
    public class MediaItemChangeEventArgs : CancelEventArgs
    {
        private readonly IMediaItem _oldMediaItem;
        private IMediaItem _newMediaItem;

        public MediaItemChangeEventArgs(IMediaItem oldMediaItem, IMediaItem newMediaItem)
        {
            _oldMediaItem = oldMediaItem;
            _newMediaItem = newMediaItem;
        }

        public IMediaItem OldMediaItem
        {
            get { return _oldMediaItem; }
        }

        public IMediaItem NewMediaItem
        {
            get { return _newMediaItem; }
            // A handler can substitute a different item; no validation is done, so null is
            // accepted.
            set { _newMediaItem = value; }
        }
    }
}
