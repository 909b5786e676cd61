/*
 * Holds the skin settings for a tool strip: the strip renderer, an image renderer with its own
 * defaults, an optional plain background color, and two flags. The class only stores these values
 * for the tool strip and reports ToolStrip as its skin control type.
 */
using System.Drawing;
using NewUIControls.AdvancedToolStrip;
using NewUIControls.SkinRenderers;

namespace NewUIControls.SkinComponents
{
   public class AdvancedSkinToolStrip : AdvancedSkinControl
   {
      /// <summary>
      /// Null until it is assigned, unlike the image renderer below, which is created with the
      /// skin.
      /// </summary>
      private AdvancedToolStripRenderer _toolStripRenderer;
      private AdvancedImageRenderer _imageRenderer = new AdvancedImageRenderer();
      /// <summary>
      /// Starts as Color.Empty, not null, so HasValue is true by default even though no color is
      /// chosen.
      /// </summary>
      private Color? _simpleBackgroundColor = Color.Empty;
      private bool _isAllowSimpleOptimization = true;
      private bool _isDirectDraw = false;

      public AdvancedToolStripRenderer ToolStripRenderer
      {
         get { return _toolStripRenderer; }
         set { _toolStripRenderer = value; }
      }

      public AdvancedImageRenderer ImageRenderer
      {
         get { return _imageRenderer; }
         set { _imageRenderer = value; }
      }

      protected override ESkinControlType ControlType
      {
         get { return ESkinControlType.ToolStrip; }
      }

      public Color? SimpleBackgroundColor
      {
         get { return _simpleBackgroundColor; }
         set { _simpleBackgroundColor = value; }
      }

      public bool IsAllowSimpleOptimization
      {
         get { return _isAllowSimpleOptimization; }
         set { _isAllowSimpleOptimization = value; }
      }

      public bool IsDirectDraw
      {
         get { return _isDirectDraw; }
         set { _isDirectDraw = value; }
      }
   }
}
