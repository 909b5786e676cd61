/*
 * Exception for a media item that could not be loaded. It falls back to the fixed text "Cannot
 * load Media Item" and can wrap the underlying cause.
 */
using System;

namespace MediaPlayer.Exceptions
{
    public class MediaItemLoadException : MediaItemException
    {
        public MediaItemLoadException(IMediaItem mediaItem)
            : base("Cannot load Media Item", mediaItem)
        {
        }

        /// <summary>
        /// Chains to the three-argument constructor so the default text and the inner exception
        /// both reach the base.
        /// </summary>
        public MediaItemLoadException(IMediaItem mediaItem, Exception innerException)
            : this("Cannot load Media Item", innerException, mediaItem)
        {
        }

        public MediaItemLoadException(string message, Exception innerException, IMediaItem mediaItem)
            : base(message, innerException, mediaItem)
        {
        }
    }
}
