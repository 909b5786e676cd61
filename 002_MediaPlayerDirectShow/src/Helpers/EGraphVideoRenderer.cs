namespace MediaPlayer.DirectShow
{
	/// <summary>
	/// Video renderer a graph creator chose for the graph.
	/// </summary>
	public enum EGraphVideoRenderer
	{
		/// <summary>
		/// The item has no video stream, so no video renderer.
		/// </summary>
		NoVideo,

		/// <summary>
		/// The default video renderer.
		/// </summary>
		Default,

		/// <summary>
		/// Video Mixing Renderer 7.
		/// </summary>
		Vmr7,

		/// <summary>
		/// Video Mixing Renderer 9.
		/// </summary>
		Vmr9
	}
}
