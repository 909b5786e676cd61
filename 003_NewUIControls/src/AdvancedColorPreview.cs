/*
 * Draws a clickable color swatch, a filled and bordered rounded rectangle painted by a
 * BackgroundRenderer, and lets the user change its color through a ColorDialog. Every appearance
 * property reads and writes the renderer directly and repaints only when the change is visible in
 * the current state. The control looks active only while both Enabled and IsAllowColorPick are
 * true. A click raises BeforeColorPicked first, so a handler can supply the color itself, and
 * otherwise opens the shared dialog and then raises ColorPicked. BeginInit and EndInit hold back
 * painting so that ApplySkin can copy many skin values and repaint only once.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using NewUIControls.Helpers;
using NewUIControls.SkinComponents;
using NewUIControls.SkinRenderers;

namespace NewUIControls
{
   public class AdvancedColorPreview : Control, IAdvancedControl
   {
      /// <summary>
      /// Raised before any dialog opens; a handler that sets UseOwnSelection on the args supplies
      /// ProposedColor as the new color, and the dialog and ColorPicked are then skipped.
      /// </summary>
      public event EventHandler<AdvancedColorPreviewPickingArgs> BeforeColorPicked;
      /// <summary>
      /// Raised after the dialog closes, whether the user pressed OK or cancelled; on cancel
      /// OldColor and NewColor are equal.
      /// </summary>
      public event EventHandler<AdvancedColorPreviewPickedArgs> ColorPicked;

      protected virtual void OnBeforeColorPicked(AdvancedColorPreviewPickingArgs args)
      {
         // The delegate is copied to a local first, so a handler removed between the null check
         // and the call cannot cause a null dereference.
         var ev = BeforeColorPicked;
         if (ev != null) ev(this, args);
      }
      protected virtual void OnColorPicked(AdvancedColorPreviewPickedArgs args)
      {
         var ev = ColorPicked;
         if (ev != null) ev(this, args);
      }

      /// <summary>
      /// One dialog instance, created once, serves every AdvancedColorPreview.
      /// </summary>
      private static readonly ColorDialog MyColorDialog = new ColorDialog();

      public AdvancedColorPreview()
      {
         // User painting with double buffering lets OnPaint draw the whole swatch through the
         // renderer without flicker.
         SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
         SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
         SetStyle(ControlStyles.SupportsTransparentBackColor, true);
         // Selectable lets the control take focus. The hand cursor marks it as clickable while
         // picking is allowed, which is the default.
         SetStyle(ControlStyles.Selectable, true);
         Cursor = Cursors.Hand;
      }

      ~AdvancedColorPreview()
      {
         GC.SuppressFinalize(_backgroundRenderer);
      }

      protected override void OnEnabledChanged(EventArgs e)
      {
         base.OnEnabledChanged(e);
         // The renderer draws the enabled look only when the control is enabled and picking is
         // allowed. The cursor follows only the picking flag, not Enabled.
         _backgroundRenderer.Enabled = Enabled && IsAllowColorPick;
         Cursor = _isAllowColorPick ? Cursors.Hand : Cursors.Default;
         Invalidate();
      }

      /// <summary>
      /// Set when a paint request arrives during BeginInit/EndInit, so that EndInit knows it must
      /// invalidate.
      /// </summary>
      protected bool _isDefferedPaint;
      /// <summary>
      /// True between BeginInit and EndInit. OnPaint draws nothing while it is set.
      /// </summary>
      protected bool _isInit;
      /// <summary>
      /// Holds all visual state. The appearance properties below only forward to it.
      /// </summary>
      protected SkinRenderers.BackgroundRenderer _backgroundRenderer = new SkinRenderers.BackgroundRenderer();

      [DefaultValue(RoundedRectangle.RectangleCorners.All)]
      [Browsable(true)]
      [Category("Appearance")]
      public RoundedRectangle.RectangleCorners RoundedCorners
      {
         get { return _backgroundRenderer.RoundedCorners; }
         // Invalidate(false) repaints this control without invalidating its children.
         set { _backgroundRenderer.RoundedCorners = value; Invalidate(false); }
      }

      [Category("Appearance")]
      [DefaultValue(3)]
      [Browsable(true)]
      public int Radius
      {
         get { return _backgroundRenderer.Radius; }
         set
         {
            // An unchanged value returns at once, and the renderer is not touched.
            if (_backgroundRenderer.Radius == value)
               return;
            if (_backgroundRenderer.Radius < 0)
               throw new ArgumentOutOfRangeException("value");
            _backgroundRenderer.Radius = value;
         }
      }

      [Browsable(true)]
      [DefaultValue(DashStyle.Solid)]
      [Category("Appearance")]
      public DashStyle LineStyle
      {
         get { return _backgroundRenderer.LineStyle; }
         set
         {
            if (_backgroundRenderer.LineStyle == value)
               return;
            _backgroundRenderer.LineStyle = value;
            Invalidate(false);
         }
      }

      [Category("Appearance")]
      [Browsable(true)]
      [DefaultValue(typeof(Color), "LightSteelBlue")]
      public Color LineDisabledColor
      {
         get { return _backgroundRenderer.LineDisabledColor; }
         set
         {
            if (_backgroundRenderer.LineDisabledColor == value)
               return;
            _backgroundRenderer.LineDisabledColor = value;
            // The disabled border color is visible only when the control is disabled or picking is
            // off, so only then is a repaint needed.
            if (!Enabled || !IsAllowColorPick)
               Invalidate(false);
         }
      }

      [DefaultValue(typeof(Color), "Transparent")]
      [Category("Appearance")]
      [Browsable(true)]
      public Color FillDisabledColor
      {
         get { return _backgroundRenderer.FillDisabledColor; }
         set
         {
            if (_backgroundRenderer.FillDisabledColor == value)
               return;
            _backgroundRenderer.FillDisabledColor = value;
            // Repaints only when the disabled look is the one currently shown.
            if (!Enabled || !IsAllowColorPick)
               Invalidate();
         }
      }

      [DefaultValue(1)]
      [Category("Appearance")]
      [Browsable(true)]
      public int LineWidth
      {
         get { return _backgroundRenderer.LineWidth; }
         set
         {
            if (_backgroundRenderer.LineWidth == value)
               return;
            // The accepted range is 0 to 20 inclusive, so 21 throws. An equal value returns before
            // this check is reached.
            if (value < 0 || value > 20)
               throw new ArgumentOutOfRangeException("value");
            _backgroundRenderer.LineWidth = value;
            Invalidate(false);
         }
      }

      [Category("Appearance")]
      [Browsable(true)]
      [DefaultValue(typeof(Color), "LightSteelBlue")]
      public Color LineColor
      {
         get { return _backgroundRenderer.LineColor; }
         set
         {
            if (_backgroundRenderer.LineColor == value)
               return;
            _backgroundRenderer.LineColor = value;
            // The normal border color shows only in the active state, so other states skip the
            // repaint.
            if (Enabled && IsAllowColorPick)
               Invalidate(false);
         }
      }

      [Browsable(true)]
      [Category("Appearance")]
      [DefaultValue(typeof(Color), "Transparent")]
      public Color Color
      {
         // The swatch color is the renderer's FillColor.
         get { return _backgroundRenderer.FillColor; }
         set
         {
            if (_backgroundRenderer.FillColor == value)
               return;
            _backgroundRenderer.FillColor = value;
            // Repaints only when the active look is shown; while disabled, the new color becomes
            // visible once the control is enabled again.
            if (Enabled && IsAllowColorPick)
               Invalidate();
         }
      }

      private bool _isAllowColorPick = true;

      [Category("Behavior")]
      [Browsable(true)]
      [DefaultValue(true)]
      public bool IsAllowColorPick
      {
         get { return _isAllowColorPick; }
         set
         {
            // There is no equality check, so every assignment updates the renderer and cursor and
            // repaints.
            _isAllowColorPick = value;
            _backgroundRenderer.Enabled = _isAllowColorPick && Enabled;
            Cursor = _isAllowColorPick ? Cursors.Hand : Cursors.Default;
            Invalidate();
         }
      }

      protected override void OnPaint(PaintEventArgs e)
      {

         // During BeginInit/EndInit the paint is dropped and remembered; EndInit invalidates again
         // to draw it.
         if (_isInit)
         {
            _isDefferedPaint = true;
            return;
         }
         _isDefferedPaint = false;
         // The renderer draws only inside the clip rectangle it is given.
         _backgroundRenderer.Paint(e.Graphics, e.ClipRectangle);
      }

      protected override void OnMouseClick(MouseEventArgs e)
      {
         // Picking runs before the base raises MouseClick. The dialog is modal, so MouseClick
         // handlers already see the new color.
         PerformColorPick();
         base.OnMouseClick(e);
      }
      /// <summary>
      /// Does nothing when picking is off. If a handler takes the selection, Color is set straight
      /// from ProposedColor and returns without ColorPicked. Otherwise the dialog opens preset to
      /// the current color.
      /// </summary>
      private void PerformColorPick()
      {
         if (IsAllowColorPick)
         {
            var ev = new AdvancedColorPreviewPickingArgs(Color);
            OnBeforeColorPicked(ev);
            // A handler that sets UseOwnSelection but leaves ProposedColor unset gives
            // Color.Empty, the default of Color.
            if (ev.UseOwnSelection)
            {
               Color = ev.ProposedColor;
               return;
            }
            // The dialog is preset so it opens on the current swatch color.
            MyColorDialog.Color = Color;
            var oldColor = Color;
            // The dialog is owned by the top-level form. Only OK changes Color.
            if (MyColorDialog.ShowDialog(TopLevelControl) == DialogResult.OK)
            {
               Color = MyColorDialog.Color;
            }
            // Raised on OK and on cancel alike; after a cancel, old and new are equal.
            OnColorPicked(new AdvancedColorPreviewPickedArgs(oldColor, Color));
         }
      }

      protected override void OnResize(EventArgs e)
      {
         base.OnResize(e);
         // The renderer keeps its own copy of the bounds, so it must be updated here or painting
         // would use the previous size.
         _backgroundRenderer.ClientRectangle = ClientRectangle;
      }

      protected override void OnBackColorChanged(EventArgs e)
      {
         base.OnBackColorChanged(e);
         // Passed on so the renderer can paint the area around the rounded fill.
         _backgroundRenderer.BackColor = BackColor;
      }

      #region Skin

      /// <summary>
      /// Stored for callers of the IAdvancedControl members; nothing in this class reads them.
      /// </summary>
      protected ESkinControlType _skinControlType = ESkinControlType.ColorPreview;
      protected string _customSkinControlType = string.Empty;
      protected bool _isSkinAllowed = true;

      [Category("Skin Properties")]
      [DefaultValue(ESkinControlType.ColorPreview)]
      [Browsable(true)]
      public virtual ESkinControlType SkinControlType 
      {
         get { return _skinControlType; }
         set { _skinControlType = value; }
      }

      [Category("Skin Properties")]
      [DefaultValue("")]
      [Browsable(true)]
      public virtual string CustomSkinControlType 
      {
         get { return _customSkinControlType; }
         set { _customSkinControlType = value; }
      }

      /// <summary>
      /// Skin controls of any other type are ignored. The swatch's own fill Color is not taken from
      /// the skin.
      /// </summary>
      public virtual void ApplySkin(AdvancedSkinControl skinControl)
      {
         var skinColorPreview = skinControl as AdvancedSkinColorPreview;
         if (skinColorPreview != null)
         {
            // Deferring paint makes the several property sets below paint once, at EndInit.
            BeginInit();

            LineWidth = skinColorPreview.LineWidth;
            // A negative skin Radius means the value is not set, so the current radius is kept.
            if (skinColorPreview.Radius >= 0)
               Radius = skinColorPreview.Radius;
            LineColor = skinColorPreview.LineColor;
            LineDisabledColor = skinColorPreview.LineDisabledColor;
            FillDisabledColor = skinColorPreview.FillDisabledColor;
            LineStyle = skinColorPreview.LineStyle;
            // NotDefined leaves the current corner setting as it is.
            if (skinColorPreview.RoundedCorners != RoundedRectangle.RectangleCorners.NotDefined)
               RoundedCorners = skinColorPreview.RoundedCorners;

            EndInit();
         }
      }

      [Category("Skin Properties")]
      [DefaultValue(true)]
      [Browsable(true)]
      public virtual bool IsSkinAllowed
      {
         get { return _isSkinAllowed; }
         set { _isSkinAllowed = value; }
      }

      #endregion

      #region Methods & Properties

      [Browsable(false)]
      public virtual bool IsInit { get { return _isInit; } }

      /// <summary>
      /// Init is not counted, so after two BeginInit calls the first EndInit already resumes
      /// painting.
      /// </summary>
      public virtual void BeginInit()
      {
         _isInit = true;
      }

      public virtual void EndInit()
      {
         _isInit = false;
         // Repaints only if a paint was dropped while init was active.
         if (_isDefferedPaint)
            Invalidate();
      }
      #endregion
   }

   /// <summary>
   /// Immutable record of the swatch color before and after the dialog.
   /// </summary>
   public class AdvancedColorPreviewPickedArgs : EventArgs
   {
      private readonly Color _oldColor;
      private readonly Color _newColor;

      public AdvancedColorPreviewPickedArgs(Color oldColor, Color newColor)
      {
         _oldColor = oldColor;
         _newColor = newColor;
      }

      public Color OldColor
      {
         get { return _oldColor; }
      }

      public Color NewColor
      {
         get { return _newColor; }
      }
   }

   /// <summary>
   /// Lets a BeforeColorPicked handler see the current color and, if it chooses, supply its own
   /// choice instead of the dialog.
   /// </summary>
   public class AdvancedColorPreviewPickingArgs : EventArgs
   {
      private bool _useOwnSelection;
      private readonly Color _currentColor;
      /// <summary>
      /// Defaults to Color.Empty until a handler sets it.
      /// </summary>
      private Color _proposedColor;

      public AdvancedColorPreviewPickingArgs(Color currentColor)
      {
         _currentColor = currentColor;
      }

      /// <summary>
      /// When a handler sets this to true, ProposedColor is applied directly and the dialog is not
      /// shown.
      /// </summary>
      public bool UseOwnSelection
      {
         get { return _useOwnSelection; }
         set { _useOwnSelection = value; }
      }

      public Color ProposedColor
      {
         get { return _proposedColor; }
         set { _proposedColor = value; }
      }

      public Color CurrentColor
      {
         get { return _currentColor; }
      }
   }
}
