using System;
using MediaPlayer.DirectShow.GraphBuilder.Create.Audio;
using MediaPlayer.DirectShow.GraphBuilder.Create.Video;

namespace MediaPlayer.DirectShow.GraphBuilder.Create
{
    /// <summary>
    /// A factory of graph creators.
    /// </summary>
    static class GraphCreatorFactory
    {        
        /// <summary>
        /// Get the graph creator.
        /// </summary>
        /// <param name="mediaItem">The media item.</param>
        /// <param name="isAuto">If true always return <see cref = "GraphCreatorAuto"/> .</param>
        /// <returns>
        /// Not null. The <see cref = "GraphCreatorBase"/> instance.
        /// </returns>
        internal static GraphCreatorBase Get(IMediaItem mediaItem, bool isAuto)
        {            
            // Any exception, such as a null item or extension, falls back to automatic building,
            // so the result is never null.
            try
            {
                if (!isAuto)
                {
                    // Extensions are matched with the leading dot and without regard to case.
                    switch (mediaItem.Extension.ToLower())
                    {
                        case ".mp3":
                            return new GraphCreatorMp3();

                        case ".wav":
                            return new GraphCreatorWav();

                        case ".wma":
                            return new GraphCreatorWma();

                        case ".mid":
                            return new GraphCreatorMidi();

                        case ".avi":
                            return new GraphCreatorAvi();

                        case ".wmv":
                            return new GraphCreatorWmv();

                        case ".flv":
                            return new GraphCreatorFlv();
                    }
                }
                // This is reached when isAuto is true or the extension has no dedicated creator.
                return new GraphCreatorAuto();

            }
            catch (Exception)
            {
                return new GraphCreatorAuto();
            }
        }
    }
}
