/*
 * Describes one segment along a line of an image: its position index, original size, how it
 * resizes, and its flex weight and mode, plus a FinalSize left for layout code to fill in. The
 * setters validate Size and FlexWeight, but the constructors store values unchecked.
 */
using System;

namespace NewUIControls.SkinRenderers
{
   public class ImageLinePart
   {
      private readonly EImagePartResizeType _resizeType;
      private int _size;
      private int _finalSize;
      private float _flexWeight;
      private EFlexMode _flexMode;
      private readonly int _index;

      /// <summary>
      /// Shorter constructors default to a flexibly stretched part with weight 1 in mode Both.
      /// </summary>
      public ImageLinePart(int index, int size) : this(index, size, EImagePartResizeType.FlexStretched, 1f, EFlexMode.Both) {}

      public ImageLinePart(int index, int size, EImagePartResizeType resizeType) : 
         this(index, size, resizeType, 1f, EFlexMode.Both) {}

      public ImageLinePart(int index, int size, EImagePartResizeType resizeType, 
                           float flexWeight, EFlexMode flexMode)
      {
         // Values are assigned to the fields directly, so the range checks in the Size and
         // FlexWeight setters apply only to later assignments.
         _index = index;
         _size = size;
         _resizeType = resizeType;
         _flexWeight = flexWeight;
         _flexMode = flexMode;
      }

      public int Index { get { return _index; } }
      public EImagePartResizeType ResizeType {get { return _resizeType; }}

      /// <summary>
      /// from 0 to 1000
      /// </summary>
      public float FlexWeight
      {
         get { return _flexWeight; }
         set
         {
            // Both ends are inclusive: 0 and 1000 are accepted, and 1000.5 throws.
            if (value < 0 || value > 1000)
               throw new ArgumentOutOfRangeException("value", "FlexWeight can be in range from 0 to 1000.");
            _flexWeight = value;
         }
      }

      public EFlexMode FlexMode
      {
         get { return _flexMode; }
         set { _flexMode = value; }
      }

      public int Size
      {
         get { return _size; }
         set
         {
            // Zero is allowed; only negative sizes throw.
            if (value < 0)
               throw new ArgumentOutOfRangeException("value", "Size can't be below 0.");
            _size = value;
         }
      }

      public int FinalSize
      {
         get { return _finalSize; }
         // Not validated, and 0 until something assigns it.
         set { _finalSize = value; }
      }

      public override string ToString()
      {
         // For example, part 2, FlexStretched, 10 pixels wide and laid out to 24, prints as "[2:
         // FlexStretched. Original size: 10, Final Size: 24]".
         return string.Format("[{0}: {1}. Original size: {2}, Final Size: {3}]", Index, ResizeType, Size, FinalSize);
      }
   }
}
