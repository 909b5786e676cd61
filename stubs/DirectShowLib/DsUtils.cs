// Stand-in for DirectShow (DirectShowLib), which this machine lacks: the helper types the player
// calls. The filters, pin search and FilterGraphTools serve only the per-type graph creators,
// which this stand-in cannot build (it renders through FilterGraph.RenderFile alone).
namespace DirectShowLib
{
	using System;
	using System.Runtime.InteropServices;

	public class DsGuid
	{
		private readonly Guid _guid;

		public DsGuid(Guid g)
		{
			_guid = g;
		}

		public static DsGuid FromGuid(Guid g)
		{
			return new DsGuid(g);
		}
	}

	public class DsLong
	{
		private readonly long _value;

		public DsLong(long value)
		{
			_value = value;
		}

		public static DsLong FromInt64(long l)
		{
			return new DsLong(l);
		}

		public long ToInt64()
		{
			return _value;
		}
	}

	public static class DsError
	{
		/// <summary>
		/// Throws the exception of a failing HRESULT (below 0); a success code does nothing.
		/// </summary>
		public static void ThrowExceptionForHR(int hr)
		{
			if (hr < 0)
				Marshal.ThrowExceptionForHR(hr);
		}
	}

	public class AudioRender : IBaseFilter
	{
	}

	public class VideoRendererDefault : IBaseFilter
	{
	}

	public static class DsFindPin
	{
		public static IPin ByDirection(IBaseFilter vSource, PinDirection vDir, int iIndex)
		{
			throw new NotSupportedException("The DirectShow stand-in has no filter pins.");
		}
	}

	public static class FilterGraphTools
	{
		public static IBaseFilter AddFilterFromClsid(IGraphBuilder graphBuilder, Guid clsid, string name)
		{
			throw new NotSupportedException("The DirectShow stand-in has no filters to create: " + name);
		}

		public static IBaseFilter AddFilterByDevicePath(IGraphBuilder graphBuilder, string devicePath, string name)
		{
			throw new NotSupportedException("The DirectShow stand-in has no devices: " + name);
		}

		public static void ConnectFilters(IGraphBuilder graphBuilder, IPin sourcePin, IPin destPin, bool useIntelligentConnect)
		{
			throw new NotSupportedException("The DirectShow stand-in has no filter pins.");
		}
	}
}
