/*
 * Base exception that carries the media item it concerns. Each constructor that takes an item
 * formats the message as "message:[item]" from the item's ToString, and ToString appends the item
 * once more after the base text.
 */
using System;

namespace MediaPlayer.Exceptions
{
    public class MediaItemException : Exception
    {
        private readonly IMediaItem _mediaItem;

        /// <summary>
        /// MediaItem stays null here, and ToString then ends with ":[]".
        /// </summary>
        public MediaItemException()
            : base()
        {
        }

        /// <summary>
        /// Uses fixed default text; for a MediaItem the message reads like "Exception with Media
        /// Item:[Source: a.mp3, SourceType: LocalFixed, ContentType: Audio]".
        /// </summary>
        public MediaItemException(IMediaItem mediaItem)
            : base(string.Format("{0}:[{1}]", "Exception with Media Item", mediaItem))
        {
            _mediaItem = mediaItem;
        }

        public MediaItemException(string message, IMediaItem mediaItem)
            :base(string.Format("{0}:[{1}]", message, mediaItem))
        {
            _mediaItem = mediaItem;
        }

        public MediaItemException(string message, Exception innerException, IMediaItem mediaItem)
            : base(string.Format("{0}:[{1}]", message, mediaItem), innerException)
        {
            _mediaItem = mediaItem;
        }

        public IMediaItem MediaItem
        {
            get { return _mediaItem; }
        }

        public override string ToString()
        {
            return string.Format("{0}:[{1}]", base.ToString(), _mediaItem);
        }
    }
}
