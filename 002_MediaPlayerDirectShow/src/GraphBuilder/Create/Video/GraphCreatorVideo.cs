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
	}
}
