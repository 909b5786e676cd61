/*
 * A NotSupportedException subtype for video that cannot be handled. It has the usual message,
 * inner-exception and serialization constructors, each of which defers to the base.
 */
using System;
using System.Runtime.Serialization;

namespace MediaPlayer.Exceptions
{
    public class VideoNotSupportedException : NotSupportedException
    {
        public VideoNotSupportedException()
            : base()
        {
        }

        public VideoNotSupportedException(string message)
            : base(message)
        {
        }

        public VideoNotSupportedException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Required for runtime serialization to rebuild the exception from stored data.
        /// </summary>
        protected VideoNotSupportedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
