/*
 * Builds a MIDI playback graph by hand. The file is added as a source filter, a MIDI output
 * renderer is added by device path, and GetAudioDecoder supplies the decoder. Source, decoder and
 * renderer are then linked in that order, joining the first output pin of one filter to the first
 * input pin of the next.
 */
namespace MediaPlayer.DirectShow.GraphBuilder.Create.Audio
{
	using DirectShowLib;
	using MediaPlayer.Helpers;

	/// <summary>
	/// Creates and manages midi-file graph
	/// </summary>
	internal class GraphCreatorMidi : GraphCreatorBase
    {

        protected override bool CreateGraph(IGraphBuilder graphBuilder, IMediaItem mediaItem)
        {
            IPin pinSrc, pinDest;
            int result;
            IBaseFilter sourceFilter;

			//Create and add midi filters and create audio render
			IBaseFilter soundRenderer = null;


            result = graphBuilder.AddSourceFilter(mediaItem.Source, "Source Filter", out sourceFilter);
	        DsError.ThrowExceptionForHR(result);

            soundRenderer = FilterGraphTools.AddFilterByDevicePath(graphBuilder, "@device:cm:{4EFE2452-168A-11D1-BC76-00C04FB9453B}\\Default MidiOut Device", "MIDI Renderer");
			IBaseFilter AudioDecoder = GetAudioDecoder(graphBuilder, EAudionType.Midi);
            
            //Render
            result = graphBuilder.AddFilter(soundRenderer, "Renderer");
	        DsError.ThrowExceptionForHR(result);

            // Source -> AudioDecoder
            pinSrc = DsFindPin.ByDirection(sourceFilter, PinDirection.Output, 0);
            pinDest = DsFindPin.ByDirection(AudioDecoder, PinDirection.Input, 0);
            //connect 
            FilterGraphTools.ConnectFilters(graphBuilder, pinSrc, pinDest, false);

            // AudioDecoder -> SoundRender
            pinSrc = DsFindPin.ByDirection(AudioDecoder, PinDirection.Output, 0);
            pinDest = DsFindPin.ByDirection(soundRenderer, PinDirection.Input, 0);
            //connect 
            FilterGraphTools.ConnectFilters(graphBuilder, pinSrc, pinDest, false);

	        // True once no step has thrown; the ConnectFilters calls report nothing back to this
	        // method.
	        return true;
        }

    }
}
