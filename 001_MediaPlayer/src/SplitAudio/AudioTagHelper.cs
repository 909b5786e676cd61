/*
 * Stores and reads detected syllable spans in an audio file's tag, using the Performers field as
 * the carrier. GetTag opens the file as MP3 with an ID3v2 tag or as WAV with a RIFF INFO tag and
 * pairs it with its tag. Change writes the spans as one prefixed text entry. Load, GetStatus and
 * IsNeedReAnalyze look for the first Performers entry that starts with the Tag prefix, then parse
 * it or judge it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using NewHelpers.Logging;
using TagLib;

namespace MediaPlayer.SplitAudio
{
    public class AudioTagHelper
    {
        /// <summary>
        /// Keeps the opened TagLib file next to the tag read from it, so callers can edit TagInfo
        /// and then persist the edit through Save on that same file object.
        /// </summary>
        private class FileInfo
        {
            private File _file;
            private Tag _tagInfo;
            public FileInfo(File file, Tag tag)
            {
                _file = file;
                _tagInfo = tag;
            }
            public Tag TagInfo
            {
                get { return _tagInfo; }
            }
            public void Save()
            {
                _file.Save();
            }
        }

        /// <summary>
        /// GetStatus returns only Analyzed, NotAnalyzed or Error; nothing shown here returns None.
        /// </summary>
        public enum EAnalyzeStatus
        {
            None,
            Analyzed,
            NotAnalyzed,
            Error
        }

        /// <summary>
        /// Prefix that marks the Performers entry holding syllable data; ParseSyllableString gets
        /// the entry with this prefix removed.
        /// </summary>
        private const String Tag = "Elsavik:";
        /// <summary>
        /// A prefixed entry ending with this suffix is reported as EAnalyzeStatus.Error by
        /// GetStatus.
        /// </summary>
        private const String ErrorTag = "Error";

        /// <summary>
        /// Tries MP3/ID3v2 first, unless the file is a RIFF/WAVE one, then WAV/RIFF INFO; failure
        /// of both throws WrongFormatOrCorruptedFile.
        /// </summary>
        private static FileInfo GetTag(String fileName)
        {
            try
            {
                if (!FileFormatHelper.IsWavFile1(fileName))
                    using(var f = File.Create(fileName, "audio/mp3",ReadStyle.Average))
                    {
                        return new FileInfo(f, f.GetTag(TagTypes.Id3v2));
                    }
            }
            catch (Exception)
            {
            }
            try
            {
                using (var f = File.Create(fileName, "audio/wav", ReadStyle.Average))
                {
                    return new FileInfo(f, f.GetTag(TagTypes.RiffInfo));
                }
            }
            catch (Exception)
            {
                // The inner exception is dropped; only the file name goes into the thrown error.
                throw new WrongFormatOrCorruptedFile("File contents mismatch expansion", null, fileName);
            }
        }
        /// <summary>
        /// Replaces the whole Performers array with the single encoded entry, so any other
        /// performer names are lost. Failures are logged and not rethrown, so callers get no signal
        /// that the save failed.
        /// </summary>
        public void Change(String fileName, List<SyllableDuration> syllables)
        {
            try
            {
                var fi = GetTag(fileName);
                var stringedData = GetSyllableString(syllables);
                fi.TagInfo.Performers = new[] { stringedData };
                fi.Save();
            }
            catch (Exception e)
            {
                LogWriter.AddException(e, "AudioTagHelper - Chage");
            }
        }
        /// <summary>
        /// Linear scan that returns the index of the first entry with the prefix, or -1 when no
        /// entry has it or the array is empty.
        /// </summary>
        private Int32 FindSyllableTagIndex(Tag tag)
        {
            var result = -1;
            for (var j = 0; j < tag.Performers.Length; j++)
            {
                if (tag.Performers[j].StartsWith(Tag))
                {
                    return j;
                }
            }
            return result;
        }
        /// <summary>
        /// True exactly when IsNeedReAnalyze is false, so a file that cannot be read counts as
        /// having no tag.
        /// </summary>
        public Boolean IsHasTag(String fileName)
        {
            return !(IsNeedReAnalyze(fileName));
        }
        public EAnalyzeStatus GetStatus(String fileName)
        {
            try
            {
                var fi = GetTag(fileName);
                var tagIndex = FindSyllableTagIndex(fi.TagInfo);
                if (tagIndex == -1)
                {
                    return EAnalyzeStatus.NotAnalyzed;
                }
                var data = fi.TagInfo.Performers[tagIndex];
                // Any read or open failure also maps to Error through the catch below.
                return data.EndsWith(ErrorTag) ? EAnalyzeStatus.Error : EAnalyzeStatus.Analyzed;
            }
            catch (Exception)
            {
                return EAnalyzeStatus.Error;
            }
        }

        /// <summary>
        /// Treats an unreadable or unsupported file the same as one with no syllable entry.
        /// </summary>
        public Boolean IsNeedReAnalyze(String fileName)
        {
            try
            {
                var fi = GetTag(fileName);
                return FindSyllableTagIndex(fi.TagInfo) == -1;
            }
            catch (Exception)
            {
                return true;
            }
        }

        public List<SyllableDuration> Load(String fileName)
        {
            try
            {
                var fi = GetTag(fileName);
                var tagIndex = FindSyllableTagIndex(fi.TagInfo);
                if (tagIndex == -1)
                {
                    return null;
                }
                // Strips the prefix before parsing, e.g. an entry of the prefix followed by
                // "100_450;900_1300;" yields spans 100–450 and 900–1300.
                var syllables = ParseSyllableString(fi.TagInfo.Performers[tagIndex].Remove(0, Tag.Length));
                if (syllables == null)
                {
                    // A malformed entry is cleared by emptying Performers and saving, so the next
                    // IsNeedReAnalyze call reports the file as needing analysis again. The method
                    // then returns null.
                    fi.TagInfo.Performers = new string[0];
                    fi.Save();
                }
                return tagIndex != -1 ? syllables : null;
            }
            catch (Exception e)
            {
                throw new WrongFormatOrCorruptedFile("Not possible to extract SyllableDuration Tag",e,fileName);
            }
        }
        /// <summary>
        /// Splits on ';' and drops empty pieces, so the trailing separator written by
        /// GetSyllableString is harmless. Each piece must be "start_end" with two integers. Any bad
        /// piece, such as "12" or "a_5", makes the whole result null rather than a partial list.
        /// </summary>
        private List<SyllableDuration> ParseSyllableString(String data)
        {
            try
            {
                var result = new List<SyllableDuration>();
                var tagData = data.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var s in tagData)
                {
                    var item = s.Split(new[] { '_' });
                    result.Add(new SyllableDuration(Int32.Parse(item[0]), Int32.Parse(item[1])));
                }
                return result;
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Writes the prefix followed by "start_end;" for each span, e.g. spans (100,450) and
        /// (900,1300) become the prefix plus "100_450;900_1300;". An empty list gives just the
        /// prefix.
        /// </summary>
        private String GetSyllableString(List<SyllableDuration> syllables)
        {
            var sb = new StringBuilder();
            sb.Append(Tag);
            foreach (var s in syllables)
            {
                sb.AppendFormat("{0}_{1};", s.Start, s.End);
            }
            return sb.ToString();
        }
    }
}
