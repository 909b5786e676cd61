/*
 * Event data reporting a media item's duration. It also says whether the duration is meaningful,
 * so handlers can ignore Duration when IsSupportDuration is false.
 */
using System;

namespace MediaPlayer
{
    public class InfoReceivedEventArgs : EventArgs
    {
        private bool _isSupportDuration;
        private long _duration;
        private IMediaItem _item;

        /// <summary>
        /// The two-argument form always marks the duration as supported.
        /// </summary>
        public InfoReceivedEventArgs(IMediaItem item, long duration)
            : this(item, true, duration)
        {
        }

        public InfoReceivedEventArgs(IMediaItem item, bool isSupportDuration, long duration)
        {
            _isSupportDuration = isSupportDuration;
            _duration = duration;
            _item = item;
        }

        public bool IsSupportDuration
        {
            get { return _isSupportDuration; }
        }

        public long Duration
        {
            get { return _duration; }
        }

        public IMediaItem Item
        {
            get { return _item; }
        }
    }
}
