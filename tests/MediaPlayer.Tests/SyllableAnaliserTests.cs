/*
 * Runs SyllableAnaliser over the bundled speech files and over WAVs written for each test, and
 * checks the start and end of each span in milliseconds. The cases cover ProgressHelper events
 * with a file that fails to decode, a WAV whose tone bytes pass for an MP3 frame, a tone lasting
 * to the file's end, and the default parameters.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MediaPlayer.SplitAudio;
using NAudio.Wave;
using NewHelpers.Helpers;
using Xunit;

namespace MediaPlayer.Tests
{
    public class SyllableAnaliserTests
    {
        [Fact]
        public void StartSplitsEachFileAndReportsProgress()
        {
            using (var files = new MediaFiles())
            {
                var progress = new ProgressHelper();
                var events = new List<string>();
                SyllableProgressEventArgs last = null;
                progress.Begin += (s, e) => events.Add("begin");
                // Only the last Progress arguments are kept. Begin and Complete are each expected
                // once for the whole batch, not once per file.
                progress.Progress += (s, e) => last = (SyllableProgressEventArgs)e;
                progress.Complete += (s, e) => events.Add("complete");
                var broken = files.Write("broken.mp3", "not audio");

                var result = new SyllableAnaliser(progress, new AnalyzerParameter(300, 0, 0, 50, 0.045f))
                    .Start(new[] { Path.GetFullPath(MediaFiles.Wav), Path.GetFullPath(MediaFiles.Mp3), broken });

                Assert.Equal(new[] { "begin", "complete" }, events);
                Assert.Equal(30, last.MaxTotalValue);
                Assert.Equal(3, result.Count);
                foreach (var file in new[] { result[0], result[1] })
                {
                    Assert.True(file.IsValid);
                    Assert.Equal(2, file.Syllables.Count);
                    Assert.InRange(file.Syllables[0].End, 250, 400);
                    Assert.InRange(file.Syllables[1].Start, 750, 900);
                    Assert.InRange(file.Syllables[1].End, 1050, 1200);
                }
                Assert.False(result[2].IsValid);
                Assert.Null(result[2].Syllables);
            }
        }

        [Fact]
        public void AWavThatTheMp3ReaderAcceptsIsSplitAndTaggedAsAWav()
        {
            using (var files = new MediaFiles())
            {
                // 1560 Hz bursts hold bytes that NAudio's MP3 reader takes for a frame.
                var path = files.WriteBursts("bursts.wav", 5, 1560);
                // Each burst takes 9922 samples, 450 ms at 22050 Hz, and its first 250 ms are
                // tone. The fifth tone therefore ends at 4 × 450 + 250 = 2050 ms, and the 200 ms
                // gaps are expected not to split the bursts.
                var analiser = new SyllableAnaliser(new AnalyzerParameter(300, 0, 0, 50, 0.045f));
                var spans = analiser.Start(new[] { path })[0].Syllables;
                Assert.Single(spans);
                Assert.InRange(spans[0].End, 1950, 2150);

                var helper = new AudioTagHelper();
                // Once the spans are written in as tags, the file must still be recognised as a
                // WAV, the tag must read back the same end, and analysing it again must still give
                // one span.
                helper.Change(path, spans);

                Assert.True(FileFormatHelper.IsWavFile1(path));
                Assert.Equal(spans[0].End, helper.Load(path)[0].End);
                Assert.Single(analiser.Start(new[] { path })[0].Syllables);
            }
        }

        [Fact]
        public void ASyllableThatLastsToTheEndOfTheFileIsKept()
        {
            using (var files = new MediaFiles())
            {
                // Half a second of silence, then a tone up to the end of the one-second file.
                var path = Path.Combine(files.Folder, "ends-loud.wav");
                using (var writer = new WaveFileWriter(path, new WaveFormat(22050, 16, 1)))
                {
                    for (var i = 0; i < 22050; i++)
                    {
                        writer.WriteSample(i < 11025 ? 0f : 0.37f * (float)Math.Sin(2 * Math.PI * 440 * i / 22050));
                    }
                }

                // 22050 samples make one second, and the tone starts at sample 11025, which is 500
                // ms. The span should start near 500 ms and end exactly at 1000 ms, the file's
                // end.
                var spans = new SyllableAnaliser(new AnalyzerParameter(300, 0, 0, 50, 0.045f)).Start(new[] { path })[0].Syllables;

                Assert.Single(spans);
                Assert.InRange(spans[0].Start, 480, 520);
                Assert.Equal(1000, spans[0].End);
            }
        }

        [Fact]
        public void PaddingStaysWithinTheFile()
        {
            // With the default parameters, the first span is expected to start exactly at 0 ms and
            // the second to end exactly at 1500 ms, so neither runs past those bounds.
            var result = new SyllableAnaliser().Start(new[] { Path.GetFullPath(MediaFiles.Wav) });

            var syllables = result[0].Syllables;
            Assert.Equal(0, syllables[0].Start);
            Assert.Equal(1500, syllables[1].End);
        }
    }
}
