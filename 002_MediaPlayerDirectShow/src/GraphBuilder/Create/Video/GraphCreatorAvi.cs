/*
 * Builds an AVI graph by adding the default video renderer when PreCreate supplied none, then a
 * video decoder, an audio decoder and an AVI splitter by CLSID, and leaving RenderFile to connect
 * the file through them.
 */
namespace MediaPlayer.DirectShow.GraphBuilder.Create.Video
{
	using System;
	using DirectShowLib;
	using MediaPlayer.Helpers;
	
	/// <summary>
	/// Creates and manages avi-file graph
	/// </summary>
	internal class GraphCreatorAvi : GraphCreatorVideo
    {

		protected override bool CreateGraph(IGraphBuilder graphBuilder, IMediaItem mediaItem)
        {
            int result;

            if (_videoRenderer == null)
            {
                _videoRenderer = (IBaseFilter)new VideoRendererDefault();
                result = graphBuilder.AddFilter(_videoRenderer, "Video Renderer");
                DsError.ThrowExceptionForHR(result);
            }

            // Filters
            FilterGraphTools.AddFilterFromClsid(graphBuilder, new Guid("{04FE9017-F873-410E-871E-AB91661A4EF7}"), "AVI decoder");
            FilterGraphTools.AddFilterFromClsid(graphBuilder, new Guid("{0F40E1E5-4F79-4988-B1A9-CC98794E6B55}"), "AudioDecoder");

            FilterGraphTools.AddFilterFromClsid(graphBuilder, new Guid("{1B544C20-FD0B-11CE-8C63-00AA0044B51E}"), "AVI Splitter");

            

            result = graphBuilder.RenderFile(mediaItem.Source, null);
            DsError.ThrowExceptionForHR(result);

	        return true;
        }
    }
}
