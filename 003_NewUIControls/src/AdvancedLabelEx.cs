/*
 * Draws a skin image behind a label's text, or a flat colour when the quality manager reports slow
 * performance and simple optimisation is allowed, and takes its settings from a LabelEx skin.
 * Nearly all image state sits in one AdvancedImageRenderer: the public properties pass through to
 * it, resizes feed it the new size, and its redraw requests become Invalidate calls. BeginInit and
 * EndInit bracket batch updates such as ApplySkin. While inside that bracket, painting is skipped
 * and recorded, and EndInit then repaints once.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using NewHelpers;
using NewHelpers.Logging;
using NewUIControls.SkinComponents;
using NewUIControls.SkinRenderers;
using System.ComponentModel;

namespace NewUIControls
{
    public class AdvancedLabelEx : AdvancedLabel, ISupportInitialize
    {
        /// <summary>
        /// Stays true until the first BeginInit call, which is the only call that clears both
        /// not-resized item lists.
        /// </summary>
        protected bool _isFirstInit = true;
        [DefaultValue(null)]
        [Description("If QualityManager has PerformanceType = EPerformanceType.Slow and IsAllowSimpleOptimization is True, Renderer uses this color(if not equals Color.Empty) for filling ClientRectangle.")]
        [Category("Image Parameters")]
        public Color? SimpleBackgroundColor
        {
            get { return _advancedImageRenderer.SimpleBackgroundColor; }
            set { _advancedImageRenderer.SimpleBackgroundColor = value; }
        }

        private bool _drawBackground = true;
        /// <summary>
        /// Holds the skin image, the not-resized items and the optimisation flags; it is created
        /// once in the constructor and never replaced.
        /// </summary>
        protected readonly AdvancedImageRenderer _advancedImageRenderer;
        [Category("Image Parameters")]
        [Description("If QualityManager has PerformanceType = EPerformanceType.Slow and this Propery is True, then Renderer omits skin image and fills ClientRectangle with picked from skin image(from center) color.")]
        [DefaultValue(true)]
        public bool IsAllowSimpleOptimization
        {
            get { return _advancedImageRenderer.IsAllowSimpleOptimization; }
            set { _advancedImageRenderer.IsAllowSimpleOptimization = value; }
        }
        /// <summary>
        /// Set when OnPaint was skipped during initialisation, so EndInit knows a repaint is owed.
        /// </summary>
        protected bool _isDefferedPaint;
        /// <summary>
        /// True between BeginInit and EndInit; OnPaint checks it to postpone drawing.
        /// </summary>
        protected bool _isInit;

        [DefaultValue(false)]
        [Description("Draw skin image without caching directly to Graphics. Do not use if control can be resized or has size different from skin image size.")]
        [Category("Image Parameters")]
        public bool IsDirectDraw
        {
            get { return _advancedImageRenderer.IsDirectDraw; }
            set { _advancedImageRenderer.IsDirectDraw = value; }
        }

        /// <summary>
        /// When false, OnPaint skips all background drawing, including the deferral check, and only
        /// the base label paint runs.
        /// </summary>
        protected bool DrawBackground
        {
            get { return _drawBackground; }
            set { _drawBackground = value; }
        }

        [DefaultValue(null)]
        [Category("Image Parameters")]
        public virtual Image SkinImage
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

        [Category("Image Parameters")]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Content)]
        public virtual BindingList<NotResizedItem> NotResizedCustomHorizontalItems
        {
            get { return _advancedImageRenderer.NotResizedHorizontalItems; }
        }

        [Category("Image Parameters")]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Content)]
        public virtual BindingList<NotResizedItem> NotResizedCustomVerticalItems
        {
            get { return _advancedImageRenderer.NotResizedVerticalItems; }
        }

        public AdvancedLabelEx()
        {
            // Skinning stays off unless turned on explicitly, and the skin looked up is LabelEx,
            // matching the DefaultValue attributes on IsSkinAllowed and SkinControlType.
            _isSkinAllowed = false;
            SkinControlType = ESkinControlType.LabelEx;
            // Must be created before InitializeMe runs, because the not-resized item lists it
            // subscribes to belong to this renderer.
            _advancedImageRenderer = new AdvancedImageRenderer();
            // The renderer cannot repaint the control itself, so its redraw requests are turned
            // into invalidation of this label.
            _advancedImageRenderer.RaisedForceRedraw += new EventHandler(AdvancedImageRendererOnRaisedForceRedraw);
            // Seeds the renderer with the initial size; after this, OnResize keeps it up to date.
            _advancedImageRenderer.FinalSize = Size;
            InitializeMe();
        }

        private void InitializeMe()
        {
            BackColor = Color.Transparent;
            AutoSize = false;
            // BindingList raises AddingNew only from AddNew, as the designer's collection editor
            // uses, so only items created that way pass through NotResizedItemsOnAddingNew.
            NotResizedCustomHorizontalItems.AddingNew += NotResizedItemsOnAddingNew;
            NotResizedCustomVerticalItems.AddingNew += NotResizedItemsOnAddingNew;
        }

        #region Drawing Methods
        void AdvancedImageRendererOnRaisedForceRedraw(object sender, EventArgs e)
        {
            Invalidate();
        }

        void NotResizedItemsOnAddingNew(object sender, AddingNewEventArgs e)
        {
            // Supplies a default item when no handler has provided one, so AddNew always yields a
            // NotResizedItem.
            if (e.NewObject == null)
                e.NewObject = new NotResizedItem();
            NotResizedItem newItem = e.NewObject as NotResizedItem;
            // Hooks the item's own change event so that editing an item's values, not just adding
            // it, forces the renderer to redraw.
            if (newItem != null)
                newItem.ItemChanged += NotResizedItemOnItemChanged;
        }

        void NotResizedItemOnItemChanged(object sender, EventArgs e)
        {
            _advancedImageRenderer.ForceRedraw();
        }

        void NotResizedItemsOnListChanged(object sender, ListChangedEventArgs e)
        {
            _advancedImageRenderer.ForceRedraw();
        }


        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // Runs after the base resize so the renderer builds its final image for the size the
            // control now has.
            _advancedImageRenderer.FinalSize = Size;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (DrawBackground)
            {
                // Inside BeginInit/EndInit the whole paint returns early, text included; EndInit
                // invalidates the control if this happened.
                if (_isInit)
                {
                    _isDefferedPaint = true;
                    return;
                }
                _isDefferedPaint = false;
                if (_advancedImageRenderer.IsExistImage)
                {
                    // The full image is drawn unless both the quality manager reports slow
                    // performance and simple optimisation is allowed; only when both hold is the
                    // flat fill used.
                    if (!QualityManager.IsPerformanceSlow || !_advancedImageRenderer.IsAllowSimpleOptimization)
                    {
                        Image finalImage = _advancedImageRenderer.GetFinalImage();
                        if (finalImage != null)
                        {
                            // The lock stops this draw from running at the same time as other code
                            // that locks the same Image instance.
                            lock (finalImage)
                            {
                                try
                                {
                                    // Using the clip rectangle as both source and destination
                                    // copies only the invalidated area pixel for pixel, so the
                                    // final image is assumed to line up with client coordinates;
                                    // for example, a clip of (10,5,20,8) copies that same
                                    // rectangle from the image.
                                    e.Graphics.DrawImage(finalImage, e.ClipRectangle, e.ClipRectangle, GraphicsUnit.Pixel);
                                }
                                catch (Exception ex)
                                {
                                    LogWriter.AddException(ex, String.Format("LabelEx:{0} Drawing background image", Name), EMessageType.Critical);
                                }
                            }
                        }
                    }
                    else
                    {
                        try
                        {
                            using (SolidBrush brush = new SolidBrush(_advancedImageRenderer.GetSimpleBackgroundColor(BackColor)))
                                e.Graphics.FillRectangle(brush, e.ClipRectangle);
                            // Width - 1 and Height - 1 keep the right and bottom edges of the
                            // one-pixel border inside the control.
                            e.Graphics.DrawRectangle(Pens.Black, 0, 0, Width - 1, Height - 1);
                        }
                        catch (Exception ex)
                        {
                            LogWriter.AddException(ex, String.Format("LabelEx:{0} Drawing simple background", Name), EMessageType.Critical);
                        }
                    }
                }
            }
            // Runs after the background so the label's text is painted on top of it.
            base.OnPaint(e);
        }
        #endregion

        #region ISkinOwner Members

        public override void ApplySkin(AdvancedSkinControl skinControl)
        {
            AdvancedSkinLabelEx advancedSkinLabelEx = skinControl as AdvancedSkinLabelEx;
            if (advancedSkinLabelEx != null)
            {
                // Opening init here defers any repaints caused by the many property changes below
                // until EndInit. On the first call it also empties both item lists before
                // SetNotResizedItems fills them.
                BeginInit();
                _advancedImageRenderer.BeginInit();
                _advancedImageRenderer.DefaultSkinImage = advancedSkinLabelEx.ImageRenderer.DefaultSkinImage;
                _advancedImageRenderer.ControlName = advancedSkinLabelEx.ControlName;
                if (advancedSkinLabelEx.SimpleBackgroundColor.HasValue)
                {
                    _advancedImageRenderer.SimpleBackgroundColor = advancedSkinLabelEx.SimpleBackgroundColor;
                }
                _advancedImageRenderer.IsAllowSimpleOptimization = advancedSkinLabelEx.IsAllowSimpleOptimization;
                _advancedImageRenderer.IsDirectDraw = advancedSkinLabelEx.IsDirectDraw;
                _advancedImageRenderer.SetNotResizedItems(advancedSkinLabelEx.ImageRenderer);
                Size currentSize = Size;
                // A zero preferred dimension keeps the current one: a 100x30 label with a
                // preferred size of 0x40 becomes 100x40.
                if (advancedSkinLabelEx.PrefferedSize.Width != 0)
                    currentSize.Width = advancedSkinLabelEx.PrefferedSize.Width;
                if (advancedSkinLabelEx.PrefferedSize.Height != 0)
                {
                    currentSize.Height = advancedSkinLabelEx.PrefferedSize.Height;
                }
                // Setting Size runs OnResize, which passes the new size to the renderer while the
                // renderer is still inside its own init.
                Size = currentSize;
                TextAlign = advancedSkinLabelEx.TextAlignment;
                _advancedImageRenderer.EndInit();
                // The redraw is forced after the renderer's EndInit so it is built with the
                // complete set of skin values.
                _advancedImageRenderer.ForceRedraw();
                // The base skin is applied while this control is still initialising, so any paint
                // that it triggers is deferred too.
                base.ApplySkin(skinControl);
                EndInit();
            }
        }
        [Browsable(true)]
        [Category("Skin Properties")]
        [DefaultValue(ESkinControlType.LabelEx)]
        public override ESkinControlType SkinControlType
        {
            get
            {
                return base.SkinControlType;
            }
            set
            {
                base.SkinControlType = value;
            }
        }

        [Browsable(true)]
        [Category("Skin Properties")]
        [DefaultValue(false)]
        public override bool IsSkinAllowed
        {
            get { return base.IsSkinAllowed; }
            set
            {
                base.IsSkinAllowed = value;
            }
        }

        #endregion

        [Browsable(false)]
        public virtual bool IsInit
        {
            get
            {
                return _isInit;
            }
        }

        public virtual void BeginInit()
        {
            _isInit = true;
            // Only the first initialisation, whether designer-generated or from ApplySkin, starts
            // from empty lists; later BeginInit calls keep the existing items.
            if (_isFirstInit)
            {
                _isFirstInit = false;
                NotResizedCustomHorizontalItems.Clear();   
                NotResizedCustomVerticalItems.Clear(); 
            }
        }

        public virtual void EndInit()
        {
            _isInit = false;
            // Repaints only if a paint was actually skipped, so an init bracket with no paint
            // requests causes no extra invalidation.
            if (_isDefferedPaint)
                Invalidate();
        }
    }
}
