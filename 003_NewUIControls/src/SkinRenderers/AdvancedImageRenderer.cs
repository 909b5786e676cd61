/*
 * Draws a single stateless skin image whose natural size comes from the skin image or the default
 * image. It also gives a plain, opaque background color for simple drawing: an explicit color when
 * one is set, otherwise the pixel at the center of the image.
 */
using System.Drawing;

namespace NewUIControls.SkinRenderers
{
   public class AdvancedImageRenderer : AdvancedStatesImageRenderer
   {
      /// <summary>
      /// Prefers the skin image, then the default image, and ends at Size.Empty when neither is
      /// set.
      /// </summary>
      public override void ResetDefaultFinalSize()
      {
         Size defaultSize = Size.Empty;
         if (_skinImage != null)
            defaultSize = _skinImage.Size;
         else if (_defaultSkinImage != null)
            defaultSize = _defaultSkinImage.Size;

         FinalSize = defaultSize;
      }

      /// <summary>
      /// Starts as Color.Empty; GetSimpleBackgroundColor treats Empty the same as null, meaning no
      /// color is set.
      /// </summary>
      private Color? _simpleBackgroundColor = Color.Empty;

      public Color? SimpleBackgroundColor
      {
         get { return _simpleBackgroundColor; }
         set { _simpleBackgroundColor = value; }
      }

      private bool _isAllowSimpleOptimization = true;
      public bool IsAllowSimpleOptimization
      {
         get { return _isAllowSimpleOptimization; }
         set { _isAllowSimpleOptimization = value; }
      }

      /// <summary>
      /// One image with no per-state variants, so the base needs no state slicing.
      /// </summary>
      public override bool IsSupportStates
      {
         get { return false; }
      }

      public override int ContainedImagesCount
      {
         get { return 1; }
      }

      /// <summary>
      /// Picks a color in this order: explicit color, then the image's center pixel, then the
      /// default passed in. The result is always opaque; for a 20x10 image the pixel at (10,5) is
      /// sampled.
      /// </summary>
      public Color GetSimpleBackgroundColor(Color defaultBackgroundColor)
      {
         var resultColor = defaultBackgroundColor;
         if (SimpleBackgroundColor.HasValue && SimpleBackgroundColor.Value != Color.Empty)
         {
            resultColor = SimpleBackgroundColor.Value;
         }
         else
         {
            var image = GetResultSkinImage();
            if (image != null)
               resultColor = ((Bitmap)(image)).GetPixel(image.Width / 2, image.Height / 2);
         }

         // Alpha is forced to 255 and the RGB is kept, so (128,200,100,50) becomes
         // (255,200,100,50).
         if (resultColor.A != 255)
            resultColor = Color.FromArgb(255, resultColor);
         return resultColor;
      }
   }
}
