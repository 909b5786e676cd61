// Stand-in for DirectShow (DirectShowLib), which this machine lacks: the graph interfaces as plain
// managed interfaces (no COM), with only the members the player calls.
namespace DirectShowLib
{
	using System;

	public interface IBaseFilter
	{
	}

	public interface IPin
	{
	}

	public interface IFilterGraph
	{
		int AddFilter(IBaseFilter pFilter, string pName);
	}

	public interface IGraphBuilder : IFilterGraph
	{
		int RenderFile(string lpcwstrFile, string lpcwstrPlayList);

		int AddSourceFilter(string lpcwstrFileName, string lpcwstrFilterName, out IBaseFilter ppFilter);
	}

	public interface IMediaControl
	{
		int Run();

		int Pause();

		int Stop();
	}

	public interface IMediaSeeking
	{
		int GetTimeFormat(out Guid pFormat);

		int GetDuration(out long pDuration);

		int GetPositions(out long pCurrent, out long pStop);

		int SetPositions(DsLong pCurrent, AMSeekingSeekingFlags dwCurrentFlags, DsLong pStop, AMSeekingSeekingFlags dwStopFlags);

		int ConvertTimeFormat(out long pTarget, DsGuid pTargetFormat, long source, DsGuid pSourceFormat);
	}

	public interface IMediaEventEx
	{
		int GetEvent(out EventCode lEventCode, out IntPtr lParam1, out IntPtr lParam2, int msTimeout);

		int FreeEventParams(EventCode lEvCode, IntPtr lParam1, IntPtr lParam2);

		int SetNotifyWindow(IntPtr hwnd, int lMsg, IntPtr lInstanceData);
	}

	public interface IMediaEventSink
	{
		int Notify(EventCode evCode, IntPtr EventParam1, IntPtr EventParam2);
	}

	public interface IBasicAudio
	{
		int put_Volume(int lVolume);

		int get_Volume(out int plVolume);
	}

	public interface IBasicVideo
	{
		int get_VideoWidth(out int pVideoWidth);

		int get_VideoHeight(out int pVideoHeight);
	}

	public interface IBasicVideo2 : IBasicVideo
	{
	}

	public interface IVideoWindow
	{
		int put_Visible(OABool Visible);

		int get_Visible(out OABool pVisible);

		int put_Owner(IntPtr Owner);

		int put_WindowStyle(WindowStyle WindowStyle);

		int SetWindowForeground(OABool Focus);

		int put_MessageDrain(IntPtr Drain);

		int put_BorderColor(int Color);

		int NotifyOwnerMessage(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam);

		int SetWindowPosition(int Left, int Top, int Width, int Height);

		int GetWindowPosition(out int pLeft, out int pTop, out int pWidth, out int pHeight);
	}

	public enum PinDirection
	{
		Input,
		Output
	}

	public enum OABool
	{
		False = 0,
		True = -1
	}

	/// <summary>
	/// DirectShowLib's WindowStyle has many more styles; this stub keeps only Child and
	/// ClipSiblings, at their Win32 values.
	/// </summary>
	[Flags]
	public enum WindowStyle
	{
		Child = 0x40000000,
		ClipSiblings = 0x04000000
	}

	[Flags]
	public enum AMSeekingSeekingFlags
	{
		NoPositioning = 0x00,
		AbsolutePositioning = 0x01
	}

	/// <summary>
	/// DirectShowLib names many more graph events; this stub keeps only Complete and UserAbort, at
	/// DirectShow's values.
	/// </summary>
	public enum EventCode
	{
		Complete = 0x01,
		UserAbort = 0x02
	}
}
