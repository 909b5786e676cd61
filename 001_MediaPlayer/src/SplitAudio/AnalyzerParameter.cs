/*
 * Mutable settings bag for the syllable analysis: minimum silence and syllable lengths, the
 * neighbouring-syllable durations and a minimum intensity threshold.
 */
namespace MediaPlayer.SplitAudio
{
    public class AnalyzerParameter
    {
        private int _silenceMinDuration;
        private int _prevSyllableDuration;
        private int _nextSyllableDuration;
        private int _syllableMinDuration;
        private float _minIntensity;

        /// <summary>
        /// Leaves every setting at zero; SyllableAnaliser passes no parameter object at all when
        /// none is supplied.
        /// </summary>
        public AnalyzerParameter()
        {

        }

        /// <summary>
        /// Stores the arguments as given, with no range or consistency checks.
        /// </summary>
        public AnalyzerParameter(int silenceMinDuration, int prevSyllableDuration, int nextSyllableDuration, int syllableMinDuration, float minIntensity)
        {
            _silenceMinDuration = silenceMinDuration;
            _prevSyllableDuration = prevSyllableDuration;
            _nextSyllableDuration = nextSyllableDuration;
            _syllableMinDuration = syllableMinDuration;
            _minIntensity = minIntensity;
        }

        /// <summary>
        /// No unit is fixed here; the value is handed on unchanged to WaveAnalyzer, which
        /// interprets it.
        /// </summary>
        public int SilenceMinDuration
        {
            get { return _silenceMinDuration; }
            set { _silenceMinDuration = value; }
        }

        public int PrevSyllableDuration
        {
            get { return _prevSyllableDuration; }
            set { _prevSyllableDuration = value; }
        }

        public int NextSyllableDuration
        {
            get { return _nextSyllableDuration; }
            set { _nextSyllableDuration = value; }
        }

        public int SyllableMinDuration
        {
            get { return _syllableMinDuration; }
            set { _syllableMinDuration = value; }
        }

        /// <summary>
        /// Float threshold stored as given; negative values are not rejected.
        /// </summary>
        public float MinIntensity
        {
            get { return _minIntensity; }
            set { _minIntensity = value; }
        }
    }
}
