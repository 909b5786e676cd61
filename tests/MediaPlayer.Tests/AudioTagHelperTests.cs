/*
 * Checks AudioTagHelper against media files made by MediaFiles, which each test disposes when its
 * using block ends. A stored list of spans must come back from Load with the same bounds in the
 * same order. A file with text content under an audio name must report Error and fail to load.
 */
using System.Collections.Generic;
using MediaPlayer.SplitAudio;
using Xunit;

namespace MediaPlayer.Tests
{
    public class AudioTagHelperTests
    {
        [Theory]
        [InlineData(MediaFiles.Wav)]
        [InlineData(MediaFiles.Mp3)]
        public void ChangeStoresTheSpansThatLoadReads(string media)
        {
            using (var files = new MediaFiles())
            {
                var path = files.Copy(media);
                var helper = new AudioTagHelper();
                Assert.True(helper.IsNeedReAnalyze(path));
                Assert.Equal(AudioTagHelper.EAnalyzeStatus.NotAnalyzed, helper.GetStatus(path));

                // Two spans go in; Load must give back the four bounds 0, 500, 900, 1200 in this
                // order.
                helper.Change(path, new List<SyllableDuration> { new SyllableDuration(0, 500), new SyllableDuration(900, 1200) });

                Assert.True(helper.IsHasTag(path));
                Assert.Equal(AudioTagHelper.EAnalyzeStatus.Analyzed, helper.GetStatus(path));
                var loaded = helper.Load(path);
                Assert.Equal(new[] { 0, 500, 900, 1200 }, new[] { loaded[0].Start, loaded[0].End, loaded[1].Start, loaded[1].End });
            }
        }

        [Fact]
        public void AFileThatIsNotAudioNeedsAnalysisAndCannotBeLoaded()
        {
            using (var files = new MediaFiles())
            {
                var path = files.Write("text.mp3", "not audio");
                var helper = new AudioTagHelper();

                // Here needing reanalysis comes with Error, not NotAnalyzed, which tells an
                // unreadable file from an untagged one.
                Assert.True(helper.IsNeedReAnalyze(path));
                Assert.Equal(AudioTagHelper.EAnalyzeStatus.Error, helper.GetStatus(path));
                Assert.Throws<WrongFormatOrCorruptedFile>(() => helper.Load(path));
            }
        }
    }
}
