/*
 * Exception for a media item whose availability is in question. Both constructors hand the item to
 * MediaItemException, which appends the item to the message.
 */
namespace MediaPlayer.Exceptions
{
    public class MediaItemAvailableException : MediaItemException
    {
        public MediaItemAvailableException(IMediaItem mediaItem)
            : base(mediaItem)
        {
        }

        public MediaItemAvailableException(string message, IMediaItem mediaItem)
            : base(message, mediaItem)
        {
        }
    }
}
