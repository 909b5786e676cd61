using System;

namespace NewHelpers.Helpers
{
    /// <summary>
    /// Progress of an operation: CurrentValue of MaxValue steps are done.
    /// </summary>
    public class ProgressEventArgs : EventArgs
    {
        public ProgressEventArgs(int currentValue, int maxValue)
        {
            CurrentValue = currentValue;
            MaxValue = maxValue;
        }

        public int CurrentValue { get; private set; }

        public int MaxValue { get; private set; }
    }
}
