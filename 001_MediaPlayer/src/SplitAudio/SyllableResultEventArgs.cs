/*
 * Event data wrapping the full list of per-file syllable results; the list is passed by reference,
 * not copied.
 */
using System;
using System.Collections.Generic;

namespace MediaPlayer.SplitAudio
{
    class SyllableResultEventArgs : EventArgs
    {
        private List<FileSyllable> _result;

        public SyllableResultEventArgs(List<FileSyllable> result)
        {
            _result = result;
        }

        public List<FileSyllable> Result
        {
            get { return _result; }
        }
    }
}
