using System;
using System.IO;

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

        public void Dispose()
        {
            Directory.Delete(Folder, true);
        }
    }
}
