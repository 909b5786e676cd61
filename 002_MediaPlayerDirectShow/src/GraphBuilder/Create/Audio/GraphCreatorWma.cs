namespace MediaPlayer.DirectShow.GraphBuilder.Create.Audio
{
	using MediaPlayer.Helpers;

	/// <summary>
	/// Creates and manages wma-file graph
	/// </summary>
	internal class GraphCreatorWma : GraphCreatorWav
	{
		public GraphCreatorWma()
			: base(EAudionType.Wma)
		{
		}
	}
}
