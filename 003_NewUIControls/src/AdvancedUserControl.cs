/*
 * A WinForms user control that paints its background from a skin image renderer it owns, with that
 * image kept at the control's size. Resizes push the new size into the renderer. The renderer's
 * redraw requests turn into Invalidate calls, including those caused by edits to its not-resized
 * item lists. Between BeginInit and EndInit, painting is skipped and remembered, and EndInit then
 * invalidates once. ApplySkin copies image, colors, optimization flags and preferred size from an
 * AdvancedSkinPictureEx into the renderer and the control.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using NewHelpers;

namespace NewUIControls
{
    using NewHelpers.Logging;
    using NewUIControls.Helpers;
    using NewUIControls.SkinComponents;
    using NewUIControls.SkinRenderers;
    using System.Drawing;

    // ReSharper disable RedundantNameQualifier
    public class AdvancedUserControl : UserControl, IAdvancedControl, ISupportInitialize
    {
        /// <summary>
        /// True until the first BeginInit call, so that only that call clears the not-resized item
        /// lists.
        /// </summary>
        protected bool _isFirstInit;
        /// <summary>
        /// Owns the background image and its not-resized items. Painting reads from it through
        /// GetBackgroundRenderer, and its RaisedForceRedraw event invalidates this control.
        /// </summary>
        protected readonly AdvancedImageRenderer _advancedImageRenderer;
        /// <summary>
        /// Set when a paint arrives during initialization, so EndInit knows a repaint was skipped
        /// and must invalidate.
        /// </summary>
        protected bool _isDefferedPaint;
        protected bool _isSkinAllowed;
        /// <summary>
        /// True between BeginInit and EndInit; OnPaint draws nothing while it is set.
        /// </summary>
        protected bool _isInit;

        /// <summary>
        /// Records that OnResize called SuspendLayout, so it isn't called again while
        /// UIInformer.IsSuspendLayout stays set.
        /// </summary>
        private bool _isSuspendLayout;

        /// <summary>
        /// Reads and writes the renderer's SkinImage; the control keeps no copy of its own.
        /// </summary>
        [DefaultValue(null)]
        [Category("Image Parameters")]
        public virtual Image Image
        {
            get
            {
                return _advancedImageRenderer.SkinImage;
            }
            set
            {
                _advancedImageRenderer.SkinImage = value;
            }
        }

        [Browsable(false)]
        public Size ImageOriginalSize
        {
            get { return _advancedImageRenderer.StateSize; }
        }
        /// <summary>
        /// Returns the renderer's own list, whose contents the designer serializes. Items created
        /// through AddNew are hooked for redraw by the constructor's AddingNew handler.
        /// </summary>
        [Category("Image Parameters")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public virtual BindingList<NotResizedItem> NotResizedCustomHorizontalItems
        {
            get
            {
                return _advancedImageRenderer.NotResizedHorizontalItems;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Category("Image Parameters")]
        public virtual BindingList<NotResizedItem> NotResizedCustomVerticalItems
        {
            get
            {
                return _advancedImageRenderer.NotResizedVerticalItems;
            }
        }

        protected string _customSkinControlType = string.Empty;
        protected ESkinControlType _skinControlType = ESkinControlType.PanelPictureEx;

        public AdvancedUserControl()
        {
            _isFirstInit = true;
            _advancedImageRenderer = new AdvancedImageRenderer();
            _advancedImageRenderer.RaisedForceRedraw += advancedImageRenderer_OnRaisedForceRedraw;
            // Seeds the renderer with the initial size; later sizes come from OnResize.
            _advancedImageRenderer.FinalSize = Size;

            // Turn on the ControlStyles flags
            SetStyle(ControlStyles.ContainerControl, true);

            // Turn on the ControlStyles flags
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);

            // Set DoubleBuffer
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);

            // This control participate in transparency
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);

            SetStyle(ControlStyles.Selectable, true);


            AutoScaleMode = AutoScaleMode.None;

            // Each item created through AddNew gets its ItemChanged hooked. Editing that item then
            // forces the renderer to redraw, and through RaisedForceRedraw it invalidates this
            // control.
            NotResizedCustomHorizontalItems.AddingNew += notResizedItems_OnAddingNew;
            NotResizedCustomVerticalItems.AddingNew += notResizedItems_OnAddingNew;

            // With a transparent BackColor and no skin image, OnPaint fills nothing, and the
            // parent's background shows through.
            BackColor = Color.Transparent;
        }

        void advancedImageRenderer_OnRaisedForceRedraw(object sender, EventArgs e)
        {
            Invalidate();
        }

        /// <summary>
        /// BindingList raises AddingNew only for AddNew, so an item placed with Add isn't hooked
        /// here. If no handler supplied an object, a NotResizedItem is created; a supplied object
        /// of another type is left as is and gets no hook.
        /// </summary>
        void notResizedItems_OnAddingNew(object sender, AddingNewEventArgs e)
        {
            if (e.NewObject == null)
                e.NewObject = new NotResizedItem();
            var notResizedItem = e.NewObject as NotResizedItem;
            if (notResizedItem != null) notResizedItem.ItemChanged += notResizedItem_OnItemChanged;
        }

        void notResizedItem_OnItemChanged(object sender, EventArgs e)
        {
            _advancedImageRenderer.ForceRedraw();
        }

        void notResizedItems_OnListChanged(object sender, ListChangedEventArgs e)
        {
            _advancedImageRenderer.ForceRedraw();
        }
        
        /// <summary>
        /// Suspends layout the first time a resize arrives while UIInformer.IsSuspendLayout is set,
        /// and calls ResumeLayout on a resize after that flag clears. base.OnResize runs before the
        /// renderer receives the new size.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            if (UIInformer.IsSuspendLayout)
            {
                if (!_isSuspendLayout) SuspendLayout();
                _isSuspendLayout = true;
            }
            else
            {
                if (_isSuspendLayout) ResumeLayout();
            }

            base.OnResize(e);
            _advancedImageRenderer.FinalSize = Size;
        }

        /// <summary>
        /// Takes one of three paths. It draws the renderer's full image, or a flat color with a
        /// one-pixel black border when QualityManager reports slow performance and the renderer
        /// allows simplification. With no image, it fills with BackColor unless that is
        /// transparent.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            // During initialization the paint is skipped and flagged; EndInit invalidates to make
            // up for it.
            if (_isInit)
            {
                _isDefferedPaint = true;
                return;
            }

            _isDefferedPaint = false;

            // Subclasses may override GetBackgroundRenderer, so the renderer used here need not be
            // the field.
            var renderer = GetBackgroundRenderer();

            if (renderer.IsExistImage)
            {
                if (!QualityManager.IsPerformanceSlow || !renderer.IsAllowSimpleOptimization)
                {
                    Image imageToShow;
                    // A failing render is logged as a crash, and the paint ends with no image
                    // drawn instead of the exception escaping OnPaint.
                    try
                    {
                        imageToShow = renderer.GetFinalImage();
                    }
                    catch (Exception ex)
                    {
                        LogWriter.AddException(ex, EMessageType.Crash);
                        imageToShow = null;
                    }
                    // Source and destination are the same rectangle, so the image, sized to the
                    // control, is copied pixel for pixel. For a clip of (10,10,50,20), only that
                    // 50x20 block is redrawn. The image is locked for the draw so other code
                    // locking the same image waits.
                    if (imageToShow != null)
                    {
                        // координаты клипа, внутри которого перерисовывается контрол. (Смещение в зависимости от какой панели идет событие OnPaint)  
                        lock (imageToShow)
                            e.Graphics.DrawImage(imageToShow, e.ClipRectangle, e.ClipRectangle, GraphicsUnit.Pixel);
                    }
                }
                else
                {
                    using (var brush = new SolidBrush(renderer.GetSimpleBackgroundColor(BackColor)))
                        e.Graphics.FillRectangle(brush, e.ClipRectangle);
                    // The border uses Width-1 and Height-1 so its right and bottom edges fall
                    // inside the control: a 100x40 control gets a border from (0,0) to (99,39).
                    e.Graphics.DrawRectangle(Pens.Black, 0, 0, Width - 1, Height - 1);
                }
            }
            else if (BackColor != Color.Transparent)
            {
                using (var brush = new SolidBrush(BackColor))
                    e.Graphics.FillRectangle(brush, e.ClipRectangle);
            }
        }

        /// <summary>
        /// Painting reads the renderer only through this method, so a subclass can paint from
        /// another renderer while this one still backs the properties.
        /// </summary>
        protected virtual AdvancedImageRenderer GetBackgroundRenderer()
        {
            return _advancedImageRenderer;
        }

        [DefaultValue(ESkinControlType.PanelPictureEx)]
        [Browsable(true)]
        [Category("Skin Properties")]
        public virtual ESkinControlType SkinControlType
        {
            get
            {
                return _skinControlType;
            }
            set
            {
                _skinControlType = value;
            }
        }

        [Category("Skin Properties")]
        [DefaultValue("")]
        [Browsable(true)]
        public virtual string CustomSkinControlType
        {
            get { return _customSkinControlType; }
            set
            {
                _customSkinControlType = value;
            }
        }

        /// <summary>
        /// Acts only for AdvancedSkinPictureEx skins; any other skin is ignored. Renderer updates
        /// run between its BeginInit and EndInit, followed by one ForceRedraw that ends in an
        /// Invalidate.
        /// </summary>
        public virtual void ApplySkin(AdvancedSkinControl skinControl)
        {
            // PictureEx
            var skinPicture = skinControl as AdvancedSkinPictureEx;
            if (skinPicture != null)
            {
                _advancedImageRenderer.BeginInit();
                _advancedImageRenderer.DefaultSkinImage = skinPicture.ImageRenderer.DefaultSkinImage;
                _advancedImageRenderer.ControlName = skinPicture.ControlName;
                // A null SimpleBackgroundColor on the skin keeps the renderer's current value.
                if (skinPicture.SimpleBackgroundColor != null) _advancedImageRenderer.SimpleBackgroundColor = skinPicture.SimpleBackgroundColor;
                _advancedImageRenderer.IsAllowSimpleOptimization = skinPicture.IsAllowSimpleOptimization;
                _advancedImageRenderer.IsDirectDraw = skinPicture.IsDirectDraw;
                _advancedImageRenderer.SetNotResizedItems(skinPicture.ImageRenderer);

                // A zero preferred width or height keeps the current one: a 200x50 control with
                // PrefferedSize (0,30) becomes 200x30. Setting Size runs OnResize, which hands the
                // size to the renderer.
                var prefSize = Size;
                if (skinPicture.PrefferedSize.Width != 0) prefSize.Width = skinPicture.PrefferedSize.Width;
                if (skinPicture.PrefferedSize.Height != 0) prefSize.Height = skinPicture.PrefferedSize.Height;
                Size = prefSize;

                if (skinPicture.BackgroundColor != null) BackColor = skinPicture.BackgroundColor.Value;

                _advancedImageRenderer.EndInit();
                _advancedImageRenderer.ForceRedraw();
            }
        }

        [Category("Skin Properties")]
        [Browsable(true)]
        [DefaultValue(false)]
        public bool IsSkinAllowed
        {
            get
            {
                return _isSkinAllowed;
            }
            set
            {
                _isSkinAllowed = value;
            }
        }

        [Browsable(false)]
        public bool IsInit
        {
            get { return _isInit; }
        }

        /// <summary>
        /// Every call sets _isInit so paints are deferred. Only the first call clears both item
        /// lists, so the items added after it form the whole set.
        /// </summary>
        public virtual void BeginInit()
        {
            _isInit = true;
            // Protection from incorrect app logic. BeginInit can be called multiple times. (MediaPlayerUI;0.6.3.0; MainFormDesigner:InitializeComponents)
            if (_isFirstInit)
            {
                _isFirstInit = false;
                NotResizedCustomHorizontalItems.Clear();
                NotResizedCustomVerticalItems.Clear();
            }
        }

        /// <summary>
        /// Ends paint deferral, and repaints only if a paint was skipped in the meantime.
        /// </summary>
        public virtual void EndInit()
        {
            _isInit = false;
            if (_isDefferedPaint) Invalidate();
        }
    }
    // ReSharper enable RedundantNameQualifier
}
