/*
 * Turns a DirectShow HRESULT into true on success or false on failure, logging the exception
 * DsError raises unless the caller suppresses it.
 */
namespace MediaPlayer.DirectShow
{
	using System;
	using DirectShowLib;
	using NewHelpers.Logging;

	internal static class ErrorHandler
	{

		internal static bool Check(int resultCode)
		{
			return Check(resultCode, false);
		}

		internal static bool Check(int resultCode, bool suppressExceptions)
		{
			try
			{
				DsError.ThrowExceptionForHR(resultCode);
				return true;
			}
			catch (Exception e)
			{
				if (!suppressExceptions)
					LogWriter.AddException(e);
			}

			return false;
		}

	}
}
