namespace MediaPlayer.DirectShow.GraphBuilder.Create.Video
{
	using DirectShowLib;
	using NewHelpers.Helpers;

	/// <summary>
	/// Contains common stuff for creating video graph in MP4, MPG, AVI, etc.
	/// </summary>
	public abstract class GraphCreatorVideo : GraphCreatorBase
	{
		/// <summary>
		/// Runs before CreateGraph so that subclasses can see whether a video renderer was already
		/// chosen.
		/// </summary>
		protected override void PreCreate(IGraphBuilder graphBuilder, IMediaItem mediaItem)
		{
			base.PreCreate(graphBuilder, mediaItem);
			// Stores the renderer type and filter picked by PreCreateVideo; the filter may be
			// null.
			Pair<EGraphVideoRenderer, IBaseFilter> videoCreateResult = PreCreateVideo(graphBuilder, mediaItem);
			_videoRendererType = videoCreateResult.First;
			_videoRenderer = videoCreateResult.Second;
		}

		/// <summary>
		/// Adds the default video renderer when PreCreate supplied none and leaves the rest of the
		/// graph to RenderFile; a failing HRESULT throws.
		/// </summary>
		protected override bool CreateGraph(IGraphBuilder graphBuilder, IMediaItem mediaItem)
		{
			int result;

			if (_videoRenderer == null)
			{
				_videoRenderer = (IBaseFilter)new VideoRendererDefault();
				result = graphBuilder.AddFilter(_videoRenderer, "Video Renderer");
				DsError.ThrowExceptionForHR(result);
			}

			result = graphBuilder.RenderFile(mediaItem.Source, null);
			DsError.ThrowExceptionForHR(result);

			return true;
		}
	}
}
