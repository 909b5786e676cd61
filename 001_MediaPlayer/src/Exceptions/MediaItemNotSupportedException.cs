/*
 * Exception for a media item whose kind is not handled. Its constructors pass straight to
 * MediaItemException, which formats the item into the message.
 */
namespace MediaPlayer.Exceptions
{
    public class MediaItemNotSupportedException : MediaItemException
    {
        public MediaItemNotSupportedException(IMediaItem mediaItem)
            : base(mediaItem)
        {
        }

        public MediaItemNotSupportedException(string message, IMediaItem mediaItem)
            : base(message, mediaItem)
        {
        }
    }
}
