/*
 * Builds a resized copy of one state region of a skin image by drawing each cell of a resize grid
 * from the source into a new bitmap. The grid is resized to the target size, then reset and
 * enumerated. Each cell gives a destination rectangle and a source rectangle. The returned bitmap
 * is new and belongs to the caller.
 */
namespace NewUIControls.SkinRenderers
{
    using System.Drawing;
    using System.Windows.Forms;

    using NewHelpers;

    using Wintellect.PowerCollections;
    using System.Drawing.Drawing2D;

    public static class ExtendedPictureDrawer
    {
        #region ResizeImage

        public static Image ResizeImageModern(Image source, ImageResizeGrid imageResizeGrid, Size neededSize, Point neededStateLocationInSource)
        {
            // The grid is resized before any cell is read, so the cells enumerated below describe
            // the needed size.
            imageResizeGrid.Resize(neededSize);

            Image image = new Bitmap(neededSize.Width, neededSize.Height, source.PixelFormat);

            using (Graphics graphics = Graphics.FromImage(image))
            {
                graphics.CompositingQuality = CompositingQuality.HighSpeed;
                graphics.PixelOffsetMode = PixelOffsetMode.HighSpeed;
                // SourceCopy writes the source pixels, alpha included, instead of blending them
                // with the new bitmap.
                graphics.CompositingMode = CompositingMode.SourceCopy;
                if (!EnvironmentHelper.IsRunningOnWindows7)
                {
                    //Windows 7 doesn't support this mode
                    //In windows 7 situation looks like borders become transparent
                    graphics.InterpolationMode = InterpolationMode.NearestNeighbor;
                }

                imageResizeGrid.Reset();
                foreach (ImageCell imageCell in imageResizeGrid)
                {
                    Pair<Rectangle, Rectangle> drawRectangles = imageCell.GetDrawRectangles();

                    // The source rectangle is offset by the state's location, so cells are read
                    // from that state's area of the source.
                    drawRectangles.Second.Offset(neededStateLocationInSource);

                    graphics.DrawImage(source,
                        drawRectangles.First, drawRectangles.Second, GraphicsUnit.Pixel);
                }
            }

            return image;
        }
        #endregion ResizeImage
    }
}
