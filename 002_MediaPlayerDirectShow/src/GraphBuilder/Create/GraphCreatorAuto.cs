using DirectShowLib;
using System;
using MediaPlayer.Helpers;
using NewHelpers.Helpers;
using NewHelpers.Logging;

namespace MediaPlayer.DirectShow.GraphBuilder.Create
{
    /// <summary>
    /// Auto creator of graph. 
    /// </summary>
    internal class GraphCreatorAuto : GraphCreatorBase
    {
        /// <summary>
        /// A action before creating graph.
        /// </summary>
        /// <param name="graphBuilder">The graph builder.</param>
        /// <param name="mediaItem">The media item.</param>               
        protected override void PreCreate(IGraphBuilder graphBuilder, IMediaItem mediaItem)
        {
            // The base reset runs first, and then the video choice from PreCreateVideo replaces
            // it.
            base.PreCreate(graphBuilder, mediaItem);
            Pair<EGraphVideoRenderer, IBaseFilter> pair = PreCreateVideo(graphBuilder, mediaItem);
            _videoRendererType = pair.First;
            _videoRenderer = pair.Second;
        }

        /// <summary>
        /// Creates the graph.
        /// </summary>
        /// <param name="graphBuilder">The graph builder.</param>
        /// <param name="mediaItem">The media item.</param>
        /// <returns>Ok if graph is created.</returns>
        protected override bool CreateGraph(IGraphBuilder graphBuilder, IMediaItem mediaItem)
        {
            // Create has already run this check. An exception from it here is not caught below, so
            // Create wraps it.
            CheckInputParameters(graphBuilder, mediaItem);

            try
            {
                // Passing null as the second argument leaves the whole graph to automatic building
                // from the source path.
                int hr = graphBuilder.RenderFile(mediaItem.Source, null);
                DsError.ThrowExceptionForHR(hr);// check result
            }
            catch (Exception ex)
            {
                // A failure is logged and reported as false, so Create returns an unsuccessful
                // result instead of throwing.
                LogWriter.AddException(ex,EMessageType.Error);
                return false;
            }

            return true;
        }
    }
}
