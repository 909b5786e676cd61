/*
 * Draws a menu item's background from a skin image through an AdvancedButtonImageRenderer. When
 * QualityManager reports slow performance and simple optimization is allowed, it fills the item
 * with one flat color instead. The renderer's FinalSize is kept in step with the item's Size by
 * the Size setter, the constructor and RefreshItemSize, and layout reaches RefreshItemSize through
 * GetPreferredSize. DrawItself takes a paint event and a button state, chooses the image path or
 * the flat-color path, and draws into the item's top-left area. ApplySkin copies the default
 * image, padding, font, colors and flat-color map from an AdvancedSkinMenuItem, while the shadow
 * and selection properties mostly just store a value and invalidate.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;

using NewUIControls.SkinComponents;
using NewUIControls.SkinRenderers;
using NewHelpers;
using NewUIControls.Properties;
using NewHelpers.Logging;

namespace NewUIControls.AdvancedMenuStrip
{
    public class AdvancedMenuItem : ToolStripMenuItem, IAdvancedControl
    {
        /// <summary>
        /// Holds the skin image, its scale padding and the size it is drawn at. It is created once
        /// in the constructor and never replaced, so the properties that forward to it dereference
        /// it without a check.
        /// </summary>
        private readonly AdvancedButtonImageRenderer _advancedButtonImageRenderer;

        private bool _useShadow = true;
        private Color _shadowColor = Color.DimGray;
        private Point _shadowOffset = new Point(-1, -1);
        private int _shadowTransparent = 255;

        private Font _selectedFont;
        private Color _selectedColor = Color.Yellow;

        private ESkinControlType _skinControlType = ESkinControlType.MenuItem;
        private string _customSkinControlType = String.Empty;
        private bool _isSkinAllowed = true;

        private bool _isAllowSimpleOptimization = true;
        /// <summary>
        /// Maps a button state to a flat fill color for the simple drawing path. When it is null,
        /// every state falls back to sampling the skin image. ApplySkin sets it to the skin's own
        /// dictionary instance, so the item and the skin share one map.
        /// </summary>
        private Dictionary<EButtonState, Color> _simpleColors = null;

        private IContainer components;

        public bool IsAllowSimpleOptimization
        {
            get { return _isAllowSimpleOptimization; }
            set { _isAllowSimpleOptimization = value; }
        }

        public Dictionary<EButtonState, Color> SimpleColors
        {
            get { return _simpleColors; }
            set { _simpleColors = value; }
        }

        [Browsable(true)]
        public override Size Size
        {
            get { return base.Size; }
            set
            {
                base.Size = value;
                // The renderer is assigned in the constructor body, after the base constructor has
                // run, so a Size set during base construction finds it null. The constructor's own
                // FinalSize assignment then picks that size up.
                if (_advancedButtonImageRenderer != null)
                {
                    _advancedButtonImageRenderer.FinalSize = Size;
                    _advancedButtonImageRenderer.ForceRedraw();
                }
            }
        }

        /// <summary>
        /// if true, shadow will be drawed
        /// </summary>
        [DefaultValue(true)]
        [Browsable(true)]
        [Category("Additional appearance")]
        public bool UseShadow
        {
            get { return _useShadow; }
            set
            {
                _useShadow = value;
                Invalidate();
            }
        }

        /// <summary>
        /// shadow color
        /// </summary>
        [DefaultValue(typeof(Color), "DimGray")]
        [Category("Additional appearance")]
        [Browsable(true)]
        public Color ShadowColor
        {
            get { return _shadowColor; }
            set
            {
                _shadowColor = value;
                Invalidate();
            }
        }

        /// <summary>
        /// shadow offset in pixels (it is rectangle offset. (0,0) - no shadow shown)
        /// </summary>
        [DefaultValue(typeof(Point), "-1,-1")]
        [Browsable(true)]
        [Category("Additional appearance")]
        public Point ShadowOffset
        {
            get { return _shadowOffset; }
            set
            {
                _shadowOffset = value;
                Invalidate();
            }
        }

        /// <summary>
        /// transparent of shadow (0-invisible; 255-visible)
        /// </summary>
        [Category("Additional appearance")]
        [DefaultValue(255)]
        [Browsable(true)]
        public int ShadowTransparent
        {
            get { return _shadowTransparent; }
            set
            {
                // Values outside 0..255 are dropped without an error, so setting 300 keeps the
                // previous value and skips the repaint.
                if (value < 0 || value > 255)
                    return;
                _shadowTransparent = value;
                Invalidate();
            }
        }

        

        /// <summary>
        /// background color of selected item
        /// </summary>
        [DefaultValue(typeof(Color), "Yellow")]
        [Category("Additional appearance")]
        [Browsable(true)]
        public Color SelectedColor
        {
            get { return _selectedColor; }
            set
            {
                _selectedColor = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Gets image size if exist (else - width = height = 1)
        /// </summary>
        [Category("Additional appearance")]
        [Browsable(true)]
        public Size StateSize
        {
            get { return _advancedButtonImageRenderer.StateSize; }
        }

        /// <summary>
        /// font of selected item (if null, control's font of item will be used)
        /// </summary>
        [DefaultValue(null)]
        [Category("Additional appearance")]
        [Browsable(true)]
        public Font SelectedFont
        {
            get { return _selectedFont; }
            set
            {
                _selectedFont = value;
                Invalidate();
            }
        }

        [Category("Additional appearance")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(null)]
        [Browsable(true)]
        public Image SkinImage
        {
            get { return _advancedButtonImageRenderer.SkinImage; }
            // The image is stored on the renderer rather than on this item, and this setter calls
            // no Invalidate of its own.
            set { _advancedButtonImageRenderer.SkinImage = value; }
        }

        [Category("Additional appearance")]
        [DefaultValue(typeof(Padding), "10, 5, 10, 5")]
        [Browsable(true)]
        public Padding ScalePadding
        {
            get { return _advancedButtonImageRenderer.ScalePadding; }
            set { _advancedButtonImageRenderer.ScalePadding = value; }
        }

        public AdvancedMenuItem()
        {
            _advancedButtonImageRenderer = new AdvancedButtonImageRenderer();

            // Only in design mode does the item get the built-in background image and repaint when
            // the renderer raises RaisedForceRedraw; outside design mode the default image is left
            // for ApplySkin to set.
            if (UIEnvironment.DesignMode)
            {
                _advancedButtonImageRenderer.DefaultSkinImage = Resources.MenuItemBackground;
                _advancedButtonImageRenderer.RaisedForceRedraw += AdvancedButtonImageRendererOnRaisedForceRedraw;
            }

            // Seeds the renderer with the starting size, because the Size setter may have run
            // before the renderer existed.
            _advancedButtonImageRenderer.FinalSize = Size;

            BackColor = Color.Transparent;
            InitializeComponent();
            ForeColor = Color.FromArgb(37, 37, 37);
        }

        private void AdvancedButtonImageRendererOnRaisedForceRedraw(object sender, EventArgs e)
        {
            Invalidate();
        }

        /// <summary>
        /// Draws the background for one state at origin (0,0). The nearest-neighbor and high-speed
        /// settings trade smoothing for speed, which costs nothing in quality here because the
        /// image copy below is not scaled.
        /// </summary>
        public void DrawItself(ToolStripItemRenderEventArgs e, EButtonState state)
        {
            e.Graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
            e.Graphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighSpeed;
            e.Graphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighSpeed;

            var stateRenderer = _advancedButtonImageRenderer;

            // The state is a flag set, and any value that contains Selected is reduced to Selected
            // alone. For example, Selected combined with another flag draws exactly like plain
            // Selected, and both the renderer and SimpleColors are looked up with the single
            // Selected key.
            if ((state & EButtonState.Selected) != 0)
                state = EButtonState.Selected;


            Size size = stateRenderer.FinalSize;
            // A renderer size with a side below 1, such as 0x20, is replaced by the item's own
            // Size.
            if (size.Width < 1 || size.Height < 1)
                size = Size;
            
            // The rectangle serves as both source and destination below, so the image's top-left
            // region is copied pixel for pixel with no scaling.
            var rectOffset = new Rectangle(new Point(0, 0), size);

            // The full image path runs unless QualityManager reports slow performance and this
            // item allows simple optimization; only when both hold is the flat-color path
            // considered.
            if (!QualityManager.IsPerformanceSlow || !IsAllowSimpleOptimization)
            {
                Image finalImage = stateRenderer.GetFinalImage(state);
                // The draw holds a lock on the image instance, so it cannot overlap other code
                // that locks the same image.
                if (finalImage != null)
                    lock (finalImage)
                        e.Graphics.DrawImage(finalImage, rectOffset, rectOffset, GraphicsUnit.Pixel);
           
            }
            else if (stateRenderer.IsDrawBackground)
            {
                // The flat-color path runs only when the renderer reports a background to draw. If
                // neither the map nor the image supplies a color, the value stays Color.Empty.
                Color clr = Color.Empty;
                // This starts true so that a null map, a missing key or an exception during the
                // lookup all lead to the image-sampling fallback.
                bool isAdvancedColorParaemetersApplicationFailed = true;

                if(SimpleColors != null)
                {
                    try
                    {
                        if (SimpleColors.ContainsKey(state))
                        {
                            clr = SimpleColors[state];
                            isAdvancedColorParaemetersApplicationFailed = false;
                        }
                    }
                    catch (Exception exception)
                    {
                        // A failed lookup is logged and not rethrown, so painting goes on with the
                        // fallback.
                        LogWriter.AddException(exception, "Trying to get simple color", EMessageType.Error);

                        isAdvancedColorParaemetersApplicationFailed = true;
                    }
                }

                if (isAdvancedColorParaemetersApplicationFailed)
                {
                    // Gets the source image and the region for this state, then samples one pixel
                    // at x = Left + Width/2 and y = Height/2. For example, Left 40, Width 20 and
                    // Height 30 give pixel (50, 15). The cast requires the source image to be a
                    // Bitmap.
                    var pair = stateRenderer.GetSourceImageProperties(state);
                    if (pair.First != null)
                        clr = ((Bitmap) pair.First).GetPixel(pair.Second.Left + pair.Second.Width/2,
                                                             pair.Second.Height/2);
                }

                // Any failure while creating the brush or filling is swallowed, so the paint pass
                // continues without this fill.
                try
                {
                    using (var brush = new SolidBrush(clr))
                    {
                        e.Graphics.FillRectangle(brush, rectOffset);
                    }
                }
                catch
                {
                }
            }
        }



        /// <summary>
        /// Returns the base layout size unchanged and uses the call to resync the renderer with the
        /// current Size. The renderer gets the item's present Size, not the preferred size being
        /// returned.
        /// </summary>
        public override System.Drawing.Size GetPreferredSize(System.Drawing.Size constrainingSize)
        {
            Size size = base.GetPreferredSize(constrainingSize);
            RefreshItemSize();

            return size;
        }

        /// <summary>
        /// Method to accomodate manual changes to the Text property.
        /// </summary>
        public void RefreshItemSize()
        {
            // The null check covers calls that arrive before the constructor body has created the
            // renderer. ForceRedraw is called even when the size has not changed.
            if (_advancedButtonImageRenderer != null)
            {
                _advancedButtonImageRenderer.FinalSize = Size;
                _advancedButtonImageRenderer.ForceRedraw();
            }
        }

        [Browsable(true)]
        [Category("Skin Properties")]
        [DefaultValue(true)]
        public bool IsSkinAllowed
        {
            get { return _isSkinAllowed; }
            set { _isSkinAllowed = value; }
        }

        /// <summary>
        /// Skin ControlType. If CustomControlType set, ControlType is ignored.
        /// </summary>
        [Category("Skin Properties")]
        [DefaultValue("")]
        [Browsable(true)]
        public virtual ESkinControlType SkinControlType
        {
            get { return _skinControlType; }
            set { _skinControlType = value; }
        }

        /// <summary>
        /// Gets or sets a Skin custom control type.
        /// If CustomControlType set, ControlType is ignored.
        /// </summary>
        [Category("Skin Properties")]
        [DefaultValue("")]
        [Browsable(true)]
        public virtual string CustomSkinControlType
        {
            get
            {
                return _customSkinControlType;
            }
            set
            {
                _customSkinControlType = value;
            }
        }

        public void ApplySkin(AdvancedSkinControl skinControl)
        {
            // Only AdvancedSkinMenuItem skins apply; any other skin type, or null, leaves the item
            // as it was.
            var item = skinControl as AdvancedSkinMenuItem;

            if (item == null)
                return;

            // Fills the renderer's default image, name and padding. The renderer's SkinImage and
            // ScalePadding, which this item exposes, are separate properties and are not touched
            // here.
            _advancedButtonImageRenderer.DefaultSkinImage = item.StateImage;
            _advancedButtonImageRenderer.ControlName = item.ControlName;
            _advancedButtonImageRenderer.DefaultScalePadding = item.ScalePadding;

            ForeColor = item.ForeColor;
            Font = item.Font;
            TextAlign = item.TextAlignment;

            IsAllowSimpleOptimization = item.IsAllowSimpleOptimization;
            // Stores the skin's dictionary reference rather than a copy.
            SimpleColors = item.SimpleColors;
        }

        protected override void Dispose(bool disposing)
        {
            // The component container is disposed only on an explicit Dispose, not from a
            // finalizer; the base class then releases the rest.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
        #endregion
    }
}
