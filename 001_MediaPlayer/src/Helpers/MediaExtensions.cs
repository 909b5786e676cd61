/*
 * Lazily built singleton holding fixed, read-only lists of file extensions grouped by media kind.
 * The static properties expose those lists, and CheckExtension maps a path to a content-type flag
 * value by looking up its lower-cased extension in the audio and video lists.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;

namespace MediaPlayer.Helpers
{
    public class MediaExtensions
    {
        private readonly ReadOnlyCollection<string> _video;
        private readonly ReadOnlyCollection<string> _audio;
        private readonly ReadOnlyCollection<string> _known;
        private readonly ReadOnlyCollection<string> _videoFlash;
        private readonly ReadOnlyCollection<string> _videoDS;

        /// <summary>
        /// Guards creation of the single instance across threads.
        /// </summary>
        private static readonly object Lock = new object();
        private static MediaExtensions _instance;

        /// <summary>
        /// Takes the lock on every access, not only on first creation, so the constructor can run
        /// at most once.
        /// </summary>
        protected static MediaExtensions Instance
        {
            get
            {
                lock (Lock)
                {
                    if (_instance == null)
                    {
                        _instance = new MediaExtensions();
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// Builds every list once. Extensions are lower case with a leading dot so they compare
        /// directly with Path.GetExtension output after ToLower.
        /// </summary>
        private MediaExtensions()
        {
            var listAudio = new List<string>();
            listAudio.Add(".mp3");
            listAudio.Add(".wav");
            listAudio.Add(".wma");
            listAudio.Add(".mid");
            listAudio.TrimExcess();
            _audio = listAudio.AsReadOnly();

            var listVideo = new List<string>();
            listVideo.Add(".flv");
            listVideo.Add(".swf");
            listVideo.Add(".avi");
            listVideo.Add(".mpg");
            listVideo.Add(".mpeg");
            listVideo.Add(".mp4");
            listVideo.Add(".wmv");
            listVideo.TrimExcess();
            _video = listVideo.AsReadOnly();

            // The flash subset holds only ".swf".
            var listVideoF = new List<string>();
            listVideoF.Add(".swf");
            listVideo.TrimExcess();
            _videoFlash = listVideoF.AsReadOnly();

            // This set matches Video without ".swf".
            var listVideoDS = new List<string>();
            listVideoDS.Add(".avi");
            listVideoDS.Add(".mpg");
            listVideoDS.Add(".mpeg");
            listVideoDS.Add(".mp4");
            listVideoDS.Add(".wmv");
            listVideoDS.Add(".flv");
            listVideoDS.TrimExcess();
            _videoDS = listVideoDS.AsReadOnly();

            // Known is audio followed by video. The two lists share no entries, so the union has
            // no duplicates, 4 + 7 = 11 items.
            var listKnown = new List<string>(listAudio.Count + listVideo.Count);
            listKnown.AddRange(listAudio);
            listKnown.AddRange(listVideo);
            _known = listKnown.AsReadOnly();
        }

        public static ReadOnlyCollection<string> Video
        {
            get
            {
                return Instance._video;
            }
        }

        public static ReadOnlyCollection<string> Audio
        {
            get
            {
                return Instance._audio;
            }
        }

        public static ReadOnlyCollection<string> Known
        {
            get
            {
                return Instance._known;
            }
        }

        public static ReadOnlyCollection<string> VideoFlash
        {
            get
            {
                return Instance._videoFlash;
            }
        }

        public static ReadOnlyCollection<string> VideoDS
        {
            get { return Instance._videoDS; }
        }

        /// <summary>
        /// The match is case-insensitive because the extension is lower-cased first. For example
        /// "Song.MP3" gives ".mp3", which yields Audio. "notes.txt" and a name with no extension
        /// (empty extension) match neither list and end as NotSupported, so this method never
        /// returns None.
        /// </summary>
        public static EContentType CheckExtension(string value)
        {
            EContentType result = EContentType.None;
            var extension = Path.GetExtension(value).ToLower();

            if (Instance._audio.Contains(extension))
            {
                result = EContentType.Audio;
            }

            if (Instance._video.Contains(extension))
            {
                // Uses a bitwise OR so that an extension found in both lists would carry both
                // flags; with the current lists each extension sets only one of them.
                result |= EContentType.Video;    
            }

            if (result == EContentType.None)
            {
                result = EContentType.NotSupported;
            }

            return result;
        }
    }
}
