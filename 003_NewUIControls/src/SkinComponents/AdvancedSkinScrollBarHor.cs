/*
 * Holds the skin settings for a horizontal scroll bar: separate image renderers for the tracker,
 * the track area and the two end buttons, an optional renderer for a small tracker, and the
 * smallest size the tracker may have. The class stores these values and does no drawing itself,
 * and it reports ScrollHorizontal as its skin control type.
 */
using NewUIControls.SkinRenderers;

namespace NewUIControls.SkinComponents
{
   public class AdvancedSkinScrollBarHor : AdvancedSkinControl
   {
      /// <summary>
      /// The four main renderers are created empty with each skin, so these properties start out
      /// non-null.
      /// </summary>
      protected AdvancedStatesImageRenderer _trackerRenderer = new AdvancedStatesImageRenderer();
      protected AdvancedStatesImageRenderer _trackAreaRenderer = new AdvancedStatesImageRenderer();
      protected AdvancedStatesImageRenderer _upLeftRenderer = new AdvancedStatesImageRenderer();
      protected AdvancedStatesImageRenderer _downRightRenderer = new AdvancedStatesImageRenderer();
      /// <summary>
      /// Unlike the others, this renderer is not created here and stays null until it is set.
      /// </summary>
      protected AdvancedStatesImageRenderer _trackerSmallRenderer;

      /// <summary>
      /// Default minimum tracker size of 18. The setter accepts any value without checks.
      /// </summary>
      private int _trackerMinimumSize = 18;

      public int TrackerMinimumSize
      {
         get { return _trackerMinimumSize; }
         set { _trackerMinimumSize = value; }
      }

      public AdvancedStatesImageRenderer TrackerRenderer
      {
         get { return _trackerRenderer; }
         set { _trackerRenderer = value; }
      }

      public AdvancedStatesImageRenderer TrackAreaRenderer
      {
         get { return _trackAreaRenderer; }
         set { _trackAreaRenderer = value; }
      }

      public AdvancedStatesImageRenderer UpLeftRenderer
      {
         get { return _upLeftRenderer; }
         set { _upLeftRenderer = value; }
      }

      public AdvancedStatesImageRenderer DownRightRenderer
      {
         get { return _downRightRenderer; }
         set { _downRightRenderer = value; }
      }

      public AdvancedStatesImageRenderer TrackerSmallRenderer
      {
         get { return _trackerSmallRenderer; }
         set { _trackerSmallRenderer = value; }
      }

      protected override ESkinControlType ControlType
      {
         get { return ESkinControlType.ScrollHorizontal; }
      }
   }
}
