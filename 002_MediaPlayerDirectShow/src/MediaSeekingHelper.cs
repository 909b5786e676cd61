/*
 * Converts between milliseconds and an IMediaSeeking's current time format, and reads or sets
 * duration and position through it. Values pass through DirectShow media time, in 100-nanosecond
 * units, which is 10,000 per millisecond. A null seeking interface or a failing HRESULT gives a
 * fixed fallback of 1 ms for duration and 0 for position instead of an exception.
 * SetCurrentPosition is the exception: it throws MediaSeekingNotSupportedException.
 */
namespace MediaPlayer.DirectShow
{
	using System;

	using DirectShowLib;
	using MediaPlayer.Exceptions;

	internal static class MediaSeekingHelper
	{
		#region private fields...

		/// <summary>
		/// Media time to milliseconds: 50,000,000 units times 0.0001 gives 5,000 ms.
		/// </summary>
		private const float TimeMillisecondsMultiplier = 0.0001F;

		// ManagedDirectX.DirectShow.DsGuid.TimeFormatMedia
		private static readonly DsGuid GuidTimeMedia = DsGuid.FromGuid(new Guid(
			0x7b785574, 0x8c82, 0x11cf, 0xbc, 0x0c, 0x00, 0xaa, 0x00, 0xac, 0x74, 0xf6));

		#endregion

		#region internal static methods ...

		public static long GetDuration(IMediaSeeking mediaHolder)
		{
			if (mediaHolder == null)
				return 1;

			// Suppressed check, so a failed query is neither thrown nor logged.
			if (ErrorHandler.Check(mediaHolder.GetDuration(out var time), true))
				return ConvertTimeToMilliseconds(time, mediaHolder);

			return 1;
		}

		public static long GetCurrentPosition(IMediaSeeking mediaHolder)
		{
			if (mediaHolder == null)
				return 0;

			if (ErrorHandler.Check(mediaHolder.GetPositions(out var current, out var stop) ,true))
				return ConvertTimeToMilliseconds(current, mediaHolder);

			return 0;
		}

		public static void SetCurrentPosition(IMediaSeeking mediaHolder, long timeValue)
		{
			if (mediaHolder == null)
				return;

			var time = ConvertTimeFromMilliseconds(timeValue, mediaHolder);
			// NoPositioning leaves the stop position unchanged; only the current position moves.
			if (!ErrorHandler.Check(
				mediaHolder.SetPositions(DsLong.FromInt64(time), AMSeekingSeekingFlags.AbsolutePositioning, new DsLong(0), AMSeekingSeekingFlags.NoPositioning), true))
				throw new MediaSeekingNotSupportedException("Can't Set Current Position.");
		}
	
		#endregion

		#region private static methods ...

		public static long ConvertTimeToMilliseconds(long timeValue, IMediaSeeking mediaHolder)
		{
			if (mediaHolder == null)
				return timeValue;

			var result = timeValue;
			if (mediaHolder.GetTimeFormat(out Guid timeFormatGuid) == 0)
			{
				var tempResult = result;
				if (mediaHolder.ConvertTimeFormat(out tempResult, GuidTimeMedia, tempResult, DsGuid.FromGuid(timeFormatGuid)) == 0) 
					result = (long) (tempResult * TimeMillisecondsMultiplier);
			}

			return result;
		}

		public static long ConvertTimeFromMilliseconds(long timeValue, IMediaSeeking mediaHolder)
		{
			if (mediaHolder == null)
				return timeValue;

			var result = timeValue;
			if (mediaHolder.GetTimeFormat(out Guid timeFormatGuid) == 0)
			{
				// Dividing by the multiplier turns 250 ms into 2,500,000 media-time units, which
				// are then converted into the holder's own format.
				var tempResult = (long) (result / TimeMillisecondsMultiplier);
				if (mediaHolder.ConvertTimeFormat(out tempResult, DsGuid.FromGuid(timeFormatGuid),
				                                  tempResult, GuidTimeMedia) == 0) 
					result = tempResult;
			}

			return result;
		}

		#endregion

	}
}
