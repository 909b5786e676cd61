/*
 * Cancelable event data for a seek. It carries the old and proposed positions plus the media
 * duration, so handlers can cancel the move or retarget it within the valid range.
 */
using System;
using System.ComponentModel;

namespace MediaPlayer
{
    public class PositionCancelEventArgs : CancelEventArgs
    {
        private readonly long _oldPosition;

        private long _newPosition;
        private readonly long _duration;

        /// <summary>
        /// The constructor stores newPosition without the range check that the setter applies, so
        /// the initial value can lie outside 0..duration.
        /// </summary>
        public PositionCancelEventArgs(long oldPosition, long newPosition, long duration)
        {
            _oldPosition = oldPosition;
            _newPosition = newPosition;
            _duration = duration;
        }

        public long Duration 
        {
            get { return _duration; }
        }

        public long OldPosition
        {
            get { return _oldPosition; }
        }

        public long NewPosition
        {
            get 
            { 
                return _newPosition; 
            }
            // Bounds are inclusive. With Duration 5000, values 0 and 5000 are accepted, while -1
            // or 5001 throw ArgumentOutOfRangeException and leave the previous value in place.
            set 
            {
                if (value < 0L || value > Duration)
                {
                    throw new ArgumentOutOfRangeException("value", "'Position' should be in range from 0 to Duration");
                }
                _newPosition = value;
            }
        }
    }
}
