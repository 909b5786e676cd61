using System;

namespace NewHelpers.Helpers
{
    /// <summary>
    /// Hands the begin, progress and completion of an operation on to its subscribers.
    /// </summary>
    public class ProgressHelper
    {
        public event EventHandler Begin;

        public event EventHandler<ProgressEventArgs> Progress;

        public event EventHandler Complete;

        public void InformAboutBegin()
        {
            Begin?.Invoke(this, EventArgs.Empty);
        }

        public void InformAboutProgress(ProgressEventArgs e)
        {
            Progress?.Invoke(this, e);
        }

        public void InformAboutComplete()
        {
            Complete?.Invoke(this, EventArgs.Empty);
        }
    }
}
