/*
 * Read-only description of one media item; MediaPlayerBase hands it to OpenMediaItem and reports
 * its Source as MediaItemPath.
 */
using MediaPlayer.Helpers;

namespace MediaPlayer
{
	/// <summary>
	/// Interface MediaItem represent opened file
	/// </summary>
	public interface IMediaItem
	{
	    string Name { get; }
	    /// <summary>
	    /// MediaPlayerBase.MediaItemPath returns this value, or an empty string when no item is
	    /// set.
	    /// </summary>
	    string Source { get; }
	    string Extension { get; }
	    Helpers.EMediaItemSourceType SourceType { get; }
	    bool IsMediaExist { get; }
        bool IsMediaAvailable { get; }
	    EContentType ContentType { get; }
	}
}
