/*
 * Cache entry that owns a Brush and disposes it once; the Disposed check makes repeated Dispose
 * calls harmless.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;


namespace NewUIControls.SkinCommon
{
	public class CacheBrushItem : CacheItem
	{
		private readonly Brush _brush;

		public CacheBrushItem(Brush brush)
		{
			_brush = brush;
		}

		public Brush Brush { get { return _brush; } }



		public override void Dispose()
		{
			if(Disposed)
				return;
			if(_brush != null)
				_brush.Dispose();
			base.Dispose();
		}
	}
}
