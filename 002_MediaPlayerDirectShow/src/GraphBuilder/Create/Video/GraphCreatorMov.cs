namespace MediaPlayer.DirectShow.GraphBuilder.Create.Video
{
	using DirectShowLib;
	using MediaPlayer.Helpers;

	/// <summary>
	/// Creates and manages mov-file graph
	/// </summary>
    internal class GraphCreatorMov : GraphCreatorVideo
    {
    }
}
