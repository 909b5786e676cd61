namespace NewHelpers.Logging
{
    /// <summary>
    /// Severity of a logged message, from the mildest to the most severe.
    /// </summary>
    public enum EMessageType
    {
        Expected,
        Message,
        Warning,
        Error,
        UnknownError,
        Critical,
        Crash,
        Maximum
    }
}
