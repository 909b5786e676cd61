/*
 * Result holder for one analysed audio file: its name, the detected syllable spans and a validity
 * flag. SyllableAnaliser stores invalid entries with null syllables when analysis fails.
 */
using System.Collections.Generic;

namespace MediaPlayer.SplitAudio
{
    public class FileSyllable
    {
        private readonly string _fileName;
        private readonly List<SyllableDuration> _syllables;
        private bool _isValid;

        /// <summary>
        /// FileName and Syllables stay null with this constructor, yet IsValid is still true.
        /// </summary>
        public FileSyllable()
        {
            _isValid = true;
        }

        public FileSyllable(string fileName, List<SyllableDuration> syllables)
        {
            _isValid = true;
            _fileName = fileName;
            _syllables = syllables;
        }

        /// <summary>
        /// Settable so a failed analysis can be marked after construction; Syllables is null on
        /// such entries.
        /// </summary>
        public bool IsValid
        {
            get { return _isValid; }
            set { _isValid = value; }
        }

        public string FileName
        {
            get { return _fileName; }
        }

        public List<SyllableDuration> Syllables
        {
            get { return _syllables; }
        }
    }
}
