/*
 * Mutable span of integer positions with a computed Duration, used to list detected syllables.
 */
namespace MediaPlayer.SplitAudio
{
    public class SyllableDuration
    {
        private int _start;
        private int _end;

        public int Start
        {
            get { return _start; }
            set { _start = value; }
        }

        public int End
        {
            get { return _end; }
            set { _end = value; }
        }

        /// <summary>
        /// Computed from End minus Start, for example Start 100 and End 250 give 150. It is
        /// negative while End is still zero after the one-argument constructor.
        /// </summary>
        public int Duration
        {
            get { return _end - _start; }
        }

        public SyllableDuration(int start)
        {
            _start = start;
        }

        public SyllableDuration()
        {

        }

        public SyllableDuration(int start,int end)
        {
            this.Start = start;
            this.End = end;
        }

        /// <summary>
        /// Returns an independent copy, so changes to the clone do not affect the original.
        /// </summary>
        public SyllableDuration Clone()
        {
            return new SyllableDuration(_start, _end);
        }

        /// <summary>
        /// This is an overload, not an override of Object.Equals, so default collection lookups and
        /// hashing still compare references. Duration follows from Start and End, so the first test
        /// adds nothing.
        /// </summary>
        public bool Equals(SyllableDuration other)
        {
            return other.Duration == this.Duration && other.Start == this.Start && other.End == this.End;
        }
    }
}
