using System;
using System.IO;
using NAudio.Wave;

namespace MediaPlayer.Tests
{
    /// <summary>
    /// The test media, and copies of it in a folder of their own that is deleted with the object.
    /// </summary>
    public sealed class MediaFiles : IDisposable
    {
        public const string Wav = "Media/speech.wav";
        public const string Mp3 = "Media/speech.mp3";

        public readonly string Folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        public MediaFiles()
        {
            Directory.CreateDirectory(Folder);
        }

        public string Copy(string media)
        {
            var path = Path.Combine(Folder, Path.GetFileName(media));
            File.Copy(Path.GetFullPath(media), path);
            return path;
        }

        public string Write(string name, string text)
        {
            var path = Path.Combine(Folder, name);
            File.WriteAllText(path, text);
            return path;
        }

        /// <summary>
        /// A 22050 Hz mono 16-bit WAV of 250 ms tone bursts, each followed by 200 ms of silence.
        /// </summary>
        public string WriteBursts(string name, int bursts, int frequency)
        {
            var path = Path.Combine(Folder, name);
            using (var writer = new WaveFileWriter(path, new WaveFormat(22050, 16, 1)))
            {
                for (var i = 0; i < bursts * 9922; i++)
                {
                    var t = i % 9922;
                    writer.WriteSample(t < 5512 ? 0.37f * (float)Math.Sin(2 * Math.PI * frequency * t / 22050) : 0f);
                }
            }
            return path;
        }

        public void Dispose()
        {
            Directory.Delete(Folder, true);
        }
    }
}
