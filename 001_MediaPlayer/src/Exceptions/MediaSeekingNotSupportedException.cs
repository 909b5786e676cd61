/*
 * A NotSupportedException subtype that signals seeking is unavailable. It supplies the standard
 * constructor set, including the serialization constructor, so callers can catch it as either
 * type.
 */
using System;
using System.Runtime.Serialization;

namespace MediaPlayer.Exceptions
{
    public class MediaSeekingNotSupportedException : NotSupportedException
    {
        public MediaSeekingNotSupportedException()
            : base()
        {
        }

        public MediaSeekingNotSupportedException(string message)
            : base(message)
        {
        }

        public MediaSeekingNotSupportedException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Lets the exception be rebuilt by runtime serialization; derived types need to keep this
        /// signature.
        /// </summary>
        protected MediaSeekingNotSupportedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
