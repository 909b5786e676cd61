/*
 * Defines a progress-reporting contract with two addressable lines, each taking a caption, a
 * message and either numeric or state-based progress, plus delegate invocation through the
 * handler.
 */
using System;

namespace NewUIControls.Forms
{
    public enum EProgressLine
    {
        One,
        Two
    }

    public enum EProgressState
    {
        /// <summary>
        /// This is the only state, so the state-based SetProgress overload has just one possible
        /// value.
        /// </summary>
        NotDeterminated
    }

    public interface IProgressHandler
    {
        void SetProgressCaption(EProgressLine line, string message);

        object InvokeDelegate(Delegate method, params object[] args);

        object InvokeDelegate(Delegate method, bool isHideWorkerWindow, params object[] args);

        void SetMessage(EProgressLine line, string message);

        void SetProgress(EProgressLine line, int value, int max);

        void SetProgress(EProgressLine line, EProgressState progressState);

        void SetAttentionMessage(string message);
    }
}
