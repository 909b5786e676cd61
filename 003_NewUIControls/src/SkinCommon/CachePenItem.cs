/*
 * Cache entry that owns a Pen; Dispose releases it once and returns early when already disposed.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;



namespace NewUIControls.SkinCommon
{
	public class CachePenItem : CacheItem
	{
		private readonly Pen _pen;

		public CachePenItem(Pen pen)
		{
			_pen = pen;
		}

		public Pen Pen { get { return _pen; } }

		


		public override void Dispose()
		{
			if(Disposed)
				return;
			if(_pen != null)
				_pen.Dispose();
			base.Dispose();
		}
	}
}
