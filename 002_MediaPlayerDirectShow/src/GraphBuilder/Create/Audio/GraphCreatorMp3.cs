/*
 * Builds an MP3 playback graph by hand. The file becomes a source filter, and an MPEG-1 splitter
 * added by CLSID, the decoder from GetAudioDecoder and an AudioRender filter follow it. They are
 * chained source to splitter to decoder to renderer, each link joining the first output pin to the
 * next filter's first input pin. Adding the source or the renderer throws on a failing HRESULT.
 */
namespace MediaPlayer.DirectShow.GraphBuilder.Create.Audio
{
	using System;
	using System.Runtime.InteropServices;
	using DirectShowLib;
	using MediaPlayer.Helpers;

	/// <summary>
	/// Creates and manages MP3-file graph
	/// </summary>
    internal class GraphCreatorMp3 : GraphCreatorBase
    {
        protected override bool CreateGraph(IGraphBuilder graphBuilder, IMediaItem mediaItem)
        {
            IPin pinSrc, pinDest;
            int result;
            IBaseFilter sourceFilter;

            IBaseFilter soundRenderer = null;


            result = graphBuilder.AddSourceFilter(mediaItem.Source, "Source Filter", out sourceFilter);
            DsError.ThrowExceptionForHR(result);

            // The renderer is created directly and enters the graph only through the AddFilter
            // call below, under the name Renderer.
            soundRenderer = (IBaseFilter)new AudioRender();

            //Create Filters

            //Mpeg Splitter
            IBaseFilter MpegSplitter = FilterGraphTools.AddFilterFromClsid(graphBuilder, new Guid("336475D0-942A-11CE-A870-00AA002FEAB5"), "Mpeg1 Splitter");
            //Audio Decoder
            IBaseFilter AudioDecoder = GetAudioDecoder(graphBuilder, EAudionType.Mp3);
            
            //Sound Render
            result = graphBuilder.AddFilter(soundRenderer, "Renderer");
	        DsError.ThrowExceptionForHR(result);

            // Source -> Splitter
            pinSrc = DsFindPin.ByDirection(sourceFilter, PinDirection.Output, 0);
            pinDest = DsFindPin.ByDirection(MpegSplitter, PinDirection.Input, 0);
            //connect 
            
            FilterGraphTools.ConnectFilters(graphBuilder, pinSrc, pinDest, false);

            // Splitter -> AudioDecoder
            pinSrc = DsFindPin.ByDirection(MpegSplitter, PinDirection.Output, 0);
            pinDest = DsFindPin.ByDirection(AudioDecoder, PinDirection.Input, 0);
            //connect 
            FilterGraphTools.ConnectFilters(graphBuilder, pinSrc, pinDest, false);

            // AudioDecoder -> SoundRender
            pinSrc = DsFindPin.ByDirection(AudioDecoder, PinDirection.Output, 0);
            pinDest = DsFindPin.ByDirection(soundRenderer, PinDirection.Input, 0);
            //connect 
            FilterGraphTools.ConnectFilters(graphBuilder, pinSrc, pinDest, false);

			// Releases this method's wrapper reference to the decoder after the last connection
			// has used it; a null decoder is skipped.
			if (AudioDecoder != null)
				Marshal.ReleaseComObject(AudioDecoder);

			return true;
        }

    }
}
