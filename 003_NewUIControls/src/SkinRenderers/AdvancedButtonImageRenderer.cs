/*
 * Builds the fixed-size edges of a button image from a padding, so that when the image is scaled
 * only its middle stretches. Setting either padding marks both axes for rebuilding and forces a
 * redraw. On the next request, each axis list is refilled with a Start part and an End part from
 * that padding before the base class answers.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace NewUIControls.SkinRenderers
{
   public class AdvancedButtonImageRenderer : AdvancedStatesImageRenderer
   {
       public AdvancedButtonImageRenderer() : base(false)
        {}

      /// <summary>
      /// Empty means "not set", and then DefaultScalePadding is used instead.
      /// </summary>
      private Padding _scalePadding = Padding.Empty;
      /// <summary>
      /// Left and right edges of 10, and top and bottom edges of 5, stay unscaled unless
      /// ScalePadding is set.
      /// </summary>
      private Padding _defaultScalePadding = new Padding(10, 5, 10, 5);

      public Padding DefaultScalePadding
      {
         get { return _defaultScalePadding; }
         set
         {
            _defaultScalePadding = value;
            // Both axes are flagged even though a padding change could alter only one, so the next
            // part requests rebuild both lists.
            IsNeedCheckHorizontalParts = true;
            IsNeedCheckVerticalParts = true;
            ForceRedraw();
         }
      }

      public Padding ScalePadding
      {
         get { return _scalePadding; }
         set
         {
            _scalePadding = value;
            IsNeedCheckHorizontalParts = true;
            IsNeedCheckVerticalParts = true;
            ForceRedraw();
         }

      }

      /// <summary>
      /// Rebuilds the horizontal list when it is flagged or empty. With no ScalePadding set it
      /// holds a Start part of 10 and an End part of 10, taken from DefaultScalePadding.
      /// </summary>
      protected override BindingList<NotResizedItem> GetHorizontalNotResizedParts()
      {
         if (IsNeedCheckHorizontalParts)
            NotResizedDefaultHorizontalItems.Clear();
         if (NotResizedDefaultHorizontalItems.Count == 0)
         {
            BeginInit();
            var tempScalePadding = _scalePadding;
            // Padding.Empty is all zeros, so an explicit zero padding is also treated as unset and
            // falls back to the default.
            if (_scalePadding.Equals(Padding.Empty))
               tempScalePadding = _defaultScalePadding;
            var oldValue = NotResizedDefaultHorizontalItems.RaiseListChangedEvents;
            // List-change events are switched off during the two adds and restored afterwards, so
            // listeners are not notified of each add. BeginInit/EndInit wraps the rebuild.
            NotResizedDefaultHorizontalItems.RaiseListChangedEvents = false;
            NotResizedDefaultHorizontalItems.Add(new NotResizedItem(tempScalePadding.Left, ENotResizedPart.Start));
            NotResizedDefaultHorizontalItems.Add(new NotResizedItem(tempScalePadding.Right, ENotResizedPart.End));
            NotResizedDefaultHorizontalItems.RaiseListChangedEvents = oldValue;
            EndInit();
         }

         return base.GetHorizontalNotResizedParts();
      }

      /// <summary>
      /// Same rebuild as the horizontal list, using Top and Bottom; by default this gives a Start
      /// part of 5 and an End part of 5.
      /// </summary>
      protected override BindingList<NotResizedItem> GetVerticalNotResizedParts()
      {
         if (IsNeedCheckVerticalParts)
            NotResizedDefaultVerticalItems.Clear();
         if (NotResizedDefaultVerticalItems.Count == 0)
         {
            BeginInit();
            var tempScalePadding = _scalePadding;
            if (_scalePadding.Equals(Padding.Empty))
               tempScalePadding = _defaultScalePadding;
            var oldValue = NotResizedDefaultVerticalItems.RaiseListChangedEvents;
            NotResizedDefaultVerticalItems.RaiseListChangedEvents = false;
            NotResizedDefaultVerticalItems.Add(new NotResizedItem(tempScalePadding.Top, ENotResizedPart.Start));
            NotResizedDefaultVerticalItems.Add(new NotResizedItem(tempScalePadding.Bottom, ENotResizedPart.End));
            NotResizedDefaultVerticalItems.RaiseListChangedEvents = oldValue;
            EndInit();
         }
         
         return base.GetVerticalNotResizedParts();
      }
   }
}
