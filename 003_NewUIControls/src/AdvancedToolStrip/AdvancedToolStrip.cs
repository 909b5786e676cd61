/*
 * A ToolStrip whose background is an image produced by AdvancedImageRenderer for the strip's
 * current size. The control pushes its Size to the renderer at construction and on every resize,
 * and forces a redraw when the size or either not-resized item list changes; the renderer's
 * RaisedForceRedraw event in turn invalidates the strip. DrawItself paints the background for a
 * renderer, falling back to solid colours when there is no image, drawing fails, or slow
 * performance allows the simple mode. ApplySkin copies the renderer and the image settings from an
 * AdvancedSkinToolStrip.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using NewUIControls.SkinComponents;
using NewUIControls.SkinRenderers;

namespace NewUIControls.AdvancedToolStrip
{
    public class AdvancedToolStrip : ToolStrip, IAdvancedControl
    {
        /// <summary>
        /// Holds the background image state. The two not-resized lists exposed below are this
        /// renderer's own lists.
        /// </summary>
        private readonly AdvancedImageRenderer _advancedImageRenderer;
        private bool _isSkinAllowed = true;
        private string _customSkinControlType = string.Empty;
        private ESkinControlType _skinControlType = ESkinControlType.ToolStrip;
        public AdvancedToolStrip()
        {
            _advancedImageRenderer = new AdvancedImageRenderer();
            _advancedImageRenderer.RaisedForceRedraw += AdvancedImageRendererOnRaisedForceRedraw;

            // Size is still the default ToolStrip size here; OnResize keeps it current afterwards.
            _advancedImageRenderer.FinalSize = Size;
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);

            // Any change to either list, or any new item added, forces the renderer to rebuild.
            // RaiseListChangedEvents is set so that ListChanged is raised.
            NotResizedHorizontalItems.ListChanged += NotResizedItemsOnListChanged;
            NotResizedHorizontalItems.AddingNew += NotResizedItemsOnAddingNew;
            NotResizedHorizontalItems.RaiseListChangedEvents = true;

            NotResizedVerticalItems.ListChanged += NotResizedItemsOnListChanged;
            NotResizedVerticalItems.AddingNew += NotResizedItemsOnAddingNew;
            NotResizedVerticalItems.RaiseListChangedEvents = true;

            // Default renderer until ApplySkin assigns the skin's renderer.
            Renderer = new AdvancedToolStripRenderer();
        }

        private void AdvancedImageRendererOnRaisedForceRedraw(object sender, EventArgs e)
        {
            Invalidate();
        }

        [DefaultValue((string)null), Category("Image Parameters")]
        public Image Image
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

        /// <summary>
        /// Content serialisation makes the designer add items to this existing list, which is
        /// needed because the property has no setter.
        /// </summary>
        [Category("Image Parameters"),DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public BindingList<NotResizedItem> NotResizedHorizontalItems
        {
            get
            {
                return _advancedImageRenderer.NotResizedHorizontalItems;
            }
        }

        [Category("Image Parameters"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public BindingList<NotResizedItem> NotResizedVerticalItems
        {
            get
            {
                return _advancedImageRenderer.NotResizedVerticalItems;
            }
        }

        /// <summary>
        /// Paints only e.AffectedBounds and copies the same rectangle from the final image, so the
        /// image is used in control coordinates. With an image, the full image is drawn unless
        /// performance is slow and the renderer allows simple optimisation, in which case the
        /// renderer's averaged colour is used; without an image, BackColor is used.
        /// </summary>
        public void DrawItself(ToolStripRenderEventArgs e)
        {
            Image currentImage;
            if (_advancedImageRenderer.IsExistImage)
            {
                if (!NewHelpers.QualityManager.IsPerformanceSlow || !_advancedImageRenderer.IsAllowSimpleOptimization)
                {
                    try
                    {
                        // If building the image throws, currentImage becomes null and nothing is
                        // painted in this pass.
                        currentImage = _advancedImageRenderer.GetFinalImage();
                    }
                    catch
                    {
                        currentImage = null;
                    }

                    if (currentImage != null)
                    {
                        try
                        {
                            // The image is locked while it is drawn, so other code locking the
                            // same instance waits; if drawing throws, the area is filled with
                            // BackColor instead.
                            lock (currentImage)
                                e.Graphics.DrawImage(currentImage, e.AffectedBounds, e.AffectedBounds,
                                                     GraphicsUnit.Pixel);
                        }
                        catch
                        {
                            using (var brush = new SolidBrush(BackColor))
                                e.Graphics.FillRectangle(brush, e.AffectedBounds);
                        }
                    }
                }
                //медленный рендеринг - заливаем усреднённым цветом
                else
                {
                    using (var brush = new SolidBrush(_advancedImageRenderer.GetSimpleBackgroundColor(BackColor)))
                        e.Graphics.FillRectangle(brush, e.AffectedBounds);
                }
            }
            else
            {
                using (var brush = new SolidBrush(BackColor))
                    e.Graphics.FillRectangle(brush, e.AffectedBounds);
            }
            _advancedImageRenderer.GetFinalImage();
        }

        private void NotResizedItemsOnAddingNew(object sender, AddingNewEventArgs e)
        {
            _advancedImageRenderer.ForceRedraw();
        }

        private void NotResizedItemsOnListChanged(object sender, ListChangedEventArgs e)
        {
            _advancedImageRenderer.ForceRedraw();
        }

        protected override void OnResize(EventArgs e)
        {
            // The base resize runs first; then the renderer gets the new size and rebuilds.
            base.OnResize(e);

            _advancedImageRenderer.FinalSize = Size;
            _advancedImageRenderer.ForceRedraw();
        }

        #region IAdvancedControl

        [Browsable(true), DefaultValue(true), Category("Skin Properties")]
        public bool IsSkinAllowed
        {
            get { return _isSkinAllowed; }
            set
            {
                _isSkinAllowed = value;
            }
        }

        [Category("Skin Properties"), Browsable(true), DefaultValue(ESkinControlType.ToolStrip)]
        public virtual ESkinControlType SkinControlType
        {
            get { return _skinControlType; }
            set { _skinControlType = value; }
        }

        [Category("Skin Properties"), Browsable(true), DefaultValue("")]
        public virtual string CustomSkinControlType
        {
            get { return _customSkinControlType; }
            set { _customSkinControlType = value; }
        }

        /// <summary>
        /// Only an AdvancedSkinToolStrip is applied. Its settings are set between BeginInit and
        /// EndInit and followed by one ForceRedraw. SimpleBackgroundColor is copied only when the
        /// skin has a value, so an earlier value is kept otherwise.
        /// </summary>
        public void ApplySkin(AdvancedSkinControl skinControl)
        {
            var toolStrip = skinControl as AdvancedSkinToolStrip;

            if (toolStrip != null)
            {
                Renderer = toolStrip.ToolStripRenderer;

                _advancedImageRenderer.BeginInit();
                _advancedImageRenderer.DefaultSkinImage = toolStrip.ImageRenderer.DefaultSkinImage;
                _advancedImageRenderer.ControlName = toolStrip.ControlName;
                _advancedImageRenderer.SetNotResizedItems(toolStrip.ImageRenderer);
                if (toolStrip.SimpleBackgroundColor.HasValue)
                {
                    _advancedImageRenderer.SimpleBackgroundColor = toolStrip.SimpleBackgroundColor;
                }
                _advancedImageRenderer.IsAllowSimpleOptimization = toolStrip.IsAllowSimpleOptimization;
                _advancedImageRenderer.IsDirectDraw = toolStrip.IsDirectDraw;
                _advancedImageRenderer.EndInit();
                _advancedImageRenderer.ForceRedraw();
            }
        }
        #endregion
    }
}
