namespace MediaPlayer.DirectShow.GraphBuilder.Create.Video
{
	/// <summary>
	/// Creates and manages wmv-file graph
	/// </summary>
	internal class GraphCreatorWmv : GraphCreatorVideo
	{
	}
}
