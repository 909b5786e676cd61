using NAudio.Wave;
using System;

namespace MediaPlayer.SplitAudio
{
    class WaveLoader
    {
        /// <summary>
        /// Tries MP3 first, unless the file is a RIFF/WAVE one, then WAV; any MP3 failure is
        /// swallowed and only a WAV failure is reported as unsupported.
        /// </summary>
        public WaveChannel32 LoadWave(string fileName)
        {
            try
            {
                if (!FileFormatHelper.IsWavFile1(fileName))
                    return new WaveChannel32(new Mp3FileReader(fileName, format => new NLayerFrameDecompressor(format)));
            }
            catch (Exception)
            {
            }
            try
            {
                return new WaveChannel32(new WaveFileReader(fileName));
            }
            catch (Exception)
            {
                throw new InvalidOperationException("Unsupported file format");
            }
        }
    }
}
