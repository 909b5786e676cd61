/*
 * One cell of an ImageResizeGrid, formed where a horizontal and a vertical ImageLinePart cross.
 * The parts' Size values give the cell's rectangle in the source image. Their FinalSize values
 * give its rectangle in the output. GetDrawRectangles pairs the two as (destination, source) for
 * drawing. The source side is trimmed by one pixel on an axis that is scaled or that runs past the
 * image edge.
 */
using System;
using System.Linq;
using System.Drawing;
using Wintellect.PowerCollections;
using NewHelpers;

namespace NewUIControls.SkinRenderers
{
  public class ImageCell
  {
    private readonly Point _locationFinal;
    private readonly Point _locationSource;
    private readonly ImageLinePart _partVertical;
    private readonly ImageLinePart _partHorizontal;
    private readonly ImageResizeGrid _resizeGrid;

    public ImageCell(ImageResizeGrid resizeGrid, Point sourceLocation, Point finalLocation, ImageLinePart partHorizontal, ImageLinePart partVertical)
    {
      _resizeGrid = resizeGrid;
      _locationFinal = finalLocation;
      _locationSource = sourceLocation;
      _partHorizontal = partHorizontal;
      _partVertical = partVertical;
    }

    private ImageResizeGrid ResizeGrid { get { return _resizeGrid; } }

    private Point LocationSource { get { return _locationSource; } }
    private Point LocationFinal { get { return _locationFinal; } }

    public Size Size
    {
      get
      {
        // ImageLinePart.Size is passed to the int Size constructor here, while Width and Height
        // expose the same values as float.
        return new Size(_partHorizontal.Size, _partVertical.Size);
      }
    }

    public float Width
    {
      get { return _partHorizontal.Size; }
    }

    public float Height
    {
      get { return _partVertical.Size; }
    }

    public ImageLinePart PartVertical { get { return _partVertical; } }
    public ImageLinePart PartHorizontal { get { return _partHorizontal; } }

    private Size NeededSize
    {
      get
      {
        // NeededSize is the output size of the cell, and Size is its size in the source image.
        return new Size(_partHorizontal.FinalSize, _partVertical.FinalSize);
      }
    }

    public Point PositionInGrid
    {
      // The horizontal part's index gives the column (X), and the vertical part's index gives the
      // row (Y).
      get { return new Point(_partHorizontal.Index, _partVertical.Index); }
    }

    private Rectangle RectangleOriginal
    {
      get
      {
        var ir = new Rectangle(LocationSource, Size);

        var realSize = ResizeGrid.ImageSize;
        // This trims a cell that reaches more than one pixel past the image. For an image 10 wide,
        // a cell at X 8 with Width 4 has Right 12, which is more than 11, so its width becomes 3.
        // A Right of 11 is left as is.
        if (ir.Right > realSize.Width + 1)
        {
          ir.Width -= 1;
        }
        if (ir.Bottom > realSize.Height + 1)
        {
          ir.Height -= 1;
        }
        return ir;
      }
    }

    public Pair<Rectangle, Rectangle> GetDrawRectangles()
    {
      var r1 = RectangleFinal;
      var r2 = RectangleOriginal;
      // On an axis whose output size differs from its source size, the source shrinks by one pixel
      // unless it is already 1. For example, a final width of 20 with a source width of 5 draws
      // from a source width of 4. Unscaled axes keep their full source size.
      if (r1.Width != r2.Width && r2.Width > 1)
      {
        r2.Width -= 1;
      }
      if (r1.Height != r2.Height && r2.Height > 1)
      {
        r2.Height -= 1;
      }
      // First is the destination rectangle and Second is the source rectangle.
      return new Pair<Rectangle, Rectangle>(r1, r2);
    }

    public Rectangle RectangleFinal
    {
      get
      {
        return new Rectangle(LocationFinal, NeededSize);
      }
    }

    public bool HasTransformations
    {
      get
      {
        // This is true when the cell is resized on either axis.
        return NeededSize != Size;
      }
    }
  }
}
