/*
 * Builds an MP4 graph the same way as the AVI creator, with the same two decoder CLSIDs and an MP4
 * splitter, except that these three filters are added before the default video renderer is
 * created.
 */
namespace MediaPlayer.DirectShow.GraphBuilder.Create.Video
{
	using System;
	using DirectShowLib;
	using MediaPlayer.Helpers;

	/// <summary>
	/// Creates and manages mp4-file graph
	/// </summary>
	internal class GraphCreatorMp4 : GraphCreatorVideo
    {

		protected override bool CreateGraph(IGraphBuilder graphBuilder, IMediaItem mediaItem)
        {
            
            // Filters
            FilterGraphTools.AddFilterFromClsid(graphBuilder, new Guid("{04FE9017-F873-410E-871E-AB91661A4EF7}"), "MP4 decoder");
            FilterGraphTools.AddFilterFromClsid(graphBuilder, new Guid("{0F40E1E5-4F79-4988-B1A9-CC98794E6B55}"), "AudioDecoder");
                       
            FilterGraphTools.AddFilterFromClsid(graphBuilder, new Guid("{61F47056-E400-43D3-AF1E-AB7DFFD4C4AD}"), "MP4 Splitter");

            int result;

            // Skipped when PreCreate already supplied a renderer.
            if (_videoRenderer == null)
            {
                _videoRenderer = (IBaseFilter)new VideoRendererDefault();
                result = graphBuilder.AddFilter(_videoRenderer, "Video Renderer");
                DsError.ThrowExceptionForHR(result);
            }

            // RenderFile connects the file using the filters added above; a failing HRESULT
            // throws.
            result = graphBuilder.RenderFile(mediaItem.Source, null);
            DsError.ThrowExceptionForHR(result);

			return true;
        }

    }
}
