/*
 * Builds an MPEG graph: adds a video decoder, an audio decoder and an MPEG splitter by CLSID, adds
 * the default video renderer only when PreCreate supplied none, then lets RenderFile connect the
 * file through the filters already in the graph.
 */
namespace MediaPlayer.DirectShow.GraphBuilder.Create.Video
{
	using System;
	using DirectShowLib;
	using MediaPlayer.Helpers;

	/// <summary>
	/// Creates and manages mpg-file graph
	/// </summary>
	internal class GraphCreatorMpg : GraphCreatorVideo
    {

        protected override bool CreateGraph(IGraphBuilder graphBuilder, IMediaItem mediaItem)
        {
            // Filters
            FilterGraphTools.AddFilterFromClsid(graphBuilder, new Guid("{04FE9017-F873-410E-871E-AB91661A4EF7}"), "MPEG decoder");
            FilterGraphTools.AddFilterFromClsid(graphBuilder, new Guid("{0F40E1E5-4F79-4988-B1A9-CC98794E6B55}"), "AudioDecoder");
            FilterGraphTools.AddFilterFromClsid(graphBuilder, new Guid("{D3D9D58B-45B5-48AB-B199-B8C40560AEC7}"), "MPEG Splitter");

            int result;

            if (_videoRenderer == null)
            {
                _videoRenderer = (IBaseFilter)new VideoRendererDefault();
                result = graphBuilder.AddFilter(_videoRenderer, "Video Renderer");
                DsError.ThrowExceptionForHR(result);
            }

            // A failing HRESULT from RenderFile throws, so the true below means the graph was
            // rendered.
            result = graphBuilder.RenderFile(mediaItem.Source, null);
            DsError.ThrowExceptionForHR(result);

	        return true;
        }

    }
}
