using System.IO;
using MediaPlayer;
using MediaPlayer.Exceptions;
using Xunit;

namespace MediaPlayer.Tests
{
    public class MediaItemTests
    {
        [Fact]
        public void ExistingWavFileIsAudio()
        {
            var item = new MediaItem(Path.GetFullPath("Media/tone.wav"));
            Assert.False(item.IsEmpty);
        }
    }
}
