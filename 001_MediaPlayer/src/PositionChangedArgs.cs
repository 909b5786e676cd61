/*
 * Immutable event data carrying a single new position value.
 */
using System;

namespace MediaPlayer
{
    public class PositionChangedArgs : EventArgs
    {
        private readonly long _value;

        public PositionChangedArgs(long value)
        {
            _value = value;
        }

        public long Value
        {
            get { return _value; }
        }
    }
}
