/*
 * Paints a MenuStrip background from a skin image through an AdvancedImageRenderer, whose
 * FinalSize follows the control's Size. Changes to the two lists of fixed-size regions, and to
 * items created through them, call ForceRedraw on the renderer. The renderer answers through
 * RaisedForceRedraw, which invalidates the control. ApplySkin copies the menu renderer and image
 * settings from an AdvancedSkinMenuStrip, and DrawItself paints the background either from the
 * renderer's final image or as a flat color fill. IsSkinAllowed, CustomSkinControlType and
 * SkinControlType are only stored here.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using NewHelpers;
using NewUIControls.SkinComponents;
using NewUIControls.SkinRenderers;

namespace NewUIControls.AdvancedMenuStrip
{
    /// <summary>
    /// Продвинутое меню с поддержкой скинов
    /// </summary>
    public class AdvancedMenuStrip : MenuStrip, IAdvancedControl
    {
        /// <summary>
        /// Скин основного контрола
        /// </summary>
        private string _customSkinControlType = string.Empty;

        /// <summary>
        /// Скин основного контрола
        /// </summary>
        private ESkinControlType _skinControlType = ESkinControlType.MenuStrip;

        /// <summary>
        /// Отрисовщик и ресайзер изображения
        /// </summary>
        private readonly AdvancedImageRenderer _advancedImageRenderer;

        /// <summary>
        /// В какой степени искать соответствующий скин
        /// </summary>
        private bool _isSkinAllowed = true;

        /// <summary>
        /// Инициализирует экземпляр класа <see cref="AdvancedMenuStrip"/>
        /// </summary>
        public AdvancedMenuStrip()
        {
            // The renderer has to exist before the lines below, because NotResizedHorizontalItems
            // and NotResizedVerticalItems return lists owned by the renderer.
            _advancedImageRenderer = new AdvancedImageRenderer();
            _advancedImageRenderer.RaisedForceRedraw += AdvancedImageRendererOnRaisedForceRedraw;
            // This is the size at construction time; OnResize keeps FinalSize in step afterwards.
            _advancedImageRenderer.FinalSize = Size;

            // BindingList raises AddingNew only from AddNew, so ItemChanged is hooked only for
            // items created that way. Items inserted with Add reach a redraw only through
            // ListChanged.
            NotResizedHorizontalItems.ListChanged += NotResizedItemsOnListChanged;
            NotResizedHorizontalItems.AddingNew += NotResizedItemsOnAddingNew;
            // This makes list changes raise ListChanged, and each such event triggers ForceRedraw.
            NotResizedHorizontalItems.RaiseListChangedEvents = true;

            NotResizedVerticalItems.ListChanged += NotResizedItemsOnListChanged;
            NotResizedVerticalItems.AddingNew += NotResizedItemsOnAddingNew;
            NotResizedVerticalItems.RaiseListChangedEvents = true;

            // User painting with double buffering; ResizeRedraw makes every resize repaint the
            // whole control.
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            // This default menu renderer is replaced by the skin's MenuRenderer when a matching
            // skin is applied.
            Renderer = new AdvancedMenuRenderer();
        }

        /// <summary>
        /// Анализирует действие перерисовки и перерисовывает контрол, если нужно
        /// </summary>
        private void AdvancedImageRendererOnRaisedForceRedraw(object sender, EventArgs e)
        {
            // Turns the renderer's redraw request into an invalidation, so the repaint happens in
            // the normal paint cycle.
            Invalidate();
        }

        /// <summary>
        /// Изображение фона
        /// </summary>
        [DefaultValue(null)]
        [Category("Image Parameters")]
        public Image Image
        {
            get { return _advancedImageRenderer.SkinImage; }
            set { _advancedImageRenderer.SkinImage = value; }
        }

        /// <summary>
        /// Список элементов фиксированного размера по горизонтали
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Category("Image Parameters")]
        public BindingList<NotResizedItem> NotResizedHorizontalItems
        {
            get { return _advancedImageRenderer.NotResizedHorizontalItems; }
        }

        /// <summary>
        /// Список элементов фиксированного размера по вертикали
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Category("Image Parameters")]
        public BindingList<NotResizedItem> NotResizedVerticalItems
        {
            get { return _advancedImageRenderer.NotResizedVerticalItems; }
        }

        /// <summary>
        /// В какой степени искать соответствующий скин
        /// </summary>
        [Browsable(true)]
        [DefaultValue(true)]
        [Category("Skin Properties")]
        public bool IsSkinAllowed
        {
            get { return _isSkinAllowed; }
            set { _isSkinAllowed = value; }
        }

        /// <summary>
        /// Определяет кастомный скин для основного контрола, если его тип является ESkinControlType.Custom
        /// </summary>
        [Category("Skin Properties"), DefaultValue("")]
        [Browsable(true)]
        public virtual string CustomSkinControlType
        {
            get { return _customSkinControlType; }
            set { _customSkinControlType = value; }
        }

        /// <summary>
        /// Основной тип скина контрола
        /// </summary>
        [Category("Skin Properties"), DefaultValue(ESkinControlType.MenuStrip)]
        [Browsable(true)]
        public virtual ESkinControlType SkinControlType
        {
            get { return _skinControlType; }
            set { _skinControlType = value; }
        }

        /// <summary>
        /// Применяет текущий скин к контролу
        /// </summary>
        /// <param name="skinControl">Скин к примению</param>
        public void ApplySkin(AdvancedSkinControl skinControl)
        {
            // A skin of any other type fails the cast, and the method then does nothing.
            AdvancedSkinMenuStrip currentObject = skinControl as AdvancedSkinMenuStrip;
            if (currentObject != null)
            {
                Renderer = currentObject.MenuRenderer;
                // The settings are copied between BeginInit and EndInit, and the single
                // ForceRedraw after EndInit redraws with all of them in place.
                _advancedImageRenderer.BeginInit();
                _advancedImageRenderer.DefaultSkinImage = currentObject.ImageRenderer.DefaultSkinImage;
                _advancedImageRenderer.ControlName = currentObject.ControlName;
                _advancedImageRenderer.SetNotResizedItems(currentObject.ImageRenderer);

                // When the skin has no simple color, the renderer keeps whatever
                // SimpleBackgroundColor it had.
                if (currentObject.SimpleBackgroundColor.HasValue)
                    _advancedImageRenderer.SimpleBackgroundColor = currentObject.SimpleBackgroundColor;

                _advancedImageRenderer.IsAllowSimpleOptimization = currentObject.IsAllowSimpleOptimization;
                _advancedImageRenderer.IsDirectDraw = currentObject.IsDirectDraw;
                _advancedImageRenderer.EndInit();
                _advancedImageRenderer.ForceRedraw();
            }
        }

        #region Not-Resize elements members

        /// <summary>
        /// Рисует фон контрола
        /// </summary>
        public void DrawItself(ToolStripRenderEventArgs e)
        {
            // There are three outcomes. With no image the control is filled with BackColor. With
            // an image, a slow QualityManager state and simple optimization allowed, it is filled
            // with the renderer's simple color, with BackColor passed as the argument. Otherwise
            // the final image is drawn, and if GetFinalImage throws or returns null nothing is
            // painted.
            if (_advancedImageRenderer.IsExistImage)
            {
                if (!QualityManager.IsPerformanceSlow || !_advancedImageRenderer.IsAllowSimpleOptimization)
                {
                    Image img;
                    try
                    {
                        img = _advancedImageRenderer.GetFinalImage();
                    }
                    catch
                    {
                        img = null;
                    }
                    if (img != null)
                    {
                        try
                        {
                            // The same rectangle is used as destination and source, so the region
                            // is copied pixel for pixel from matching coordinates; this depends on
                            // the image matching the control size kept in FinalSize.
                            lock (img)                            
                                e.Graphics.DrawImage(img, e.AffectedBounds, e.AffectedBounds, GraphicsUnit.Pixel);                            
                        }
                        catch
                        {
                            // If drawing the image throws, the affected area is filled with
                            // BackColor instead.
                            using(var brush = new SolidBrush(BackColor))
                                e.Graphics.FillRectangle(brush, e.AffectedBounds);
                        }
                    }
                }
                else
                    using (var brush = new SolidBrush(_advancedImageRenderer.GetSimpleBackgroundColor(BackColor)))
                        e.Graphics.FillRectangle(brush, e.AffectedBounds);
            }
            else
                using(var brush = new SolidBrush(BackColor))
                    e.Graphics.FillRectangle(brush, e.AffectedBounds);
        }

        /// <summary>
        /// Анализирует элементы не имеющие изменяемый размер
        /// </summary>
        private void NotResizedItemsOnAddingNew(object sender, AddingNewEventArgs e)
        {
            // When no object is supplied, a default NotResizedItem is created so that the new
            // entry can be watched for changes.
            if (e.NewObject == null)
                e.NewObject = new NotResizedItem();
            NotResizedItem item = e.NewObject as NotResizedItem;
            if (item != null)
                item.ItemChanged += NotResizedItemOnItemChanged;
        }

        /// <summary>
        /// Анализирует, что какой-либо не изменяемый элемент обновился и перерисовывает внешний вид, если нужно
        /// </summary>
        private void NotResizedItemOnItemChanged(object sender, EventArgs e)
        {
            _advancedImageRenderer.ForceRedraw();
        }

        /// <summary>
        /// Анализирует, если обновился список неизменяемых элементов, и перерисовывает внешний вид, если нужно
        /// </summary>
        private void NotResizedItemsOnListChanged(object sender, ListChangedEventArgs e)
        {
            _advancedImageRenderer.ForceRedraw();
        }

        /// <summary>
        /// Анализирует событие о смене размера
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            // The base handler runs first. The renderer then gets the new size before the redraw,
            // so the next final image matches the control.
            base.OnResize(e);
            _advancedImageRenderer.FinalSize = Size;
            _advancedImageRenderer.ForceRedraw();
        }

        #endregion
    }
}
