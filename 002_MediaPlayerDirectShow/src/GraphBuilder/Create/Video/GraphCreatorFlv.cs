namespace MediaPlayer.DirectShow.GraphBuilder.Create.Video
{
	/// <summary>
	/// Creates and manages flv-file graph
	/// </summary>
	internal class GraphCreatorFlv : GraphCreatorVideo
	{
	}
}
