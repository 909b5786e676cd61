namespace MediaPlayer.DirectShow.Helpers
{
	using System;

	/// <summary>
	/// Raised when building a filter graph fails; the original error is the inner exception.
	/// </summary>
	public class CreateErrorsException : Exception
	{
		public CreateErrorsException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}
}
