using System;
using DirectShowLib;
using MediaPlayer.DirectShow.Helpers;
using MediaPlayer.Exceptions;
using MediaPlayer.Helpers;
using NewHelpers;
using NewHelpers.Helpers;
using NewHelpers.Logging;

namespace MediaPlayer.DirectShow.GraphBuilder.Create
{
    /// <summary>
    /// A creator of graph.
    /// </summary>
    public abstract class GraphCreatorBase
    {
        #region Fields

        /// <summary>
        /// Type of selected video renderer.
        /// </summary>
        protected EGraphVideoRenderer _videoRendererType;

        /// <summary>
        /// Video renderer.
        /// </summary>
        protected IBaseFilter _videoRenderer;

        #endregion

        #region Methods

        /// <summary>
        /// Creates a graph.
        /// </summary>
        /// <param name="graphBuilder">The graph builder.</param>
        /// <param name="mediaItem">The media item.</param>
        /// <returns>The result of graph creation.</returns>
        /// <exception cref="NullReferenceException"><paramref name="graphBuilder"/> is null or <paramref name="mediaItem"/> is null.</exception>
        /// <exception cref="MediaItemAvailableException"><paramref name="mediaItem"/> is not available.</exception>
        /// <exception cref="MediaItemNotSupportedException"><paramref name="mediaItem"/> is not supported.</exception>
        /// <exception cref="CreateErrorsException">Error during creating the graph.</exception>
        public GraphCreatorResult Create(IGraphBuilder graphBuilder, IMediaItem mediaItem)
        {
            // Validation runs outside the try, so a null, unavailable or unsupported item raises
            // its own exception rather than CreateErrorsException.
            CheckInputParameters(graphBuilder, mediaItem);

            // PreCreate is also outside the try, so its exceptions reach the caller unwrapped.
            PreCreate(graphBuilder, mediaItem);

            try
            {
                // A false result is returned rather than thrown. PostCreate still runs when graph
                // building failed.
                bool success = CreateGraph(graphBuilder, mediaItem);

                PostCreate(graphBuilder, mediaItem);

                // The renderer fields hold whatever PreCreate, CreateGraph and PostCreate last set
                // during this call.
                return new GraphCreatorResult(success, _videoRendererType, _videoRenderer);
            }
            catch (Exception ex)
            {
                // Any exception from CreateGraph or PostCreate is wrapped here, with the original
                // kept as the inner exception.
                throw new CreateErrorsException("Error during creating graph builder", ex);
            }
        }

        /// <summary>
        /// A action before creating graph.
        /// </summary>
        /// <param name="graphBuilder">The graph builder.</param>
        /// <param name="mediaItem">The media item.</param>        
        protected virtual void PreCreate(IGraphBuilder graphBuilder, IMediaItem mediaItem)
        {
            // Resetting per call keeps a reused creator from reporting the renderer of an earlier
            // item. Overrides should call this first.
            _videoRendererType = EGraphVideoRenderer.NoVideo;
            _videoRenderer = null;
        }

        /// <summary>
        /// Creates the graph.
        /// </summary>
        /// <param name="graphBuilder">The graph builder.</param>
        /// <param name="mediaItem">The media item.</param>
        /// <returns>Ok if graph is created.</returns>
        protected abstract bool CreateGraph(IGraphBuilder graphBuilder, IMediaItem mediaItem);

        /// <summary>
        /// A action after creating graph.
        /// </summary>
        /// <param name="graphBuilder">The graph builder.</param>
        /// <param name="mediaItem">The media item.</param>        
        protected virtual void PostCreate(IGraphBuilder graphBuilder, IMediaItem mediaItem)
        {
        }

        #endregion

        #region Static  

        /// <summary>
        /// Checks input parameters.
        /// </summary>
        /// <param name="graphBuilder">The graph builder.</param>
        /// <param name="mediaItem">The media item.</param> 
        protected static void CheckInputParameters(IGraphBuilder graphBuilder, IMediaItem mediaItem)
        {            
            // The null checks come first because the later checks read members of mediaItem.
            if (null == graphBuilder)
                throw new System.NullReferenceException("'graphBuilder' should represent instance.");
            if (null == mediaItem )
                throw new System.NullReferenceException("'mediaItem' is null");
            if (!mediaItem.IsMediaAvailable)
                throw new MediaItemAvailableException(mediaItem);
            // ContentType is tested as flags. Audio, Video or both pass, and an item with neither
            // is rejected.
            if (0 == (mediaItem.ContentType & (EContentType.Audio| EContentType.Video)))
                throw new MediaItemNotSupportedException(mediaItem);            
        }

        /// <summary>
        /// Pre creates the video.
        /// </summary>
        /// <param name="graphBuilder">The graph builder.</param>
        /// <param name="mediaItem">The media item.</param>
        protected static Pair<EGraphVideoRenderer, IBaseFilter> PreCreateVideo(IGraphBuilder graphBuilder, IMediaItem mediaItem)
        {
            // Both results carry a null filter. Only the renderer type records whether the item
            // has video.
            if (0==(mediaItem.ContentType & EContentType.Video))
                return new Pair<EGraphVideoRenderer, IBaseFilter>(EGraphVideoRenderer.NoVideo, null);

            return new Pair<EGraphVideoRenderer, IBaseFilter>(EGraphVideoRenderer.Default, null);
        }      

        /// <summary>
        /// Gets the audio decoder.
        /// Link http://msdn.microsoft.com/en-us/library/dd377479.aspx  for MP3 Decoder .
        /// </summary>
        /// <param name="graphBuilder">The graph builder.</param>
        /// <param name="audioType">Input audio type.</param>
        /// <returns>Instance of IBaseFilter or null if the decoder can't be found.</returns>
        protected static IBaseFilter GetAudioDecoder(IGraphBuilder graphBuilder,EAudionType audioType)
        {
           
            IBaseFilter decoder;

            // The default branch serves mp3 and any other audio type.
            switch (audioType)
            {
                case EAudionType.Wav:
                    decoder = FilterGraphTools.AddFilterFromClsid(graphBuilder, new Guid("{D51BD5A1-7548-11CF-A520-0080C77EF58A}"), "WAV Decoder");
                    break;

                case EAudionType.Wma:
                    decoder = FilterGraphTools.AddFilterByDevicePath(graphBuilder, "@device:dmo:{2EEB4ADF-4578-4D10-BCA7-BB955F56320A}{57F2DB8B-E6BB-4513-9D43-DCD2A6593125}", "WMA Decoder");
                    break;

                case EAudionType.Midi:
                    decoder = FilterGraphTools.AddFilterFromClsid(graphBuilder, new Guid("{D51BD5A2-7548-11CF-A520-0080C77EF58A}"), "MIDI Decoder");
                    break;
                default://mp3
                    // The device path differs on Windows XP, but the filter is added under the
                    // same name in both cases.
                    decoder = FilterGraphTools.AddFilterByDevicePath(graphBuilder, 
                        EnvironmentHelper.IsWindowsXp 
                        ?"@device:sw:{083863F1-70DE-11D0-BD40-00A0C911CE86}\\{38BE3000-DBF4-11D0-860E-00A024CFEF6D}"
                        :"@device:dmo:{BBEEA841-0A63-4F52-A7AB-A9B3A84ED38A}{57F2DB8B-E6BB-4513-9D43-DCD2A6593125}", "MP3 Decoder DMO");
                    break;
            }

            // A missing decoder is only logged, so callers must handle a null return.
            if (null == decoder)
                LogWriter.AddException(new Exception("Error when try get Audio decoder!\nAudio type:" + audioType));

            return decoder;
        }

        #endregion

    }
}
