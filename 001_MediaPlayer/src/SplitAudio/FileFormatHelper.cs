/*
 * Recognises MP3 and WAV files by reading a few leading bytes and comparing them to stored
 * signature strings. It also defines the exception used across the audio-splitting code when a
 * file cannot be read or parsed. Each byte is rendered as its decimal text and the pieces are
 * joined without separators before the comparison.
 */
using System;
using System.IO;

namespace MediaPlayer.SplitAudio
{
    /// <summary>
    /// Carries the path of the file that failed, alongside the usual message and inner exception.
    /// </summary>
    public class WrongFormatOrCorruptedFile : Exception
    {
        private string _fileName;

        public WrongFormatOrCorruptedFile(string message, Exception innerException, string fileName)
            : base(message, innerException)
        {
            _fileName = fileName;
        }

        public string FileName
        {
            get { return _fileName; }
        }
    }

    public static class FileFormatHelper
    {
        /// <summary>
        /// Expected signatures, written as concatenated decimal byte values in the same form
        /// ReadFileTag produces.
        /// </summary>
        private static readonly string TMp3 = "736851";
        private static readonly string TWav = "87658669";
        /// <summary>
        /// Inclusive byte ranges: WAV uses offsets 8 to 11 (four bytes) and MP3 uses offsets 0 to 2
        /// (three bytes).
        /// </summary>
        private static readonly int StartWav = 8;
        private static readonly int EndWav = 11;
        private static readonly int StartMp3 = 0;
        private static readonly int EndMp3 = 2;

        /// <summary>
        /// Uses Contains rather than equality, so any tag string that includes the signature counts
        /// as a match.
        /// </summary>
        public static bool IsMp3File1(string filePath)
        {
            string sFormat = ReadFileTag(StartMp3, EndMp3, filePath);
            if (sFormat.Contains(TMp3))
            {
                return true;
            }

            return false;
        }

        public static bool IsWavFile1(string filePath)
        {
            string sFormat = ReadFileTag(StartWav, EndWav, filePath);
            if (sFormat.Contains(TWav))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Reads bytes 0 through endReadPosition and keeps the decimal text of those at
        /// startReadPosition or later. For example, bytes 1 and 23 give "123". Past the end of the
        /// file ReadByte returns -1, which is appended as "-1". An inverted range returns an empty
        /// string without opening the file.
        /// </summary>
        private static string ReadFileTag(int startReadPosition, int endReadPosition, string filePath)
        {
            if (startReadPosition > endReadPosition)
            {
                return string.Empty;
            }

            // Opening the stream is outside the try block, so a missing or locked file surfaces as
            // the original IO exception, not as WrongFormatOrCorruptedFile.
            using (var fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                try
                {
                    if (!fileStream.CanRead)
                    {
                        return string.Empty;
                    }

                    var readedStr = string.Empty;
                    for (int i = 0; i <= endReadPosition; i++)
                    {
                        int nr = fileStream.ReadByte();
                        if (startReadPosition <= i)
                        {
                            readedStr = string.Format("{0}{1}", readedStr, nr.ToString());
                        }
                    }

                    return readedStr;
                }
                catch (Exception ex)
                {
                    // Read failures are wrapped so callers can catch a single exception type that
                    // carries the file name.
                    throw new WrongFormatOrCorruptedFile("The file cannot be read", ex, filePath);
                }
            }
        }
    }
}
