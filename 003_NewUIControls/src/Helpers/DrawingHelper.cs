/*
 * Provides a Color extension method that turns a color into an opaque gray for showing disabled
 * states.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace NewUIControls.Helpers
{
   public static class DrawingHelper
   {
      public static Color GetGrayedColor(this Color color)
      {
         // Weighted sum of the channels. For example, pure red (255,0,0) gives 76.245, which is
         // raised to the DarkGray floor.
         var v = 0.299*color.R + 0.587*color.G + 0.144*color.B;
         // The result is clamped between Color.DarkGray.R and 255, so a grayed color is never
         // darker than DarkGray. The three-argument FromArgb always returns a fully opaque color,
         // so the source alpha is dropped.
         if (v > 255)
            v = 255;
         else if (v < Color.DarkGray.R)
            v = Color.DarkGray.R;
         return Color.FromArgb((int) v, (int) v, (int) v);
      }
   }
}
