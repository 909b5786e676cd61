/*
 * Checks how MediaItem treats a path: an existing bundled WAV, a missing file, a file with an
 * extension it does not play, and a null path. It then checks the extension table in
 * MediaExtensions.CheckExtension and that FileFormatHelper tells the bundled MP3 from the bundled
 * WAV.
 */
using System.IO;
using MediaPlayer.Helpers;
using MediaPlayer.SplitAudio;
using Xunit;

namespace MediaPlayer.Tests
{
    public class MediaItemTests
    {
        [Fact]
        public void AnExistingFileIsAvailableAudio()
        {
            var item = new MediaItem(Path.GetFullPath(MediaFiles.Wav));

            Assert.Equal(EContentType.Audio, item.ContentType);
            Assert.Equal(".wav", item.Extension);
            Assert.Equal("speech.wav", item.Name);
            Assert.Equal(EMediaItemSourceType.LocalFixed, item.SourceType);
            Assert.True(item.IsMediaAvailable);
            Assert.False(item.IsEmpty);
        }

        [Fact]
        public void AMissingFileOrAnUnknownExtensionIsRefused()
        {
            using (var files = new MediaFiles())
            {
                // A missing file is refused by the constructor itself. An existing .txt file
                // builds an item marked NotSupported, and a null path builds an empty item without
                // throwing.
                Assert.Throws<FileNotFoundException>(() => new MediaItem(Path.Combine(files.Folder, "missing.wav")));
                Assert.Equal(EContentType.NotSupported, new MediaItem(files.Write("notes.txt", "text")).ContentType);
                Assert.True(new MediaItem(null).IsEmpty);
            }
        }

        /// <summary>
        /// Matching ignores case, and a path with no extension counts as NotSupported.
        /// </summary>
        [Theory]
        [InlineData("a.MP3", EContentType.Audio)]
        [InlineData("a.avi", EContentType.Video)]
        [InlineData("a.swf", EContentType.Video)]
        [InlineData("a.txt", EContentType.NotSupported)]
        [InlineData("a", EContentType.NotSupported)]
        public void CheckExtensionMapsTheExtension(string path, EContentType expected)
        {
            Assert.Equal(expected, MediaExtensions.CheckExtension(path));
        }

        [Fact]
        public void FileFormatHelperTellsMp3FromWav()
        {
            Assert.True(FileFormatHelper.IsMp3File1(MediaFiles.Mp3));
            Assert.False(FileFormatHelper.IsWavFile1(MediaFiles.Mp3));
            Assert.True(FileFormatHelper.IsWavFile1(MediaFiles.Wav));
            Assert.False(FileFormatHelper.IsMp3File1(MediaFiles.Wav));
        }
    }
}
