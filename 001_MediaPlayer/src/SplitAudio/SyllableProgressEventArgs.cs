/*
 * Progress event data that adds a file name and overall progress across a batch to the base
 * per-item progress. SyllableAnaliser fills all fields in tenths of a file.
 */
using NewHelpers.Helpers;

namespace MediaPlayer.SplitAudio
{
    public class SyllableProgressEventArgs : ProgressEventArgs
    {
        private readonly string _filename;
        private readonly int _currentTotalValue;
        private readonly int _maxTotalValue;

        /// <summary>
        /// Leaves Filename null and both total values at zero.
        /// </summary>
        public SyllableProgressEventArgs(int currentValue, int maxValue)
            : base(currentValue, maxValue)
        {
        }

        public SyllableProgressEventArgs(int currentValue, int maxValue, string filename, int currentTotalValue, int maxTotalValue)
            : base(currentValue, maxValue)
        {
            _filename = filename;
            _currentTotalValue = currentTotalValue;
            _maxTotalValue = maxTotalValue;
        }

        public string Filename
        {
            get { return _filename; }
        }

        /// <summary>
        /// Overall progress in the same unit as MaxTotalValue, for example 15 of 40 while halfway
        /// through the second of four files.
        /// </summary>
        public int CurrentTotalValue
        {
            get { return _currentTotalValue; }
        }

        public int MaxTotalValue
        {
            get { return _maxTotalValue; }
        }
    }
}
