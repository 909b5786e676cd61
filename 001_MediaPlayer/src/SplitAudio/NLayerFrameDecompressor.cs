/*
 * Lets NAudio's MP3 reader decode frames with the managed NLayer MPEG decoder and write 32-bit
 * float samples into the caller's buffer. Each NAudio frame is handed to one reused adapter, which
 * gives NLayer the header values and a bit reader over the frame's raw bytes. Setting the
 * adapter's frame moves its bit position to just past the header, so every DecompressFrame call
 * starts reading at the frame's audio data. The decoder keeps state from one frame to the next
 * until Reset clears it.
 */
using System;
using NAudio.Wave;
using NLayer;

namespace MediaPlayer.SplitAudio
{
    /// <summary>
    /// Decodes the MP3 frames of Mp3FileReader with the managed NLayer decoder, so that MP3 files
    /// are read where no system MP3 codec is installed. The output is 32-bit IEEE float.
    /// </summary>
    class NLayerFrameDecompressor : IMp3FrameDecompressor
    {
        /// <summary>
        /// One decoder serves the whole stream, so any state it carries from frame to frame lasts
        /// until Reset.
        /// </summary>
        private readonly MpegFrameDecoder _decoder = new MpegFrameDecoder();
        /// <summary>
        /// The same adapter is reused for every frame; DecompressFrame points it at the new frame
        /// before each decode.
        /// </summary>
        private readonly FrameAdapter _frame = new FrameAdapter();
        private readonly WaveFormat _outputFormat;

        public NLayerFrameDecompressor(WaveFormat mp3Format)
        {
            // Keeps the MP3's sample rate and channel count but declares float samples, which is
            // what NLayer writes into dest: 44100 Hz stereo becomes 44100 Hz, 2 channels, 8 bytes
            // per sample frame.
            _outputFormat = WaveFormat.CreateIeeeFloatWaveFormat(mp3Format.SampleRate, mp3Format.Channels);
        }

        public WaveFormat OutputFormat
        {
            get { return _outputFormat; }
        }

        public int DecompressFrame(Mp3Frame frame, byte[] dest, int destOffset)
        {
            // Must come before decoding: the setter also rewinds the bit position that ReadBits
            // uses.
            _frame.Frame = frame;
            // The decoder's return value is passed straight back as the result.
            return _decoder.DecodeFrame(_frame, dest, destOffset);
        }

        public void Reset()
        {
            _decoder.Reset();
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Shows an NAudio frame to NLayer: the header values, and the bits that follow the
        /// header and its CRC.
        /// </summary>
        private class FrameAdapter : IMpegFrame
        {
            private Mp3Frame _frame;
            private int _bitPosition;

            public Mp3Frame Frame
            {
                set
                {
                    _frame = value;
                    Reset();
                }
            }

            public int SampleRate
            {
                get { return _frame.SampleRate; }
            }

            public int SampleRateIndex
            {
                // Reads the sample rate index from header byte 2, bits 3 and 2. For byte 0x90
                // (1001 0000), >> 2 gives 0010 0100 and & 3 leaves 0.
                get { return (_frame.RawData[2] >> 2) & 3; }
            }

            public int FrameLength
            {
                get { return _frame.FrameLength; }
            }

            public int BitRate
            {
                get { return _frame.BitRate; }
            }

            public int BitRateIndex
            {
                get { return _frame.BitRateIndex; }
            }

            public NLayer.MpegVersion Version
            {
                get
                {
                    switch (_frame.MpegVersion)
                    {
                        case NAudio.Wave.MpegVersion.Version1:
                            return NLayer.MpegVersion.Version1;
                        case NAudio.Wave.MpegVersion.Version2:
                            return NLayer.MpegVersion.Version2;
                        case NAudio.Wave.MpegVersion.Version25:
                            return NLayer.MpegVersion.Version25;
                        default:
                            return NLayer.MpegVersion.Unknown;
                    }
                }
            }

            public NLayer.MpegLayer Layer
            {
                get
                {
                    switch (_frame.MpegLayer)
                    {
                        case NAudio.Wave.MpegLayer.Layer1:
                            return NLayer.MpegLayer.LayerI;
                        case NAudio.Wave.MpegLayer.Layer2:
                            return NLayer.MpegLayer.LayerII;
                        case NAudio.Wave.MpegLayer.Layer3:
                            return NLayer.MpegLayer.LayerIII;
                        default:
                            return NLayer.MpegLayer.Unknown;
                    }
                }
            }

            public MpegChannelMode ChannelMode
            {
                // The NAudio value is cast by number, so the mode survives only as far as the two
                // enums number their members alike.
                get { return (MpegChannelMode)_frame.ChannelMode; }
            }

            public int ChannelModeExtension
            {
                get { return _frame.ChannelExtension; }
            }

            public int SampleCount
            {
                get { return _frame.SampleCount; }
            }

            public bool IsCopyrighted
            {
                get { return _frame.Copyright; }
            }

            public bool HasCrc
            {
                get { return _frame.CrcPresent; }
            }

            public bool IsCorrupted
            {
                // No check is done here, so every frame is reported as sound.
                get { return false; }
            }

            public void Reset()
            {
                // Audio data starts after the 4-byte header, or after 6 bytes when a 2-byte CRC
                // follows: bit 32 or bit 48.
                _bitPosition = (_frame.CrcPresent ? 6 : 4) * 8;
            }

            public int ReadBits(int bitCount)
            {
                var data = _frame.RawData;
                var value = 0;
                // Bits are read most significant first, and each one becomes the new low bit of
                // value. Reading 3 bits from byte 1010 0000 at its first bit gives 101, which is
                // 5.
                for (var i = 0; i < bitCount; i++, _bitPosition++)
                {
                    var index = _bitPosition >> 3;
                    // Past the end of RawData the bit reads as 0 instead of throwing, and the
                    // position still moves on.
                    var bit = index < data.Length ? (data[index] >> (7 - (_bitPosition & 7))) & 1 : 0;
                    value = (value << 1) | bit;
                }
                return value;
            }
        }
    }
}
