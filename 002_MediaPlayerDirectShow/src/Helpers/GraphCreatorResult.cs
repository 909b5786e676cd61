namespace MediaPlayer.DirectShow.Helpers
{
	using DirectShowLib;

	/// <summary>
	/// Result of a graph creation. The player reads only whether the graph was built; the chosen
	/// video renderer is passed in with it.
	/// </summary>
	public class GraphCreatorResult
	{
		public GraphCreatorResult(bool isSuccess, EGraphVideoRenderer videoRendererType, IBaseFilter videoRenderer)
		{
			IsSuccess = isSuccess;
		}

		public bool IsSuccess { get; private set; }
	}
}
