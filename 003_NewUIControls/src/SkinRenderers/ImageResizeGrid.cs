/*
 * Splits an image into a grid of cells for resizing. Each axis is a markup line of parts: fixed
 * parts come from the given not-resized items, and flex-stretched parts fill the gaps before,
 * between and after them. Resize passes the new width and height to the two lines, and FinalSize
 * reads their resulting totals. The grid is also its own enumerator, walking cells row by row and
 * pairing each cell's source position in the image with its position in the resized output.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using NewUIControls.Helpers;

namespace NewUIControls.SkinRenderers
{
	public class ImageResizeGrid : IEnumerator<ImageCell>, IEnumerable<ImageCell>
	{
		private readonly ImageResizeMarkupLine _markupLineVertical;
		private readonly ImageResizeMarkupLine _markupLineHorizontal;
		private readonly Size _imageSize;


		#region
		private int _currentRow;
		private int _currentColumn = -1;
		private int _currentPositionX;
		private int _currentPositionY;
		private int _finalPositionX;
		private int _finalPositionY;
		private ImageCell _currentCell;
		#endregion

		public ImageResizeGrid(IList<NotResizedItem> horParts, IList<NotResizedItem> vertParts, Size currentSize)
		{
			_markupLineHorizontal = new ImageResizeMarkupLine(Orientation.Horizontal);
			_markupLineVertical = new ImageResizeMarkupLine(Orientation.Vertical);

			_imageSize = currentSize;

			FillParts(horParts, _markupLineHorizontal, currentSize.Width);
			FillParts(vertParts, _markupLineVertical, currentSize.Height);
		}

		/// <summary>
		/// Builds one axis: for each item, a gap of more than one pixel before its Start becomes a
		/// flex part, the item itself becomes a fixed part, and whatever lies past the last End
		/// becomes a trailing flex part. Example with size 100 and one item with Start 10, Length
		/// 20 and End 30: the parts are flex 9, fixed 20, flex 70.
		/// </summary>
		private static void FillParts(IList<NotResizedItem> parts, ImageResizeMarkupLine destinationMarkupLine, int currentSize)
		{
			destinationMarkupLine.Clear();
			int prevEnd = 0;
			int index = -1;
			for (int i = 0; i < parts.Count; i++)
			{
				NotResizedItem item = parts[i];
				if (prevEnd + 1 < item.Start)
				{
					destinationMarkupLine.Add(new ImageLinePart(++index, item.Start - prevEnd - 1, EImagePartResizeType.FlexStretched));
				}
				ImageLinePart addition = new ImageLinePart(++index, item.Length, EImagePartResizeType.Fixed);
				destinationMarkupLine.Add(addition);
				prevEnd = item.End;
			}
			if (prevEnd < currentSize)
			{
				destinationMarkupLine.Add(new ImageLinePart(++index, currentSize - prevEnd, EImagePartResizeType.FlexStretched));
			}
		}

		/// <summary>
		/// Throws when a custom (fixed-start) item starts or ends beyond the size, or does not start after the
		/// previous custom item's end. Items of any other part type are skipped.
		/// </summary>
		private static void CheckValidity(IList<NotResizedItem> parts, int size, Orientation orientation)
		{
			int prevEnd = 0;
			int index = 0;
			foreach (NotResizedItem item in parts)
			{
				index++;
				if (item.Part == ENotResizedPart.Custom)
				{
					if (item.Start > size)
					{
						throw new ArgumentOutOfRangeException("parts", string.Format("{0}th uncollapsable item in {1} direction has Start value({2}) bigger then size of image. Value can be only in range from 0 to Size of Image({3})", index, orientation, item.Start, size));
					}

					if (item.End > size)
					{
						throw new ArgumentOutOfRangeException("parts", string.Format("{0}th uncollapsable item in {1} direction has Size value({2}) bigger then size of image - Start value({3}). Value can be only in range from 0 to Size of Image({4})", index, orientation, item.Length, item.Start, size));
					}

					if (prevEnd >= item.Start)
					{
						throw new ArgumentOutOfRangeException("parts", string.Format("{0}th uncollapsable item in {1} direction intersects with previous {2}th item. Items can't intersect. To avoid this set Start to value from {3} for {0}st item, Or set Size to value less or equal to {4} for {2}th item.", index, orientation, index - 1, prevEnd + 1, item.Start - parts[index - 1].Start));
					}
					prevEnd = item.End;
				}
			}
		}

		public Size FinalSize
		{
			get { return new Size(_markupLineHorizontal.FinalSize, _markupLineVertical.FinalSize); }
		}
		public Size ImageSize
		{
			get { return _imageSize; }
		}

		public int CountHorizontalItems
		{
			get { return _markupLineHorizontal.Count; }
		}

		public int CountVerticalItems
		{
			get { return _markupLineVertical.Count; }
		}

		public void Resize(Size newSize)
		{
			_markupLineHorizontal.Resize(newSize.Width);
			_markupLineVertical.Resize(newSize.Height);
		}


		#region IEnumerator<IEnumeratorImageRowItem> Members

		public void Dispose()
		{
			_currentCell = null;
		}

		#endregion

		#region IEnumerator Members

		public bool MoveNext()
		{
			// Starts from column -1, so the first call lands on column 0 of row 0.
			_currentColumn++;
			if (_currentColumn >= _markupLineHorizontal.Count)
			{
				// Wrapping to a new row adds the finished row's source and output heights to the
				// running Y positions, and X restarts at 0.
				_currentRow++;
				_currentColumn = 0;
				_currentPositionX = 0;
				_finalPositionX = 0;
				ImageLinePart previousPart = _markupLineVertical[_currentRow - 1];
				_currentPositionY += previousPart.Size;
				_finalPositionY += previousPart.FinalSize;
			}

			if (_currentColumn < _markupLineHorizontal.Count && _currentRow < _markupLineVertical.Count)
			{
				ImageLinePart horizontalPart = _markupLineHorizontal[_currentColumn];
				ImageLinePart verticalPart = _markupLineVertical[_currentRow];
				// Each cell carries its source top-left and its output top-left; X then advances
				// by the part's original and final widths.
				_currentCell = new ImageCell(this, new Point(_currentPositionX, _currentPositionY), new Point(_finalPositionX, _finalPositionY), horizontalPart, verticalPart);
				_currentPositionX += horizontalPart.Size;
				_finalPositionX += horizontalPart.FinalSize;
			}
			else
			{
				// Past the last row, Current becomes null and MoveNext returns false.
				_currentCell = null;
			}

			return _currentCell != null;
		}

		/// <summary>
		/// Restores the start state set by the field initializers, with the column back at -1.
		/// </summary>
		public void Reset()
		{
			_currentRow = 0;
			_currentColumn = -1;
			_currentPositionX = 0;
			_currentPositionY = 0;
			_finalPositionX = 0;
			_finalPositionY = 0;
			_currentCell = null;
		}

		object IEnumerator.Current
		{
			get { return Current; }
		}
		public ImageCell Current
		{
			get { return _currentCell; }
		}

		#endregion




		#region IEnumerable<ImageRowItem> Members

		public IEnumerator<ImageCell> GetEnumerator()
		{
			// Returns the grid itself, so every foreach over it shares one position. A second
			// enumeration does not start over unless Reset is called, and the Dispose at the end
			// of a foreach only clears Current.
			return this;
		}

		#endregion

		#region IEnumerable Members

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		#endregion
	}
}
