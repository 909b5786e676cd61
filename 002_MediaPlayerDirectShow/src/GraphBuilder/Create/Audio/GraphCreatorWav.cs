/*
 * Builds a playback graph for an audio file. It adds a source filter for the item's source, a
 * decoder chosen by audio type and an audio renderer, then connects source to decoder to renderer
 * through the first pin of each. The audio type is WAV by default; subclasses pass another type
 * through the protected constructor.
 */
namespace MediaPlayer.DirectShow.GraphBuilder.Create.Audio
{
	using DirectShowLib;
	using MediaPlayer.Helpers;

	/// <summary>
	/// Creates and manages wav-file graph: source, audio decoder and audio renderer.
	/// </summary>
	internal class GraphCreatorWav : GraphCreatorBase
	{
		private readonly EAudionType _audioType;

		public GraphCreatorWav()
			: this(EAudionType.Wav)
		{
		}

		protected GraphCreatorWav(EAudionType audioType)
		{
			_audioType = audioType;
		}

		protected override bool CreateGraph(IGraphBuilder graphBuilder, IMediaItem mediaItem)
		{
			IBaseFilter sourceFilter;

			int result = graphBuilder.AddSourceFilter(mediaItem.Source, "Source Filter", out sourceFilter);
			// A failing HRESULT throws here, before the decoder or renderer is added.
			DsError.ThrowExceptionForHR(result);

			IBaseFilter audioDecoder = GetAudioDecoder(graphBuilder, _audioType);
			IBaseFilter soundRenderer = (IBaseFilter)new AudioRender();

			result = graphBuilder.AddFilter(soundRenderer, "Renderer");
			DsError.ThrowExceptionForHR(result);

			// Source -> AudioDecoder -> SoundRender
			FilterGraphTools.ConnectFilters(graphBuilder, DsFindPin.ByDirection(sourceFilter, PinDirection.Output, 0), DsFindPin.ByDirection(audioDecoder, PinDirection.Input, 0), false);
			FilterGraphTools.ConnectFilters(graphBuilder, DsFindPin.ByDirection(audioDecoder, PinDirection.Output, 0), DsFindPin.ByDirection(soundRenderer, PinDirection.Input, 0), false);

			return true;
		}
	}
}
