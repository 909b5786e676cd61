/*
 * Finds spans of sound in a stereo sample stream and returns them as millisecond ranges. Start
 * reads the whole stream in 4096-byte chunks. Each read raises Sample events, which feed
 * SampleAggregator. Its MaximumCalculated callback opens a span when a window's peak is above the
 * intensity threshold and closes the span on the next quiet window. After reading, Start closes
 * any span still open. It then drops short spans, merges spans separated by short silences and
 * pads each result, clamping it to the stream length.
 */
using System;
using System.Collections.Generic;
using NAudio.Wave;
using NewHelpers.Logging;

namespace MediaPlayer.SplitAudio
{
    class WaveAnalyzer
    {
        #region Constants
        private const int SyllableMinDuration = 50;
        private const int SilenceMinDuration = 300;
        private const int PrevSyllableDuration = 200;
        private const int NextSyllableDuration = 550;

        private const float MinIntensity = 0.045f;
        private const int MillisecondsInSecond = 1000;
        #endregion

        #region Private fields
        private readonly WaveChannel32 _inputStream;
        private readonly SampleAggregator _aggregator = new SampleAggregator();
        private readonly List<SyllableDuration> _syllables = new List<SyllableDuration>();
        private SyllableDuration _currentSyllableDuration;
        private readonly Int32 _silenceMinDuration;
        private readonly Int32 _syllableMinDuration;
        private readonly Int32 _prevSyllableDuration;
        private readonly Int32 _nextSyllableDuration;
        private readonly Single _minIntensity;
        #endregion

        #region Events
        public event NewHelpers.Delegates.VoidGeneric<Double> Progress;
        #endregion

        /// <summary>
        /// Uses the class constants as defaults: 300 ms minimum silence, 200 ms lead-in, 550 ms
        /// tail, 50 ms minimum span and a peak threshold of 0.045.
        /// </summary>
        public WaveAnalyzer(WaveChannel32 inputStream) : this(inputStream, new AnalyzerParameter(SilenceMinDuration, PrevSyllableDuration, NextSyllableDuration, SyllableMinDuration, MinIntensity))
        {
        }
        public WaveAnalyzer(WaveChannel32 inputStream, AnalyzerParameter analyzerParameter)
        {
            _inputStream = inputStream;
            _minIntensity = analyzerParameter.MinIntensity;
            _syllableMinDuration = analyzerParameter.SyllableMinDuration;
            _nextSyllableDuration = analyzerParameter.NextSyllableDuration;
            _prevSyllableDuration = analyzerParameter.PrevSyllableDuration;
            _silenceMinDuration = analyzerParameter.SilenceMinDuration;
            _aggregator.MaximumCalculated += AggregatorMaximumCalculated;
        }

        public List<SyllableDuration> Start()
        {
            _inputStream.Sample += InputStreamSample;
            // Sets NotificationCount to a hundredth of the sample rate, e.g. 441 for 44100 Hz,
            // which is 10 ms worth of samples.
            _aggregator.NotificationCount = _inputStream.WaveFormat.SampleRate/100;
            var numberOfBytes = 4096;
            var buffer = new byte[numberOfBytes];
            while (_inputStream.Position < _inputStream.Length)
            {
                var bytesToRead = Math.Min((_inputStream.Length - _inputStream.Position), buffer.Length);
                // The read itself does the work, because it raises Sample events that drive the
                // span detection.
                _inputStream.Read(buffer, 0, (int)bytesToRead);
                if (Progress != null)
                {
                    // Progress gets the fraction of the stream read so far, from 0 to 1.
                    Progress((Double)_inputStream.Position/_inputStream.Length);
                }
            }
            if (_currentSyllableDuration != null)
            {
                _currentSyllableDuration.End = (Int32)_inputStream.TotalTime.TotalMilliseconds;
                _syllables.Add(_currentSyllableDuration);
                _currentSyllableDuration = null;
            }
            var s1 = FilterByMinSyllable(_syllables, _syllableMinDuration);
            var s2 = FilterByMinSilence(s1, _silenceMinDuration, _syllableMinDuration);
            // Filters are applied in this order so that merging sees only spans that already
            // passed the length check, and padding is applied last.
            var s3 = CorrectSyllableDuration(s2, _prevSyllableDuration, _nextSyllableDuration, (Int32)_inputStream.TotalTime.TotalMilliseconds);
            return s3;
        }

        /// <summary>
        /// Multiplies in 64 bits before dividing, so large sample indexes do not overflow, e.g.
        /// index 88200 at 44100 Hz gives 2000 ms.
        /// </summary>
        private static Int32 MilisecondsBySampleIndex(Int32 sampleRate, Int64 index)
        {
            Int64 ms = index*MillisecondsInSecond/sampleRate;
            return (Int32) ms;
        }
        private void InputStreamSample(Object sender, SampleEventArgs e)
        {
            _aggregator.Add(e.Left, e.Right);
        }
        private void AggregatorMaximumCalculated(Object sender, MaxSampleEventArgs e)
        {
            // A window counts as sound if either channel's peak is strictly above the threshold.
            switch (e.MaxSampleLeft > _minIntensity || e.MaxSampleRight > _minIntensity)
            {
                case true:
                    // Only the first loud window sets Start; later loud windows leave the open
                    // span unchanged.
                    switch (_currentSyllableDuration == null)
                    {
                        case true:
                            _currentSyllableDuration = new SyllableDuration();
                            _currentSyllableDuration.Start = MilisecondsBySampleIndex(_inputStream.WaveFormat.SampleRate, e.StartSample);
                            break;
                        case false:
                            break;
                    }
                    break;
                case false:
                    // A quiet window closes any open span at that window's last sample. A span
                    // still open when the stream ends is closed at the stream's end in Start.
                    switch (_currentSyllableDuration != null)
                    {
                        case true:
                            _currentSyllableDuration.End = MilisecondsBySampleIndex(_inputStream.WaveFormat.SampleRate, e.EndSample);
                            _syllables.Add(_currentSyllableDuration);
                            _currentSyllableDuration = null;
                            break;
                    }
                    break;
            }
            
        }
        /// <summary>
        /// Widens each span by the lead-in and tail and clamps it to 0..duration, e.g. 100–400 in a
        /// 10000 ms stream becomes 0–950, and 9700–9900 becomes 9500–10000. Padded spans are not
        /// merged again, so they may overlap.
        /// </summary>
        private static List<SyllableDuration> CorrectSyllableDuration(IEnumerable<SyllableDuration> syllables, Int32 prevSyllableDuration, Int32 nextSyllableDuration, int duration)
        {
            var result = new List<SyllableDuration>();
            foreach (var s in syllables)
            {
                var start = s.Start - prevSyllableDuration;
                var end = s.End + nextSyllableDuration;
                var actualStart = Math.Max(start, 0);
                var actualEnd = Math.Min(end, duration);
                var actualSyllableDuration = new SyllableDuration(actualStart, actualEnd);
                result.Add(actualSyllableDuration);
            }
            return result;
        }
        /// <summary>
        /// Keeps spans whose length is at least minSyllable, e.g. with 50 ms a 1000–1040 span is
        /// dropped and a 1000–1050 span is kept.
        /// </summary>
        private static List<SyllableDuration> FilterByMinSyllable(IEnumerable<SyllableDuration> syllables, Int32 minSyllable)
        {
            var result = new List<SyllableDuration>();
            foreach (var s in syllables)
            {
                if (s.End - s.Start >= minSyllable)
                {
                    result.Add(s);
                }
            }
            return result;
        }
        /// <summary>
        /// Merges neighbours whose gap is not more than silenceMinDuration. For example, with 300
        /// ms, spans 1000–1200 and 1450–1600 (a 250 ms gap) become 1000–1600. A next span starting
        /// at 2000 (a 400 ms gap) starts a new group. Groups closed in the loop are added
        /// unchecked, but the final group is added only if its Duration reaches
        /// syllableMinDuration.
        /// </summary>
        private static List<SyllableDuration> FilterByMinSilence(ICollection<SyllableDuration> syllables, Int32 silenceMinDuration, Int32 syllableMinDuration)
        {
            if (syllables.Count == 0)
            {
                return new List<SyllableDuration>();
            }
            var result = new List<SyllableDuration>();

            SyllableDuration accumulatedSyllableDuration = null;

            foreach (var s in syllables)
            {
                if (accumulatedSyllableDuration == null)
                {
                    accumulatedSyllableDuration = s.Clone();
                    continue;
                }
                // Gaps are measured from the accumulated group's current End, so a chain of short
                // gaps keeps extending one group.
                if (s.Start - accumulatedSyllableDuration.End > silenceMinDuration)
                {
                    result.Add(accumulatedSyllableDuration);
                    accumulatedSyllableDuration = s.Clone();
                    continue;
                }
                accumulatedSyllableDuration.End = s.End;
            }

            if (accumulatedSyllableDuration != null && accumulatedSyllableDuration.Duration >= syllableMinDuration)
            {
                result.Add(accumulatedSyllableDuration);
            }
            return result;
        }
    }
}
