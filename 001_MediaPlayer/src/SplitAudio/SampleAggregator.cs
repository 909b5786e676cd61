/*
 * Collects stereo samples into fixed-size windows and raises MaximumCalculated with the
 * root-mean-square of each channel once a window is full. MaxSampleEventArgs carries the window
 * bounds and the two RMS values. NotificationCount must be set before Add is called, because the
 * window test and the divisor both read it.
 */
using System;

namespace MediaPlayer.SplitAudio
{
    class SampleAggregator
    {
        public event EventHandler<MaxSampleEventArgs> MaximumCalculated;
        private int _notificationCount;
        private float _sumLeft;
        private float _sumRight;
        private int _startSample;
        /// <summary>
        /// Index of the next sample; it grows on every Add and is never reset, so the window bounds
        /// stay absolute across Reset calls.
        /// </summary>
        private int _currentSample;

        private void InvokeMaximumCalculated(MaxSampleEventArgs e)
        {
            var handler = MaximumCalculated;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        public int NotificationCount
        {
            get { return _notificationCount; }
            set { _notificationCount = value; }
        }

        /// <summary>
        /// Clears only the running sums; the sample counters are left as they are.
        /// </summary>
        public void Reset()
        {
            _sumLeft = 0;
            _sumRight = 0;
        }

        /// <summary>
        /// Adds the squares of both channels, then fires when the distance from the window start
        /// reaches NotificationCount. With NotificationCount 4, samples 0 to 4 fire one event with
        /// StartSample 0 and EndSample 4, and the sum of five squares is divided by 4. The next
        /// window then starts at 5.
        /// </summary>
        public void Add(float left, float right)
        {
            _sumLeft += left * left;
            _sumRight += right * right;
            if ((_currentSample - _startSample) >= NotificationCount)
            {
                InvokeMaximumCalculated(new MaxSampleEventArgs(_startSample, _currentSample,
                                            (float)Math.Sqrt(_sumLeft / NotificationCount),(float)Math.Sqrt(_sumRight / NotificationCount)));
                _startSample = _currentSample + 1;
                Reset();
            }
            _currentSample++;
        }
    }

    /// <summary>
    /// Despite the property names, the two float values are the per-channel root-mean-square values
    /// computed by Add, not peaks.
    /// </summary>
    class MaxSampleEventArgs : EventArgs
    {
        private int _startSample;
        private int _endSample;
        private float _maxSampleLeft;
        private float _maxSampleRight;

        public MaxSampleEventArgs(int startSample, int endSample, float maxSampleLeft, float maxSampleRight)
        {
            StartSample = startSample;
            EndSample = endSample;
            MaxSampleLeft = maxSampleLeft;
            MaxSampleRight = maxSampleRight;
        }

        public int StartSample
        {
            get { return _startSample; }
            private set { _startSample = value; }
        }

        public int EndSample
        {
            get { return _endSample; }
            private set { _endSample = value; }
        }

        public float MaxSampleLeft
        {
            get { return _maxSampleLeft; }
            private set { _maxSampleLeft = value; }
        }

        public float MaxSampleRight
        {
            get { return _maxSampleRight; }
            private set { _maxSampleRight = value; }
        }
    }
}
