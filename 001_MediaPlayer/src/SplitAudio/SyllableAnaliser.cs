/*
 * Runs syllable detection over a batch of audio files. Each file is loaded through WaveLoader and
 * analysed by WaveAnalyzer, and the outcome is collected as one FileSyllable per input in input
 * order. When a ProgressHelper is supplied, it receives begin, per-file progress and completion
 * notifications. Start has to be the entry point, because it resets Result and the progress
 * counters that the private helpers rely on.
 */
using System;
using System.Collections.Generic;
using MediaPlayer.DirectShow;
using NAudio.Wave;
using NewHelpers.Delegates;
using NewHelpers.Helpers;
using NewHelpers.Logging;

namespace MediaPlayer.SplitAudio
{
    public class SyllableAnaliser
    {
        /// <summary>
        /// Replaced by a new list at the start of each Start call; a list taken from an earlier run
        /// is left untouched.
        /// </summary>
        private List<FileSyllable> _result;
        private readonly AnalyzerParameter _parameters;
        /// <summary>
        /// Number of files finished so far in the current Start call; it serves as the whole-file
        /// part of the overall progress.
        /// </summary>
        private int _currentProgress;
        private int _maxProgress;
        /// <summary>
        /// Name of the file currently being analysed, kept so that progress events can report it.
        /// </summary>
        private string _fileName;
        private readonly ProgressHelper _progress;
        private readonly WaveLoader _waveLoader = new WaveLoader();

        public SyllableAnaliser(AnalyzerParameter parameters)
        {
            _parameters = parameters;
        }

        public SyllableAnaliser(ProgressHelper progress)
        {
            _progress = progress;
        }

        public SyllableAnaliser(ProgressHelper progress, AnalyzerParameter parameters)
        {
            _parameters = parameters;
            _progress = progress;
        }

        public SyllableAnaliser()
        {

        }

        public List<FileSyllable> Result
        {
            get { return _result; }
            set { _result = value; }
        }

        /// <summary>
        /// Any failure while loading or analysing is rethrown as WrongFormatOrCorruptedFile. The
        /// wave channel is always closed and disposed in finally, and errors raised while closing
        /// are only logged so they cannot hide the main result.
        /// </summary>
        private FileSyllable StartAnalyze(string fileName)
        {
            WaveChannel32 waveChannel32 = null;
            _fileName = fileName;
            try
            {                                  
                waveChannel32 = _waveLoader.LoadWave(fileName);

                // Without parameters WaveAnalyzer is built with its own default constructor.
                WaveAnalyzer analyzer = _parameters == null ? new WaveAnalyzer(waveChannel32) : new WaveAnalyzer(waveChannel32, _parameters);
                // The handler is attached to a fresh analyser for each file, so it never
                // accumulates on one instance.
                analyzer.Progress += AnalyzerProgress ;
                List<SyllableDuration> syllables = analyzer.Start();
                return new FileSyllable(fileName, syllables);                
            }
            catch (Exception ex)
            {
                throw new WrongFormatOrCorruptedFile("Not possible to extract Syllables", ex, fileName);
            }
            finally
            {

                if (waveChannel32 != null)
                {
                    try
                    {
                        waveChannel32.Close();
                        waveChannel32.Dispose();
                    }
                    catch (Exception ex)
                    {
                        LogWriter.AddException(ex, "SyllableAnaliser - StartAnalyze");
                    } 
                }                               
            }          
        }

        /// <summary>
        /// Reports per-file progress as obj*10 out of 10 and overall progress in the same tenths.
        /// For example, with 4 files, the second file (_currentProgress 1) at obj 0.5 gives 5 of 10
        /// and 15 of 40. The casts truncate toward zero.
        /// </summary>
        private void AnalyzerProgress(double obj)
        {
            if (_progress != null)
            {
                var e = new SyllableProgressEventArgs(
                    (int) (obj*10d),
                    10,
                    _fileName,
                    (int) (_currentProgress*10 + obj*10d),
                    _maxProgress*10);
                _progress.InformAboutProgress(e);
            }
        }


        /// <summary>
        /// Resets the result list and counters; Start calls it before any file is processed.
        /// </summary>
        private void InformAboutBegin(int maxItems)
        {
            Result = new List<FileSyllable>();
            _maxProgress = maxItems;
            _currentProgress = 0;
            if (_progress != null)
            {
                _progress.InformAboutBegin();
            }
        }

        private void InformAboutComplete()
        {
            if (_progress != null)
            {
                _progress.InformAboutComplete();
            }
        }

        /// <summary>
        /// fileNames must not be null, since Count is read first. Every input yields exactly one
        /// entry, with failed files stored as invalid FileSyllable objects that have null
        /// syllables, so the result's length matches the input.
        /// </summary>
        public List<FileSyllable> Start(ICollection<string> fileNames)
        {
            InformAboutBegin(fileNames.Count);
            FileSyllable fileSyllable;
            foreach (var fileName in fileNames)
            {
                try
                {
                    fileSyllable = StartAnalyze(fileName);
                }
                catch (WrongFormatOrCorruptedFile)
                {
                    fileSyllable = new FileSyllable(fileName, null);
                    fileSyllable.IsValid = false;
                }
                catch (Exception ex)
                {
                    fileSyllable = new FileSyllable(fileName, null);
                    fileSyllable.IsValid = false;
                    LogWriter.AddException(ex, "SyllableAnaliser - Start");
                }
                Result.Add(fileSyllable);
                _currentProgress++;
            }
            InformAboutComplete();
            return Result;
        }
    }
}
