/*
 * Draws a rounded frame with an optional caption around child controls. All painting goes through
 * one GroupBackgroundRenderer: the appearance properties read from it or write to it and then
 * request a repaint, and the text, enabled state, back color, size and font size are copied to it
 * as they change. CaptionColor and FontCaption fall back to ForeColor and Font when left empty or
 * null. Between BeginInit and EndInit nothing is painted, and a skipped paint is made up by
 * EndInit. ApplySkin uses that bracket to copy a whole AdvancedSkinGroupBox in one pass.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using NewUIControls.Helpers;
using NewUIControls.SkinCommon;
using NewUIControls.SkinComponents;
using NewUIControls.SkinRenderers;

namespace NewUIControls
{
	/// <summary>
	/// Represents a Windows control that displays a frame around a group 
	/// of controls with an optional caption.
	/// </summary>
	[Localizable(true)]
    [ToolboxBitmap(typeof (GroupBox))]
    [Designer(typeof(Design.AdvancedGroupBoxDesigner))]
    [DefaultEvent("Click")]
    [DesignerCategory("NewUIControls")]
    public class AdvancedGroupBox: ContainerControl, IAdvancedControl, ISupportInitialize, ICacheable
	{
        /// <summary>
        /// Set when OnPaint is skipped while _isInit is true, so that EndInit knows a repaint is
        /// still owed.
        /// </summary>
        protected bool _isDefferedPaint;
        /// <summary>
        /// Holds all of the frame's drawing state; most appearance properties below have no field
        /// of their own and go straight to this object.
        /// </summary>
        private readonly GroupBackgroundRenderer _backgroundRenderer;
        private Font _fontCaption;

        /// <summary>
        /// While true, OnPaint draws nothing; only BeginInit and EndInit change it.
        /// </summary>
        protected bool _isInit;

        [Category("Appearance")]
        [Description("Color for caption.")]
        [Browsable(true)]
        [DefaultValue(typeof(Color), "Black")]
        public Color CaptionColor
        {
            get
            {
                return _captionColor;
            }
            // Color.Empty means the caption follows ForeColor, so the renderer gets the control's
            // ForeColor instead; setting any other color pins the caption to it.
            set
            {
                _captionColor = value;
                if (_captionColor != Color.Empty)
                {
                    _backgroundRenderer.ForeColor = _captionColor;
                }
                else
                {
                    _backgroundRenderer.ForeColor = ForeColor;
                }
                Invalidate(false);
            }
        }
        
        [Browsable(true)]
        [DefaultValue(null)]
        [Category("Appearance")]
        [Description("Font for caption.")]
        public Font FontCaption
        {
            get
            {
                return _fontCaption;
            }
            // Only the point size goes to the renderer; the font object itself is passed to each
            // Paint call. Null falls back to the control Font's size, and if Font is also null the
            // renderer keeps its old size.
            set
            {
                _fontCaption = value;
                if (_fontCaption != null)
                {
                    _backgroundRenderer.FontSizeInPoints = _fontCaption.SizeInPoints;
                }
                else
                {
                    if (Font != null)
                    {
                        _backgroundRenderer.FontSizeInPoints = Font.SizeInPoints;
                    }
                }
                Invalidate(false);
            }
        }

        [DefaultValue(RoundedRectangle.RectangleCorners.All)]
        [Browsable(true)]
        [Category("Appearance")]
        public RoundedRectangle.RectangleCorners RoundedCorners
        {
            get
            {
                return _backgroundRenderer.RoundedCorners;
            }
            set
            {
                _backgroundRenderer.RoundedCorners = value;
                Invalidate(false);
            }
        }

        [Browsable(true)]
        [DefaultValue(3)]
        [Category("Appearance")]
        public int Radius
        {
            get
            {
                return _backgroundRenderer.Radius;
            }
            // An unchanged value returns before any check or repaint.
            set
            {
                if (_backgroundRenderer.Radius == value)
                {
                    return;
                }
                // A negative value throws before the renderer is changed; the control repaints
                // after the change.
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException("value");
                }
                _backgroundRenderer.Radius = value;
                Invalidate(false);
            }
        }

        [DefaultValue(DashStyle.Solid)]
        [Category("Appearance")]
        [Browsable(true)]
        public DashStyle LineStyle
        {
            get
            {
                return _backgroundRenderer.LineStyle;
            }
            set
            {
                if (_backgroundRenderer.LineStyle == value)
                {
                    return;
                }
                _backgroundRenderer.LineStyle = value;
                Invalidate(false);
            }
        }

        [Category("Appearance")]
        [DefaultValue(typeof(Color), "LightSteelBlue")]
        [Browsable(true)]
        public Color LineDisabledColor
        {
            get
            {
                return _backgroundRenderer.LineDisabledColor;
            }
            // This color is set even while enabled, but the control repaints only while it is
            // disabled.
            set
            {
                if (_backgroundRenderer.LineDisabledColor == value)
                {
                    return;
                }
                _backgroundRenderer.LineDisabledColor = value;
                if (!Enabled)
                {
                    Invalidate(false);
                }
            }
        }

        [Browsable(true)]
        [Category("Appearance")]
        [DefaultValue(typeof(Color), "Transparent")]
        public Color FillDisabledColor
        {
            get
            {
                return _backgroundRenderer.FillDisabledColor;
            }
            set
            {
                if (_backgroundRenderer.FillDisabledColor == value)
                {
                    return;
                }
                // As with LineDisabledColor, the repaint happens only while the control is
                // disabled.
                _backgroundRenderer.FillDisabledColor = value;
                if (!Enabled)
                {
                    Invalidate();
                }
            }
        }

        [DefaultValue(1)]
        [Browsable(true)]
        [Category("Appearance")]
        public int LineWidth
        {
            get
            {
                return _backgroundRenderer.LineWidth;
            }
            // The equality check runs before the range check, so assigning the current value never
            // throws. Any other value must lie from 0 to 20; 21 or -1 throws and leaves the
            // renderer unchanged.
            set
            {
                if (_backgroundRenderer.LineWidth == value)
                {
                    return;
                }
                if (value < 0 || value > 20)
                {
                    throw new ArgumentOutOfRangeException("value");
                }
                _backgroundRenderer.LineWidth = value;
                Invalidate(false);
            }
        }
        
        [Browsable(true)]
        [DefaultValue(typeof (Color), "LightSteelBlue")]
        [Category("Appearance")]
        public Color LineColor
        {
            get
            {
                return _backgroundRenderer.LineColor;
            }
            set
            {
                if (_backgroundRenderer.LineColor == value)
                {
                    return;
                }
                // Repaints only while enabled, the mirror of the disabled-color setters.
                _backgroundRenderer.LineColor = value;
                if (Enabled)
                {
                    Invalidate(false);
                }
            }
        }

        [Category("Appearance")]
        [DefaultValue(typeof (Color), "Transparent")]
        [Browsable(true)]
        public Color FillColor
        {
            get
            {
                return _backgroundRenderer.FillColor;
            }
            set
            {
                if (_backgroundRenderer.FillColor == value)
                {
                    return;
                }
                _backgroundRenderer.FillColor = value;
                if (Enabled)
                {
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// There is no setter; the provider's own properties are edited, and its PropertyChanged
        /// event triggers the repaint.
        /// </summary>
        [Category("Additional appearance")]
        [Browsable(true)]
        [DefaultValue(typeof(TextShadowProvider), "Provider is empty")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public TextShadowProvider TextShadowProvider
        {
            get
            {
                return _backgroundRenderer.TextShadowProvider;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Category("Additional appearance")]
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue(true)]
        [Browsable(true)]
        public bool TextShadowProviderDisabled
        {
            get
            {
                return _backgroundRenderer.TextShadowProviderDisabled;
            }
            set
            {
                _backgroundRenderer.TextShadowProviderDisabled = value;
            }
        }

        /// <summary>
        /// Starts as Black rather than Empty, so ForeColor changes do not reach the caption until
        /// CaptionColor is set to Color.Empty.
        /// </summary>
        private Color _captionColor = Color.Black;

        protected ESkinControlType _skinControlType = ESkinControlType.GroupBox;
        protected string _customSkinControlType = string.Empty;

        // if GroupBox be without skin
        protected bool _isSkinAllowed = true;

        /// <summary>
        /// The renderer is built from the inherited Font's size before any style is set. Both
        /// shadow providers then feed the same handler, so editing either one repaints the control.
        /// </summary>
        public AdvancedGroupBox()
		{
            _backgroundRenderer = new GroupBackgroundRenderer(Font.SizeInPoints);
            _backgroundRenderer.TextShadowProvider.PropertyChanged += TextShadowProviderOnPropertyChanged;
            _backgroundRenderer.DefaultTextShadowProvider.PropertyChanged += TextShadowProviderOnPropertyChanged;

            // UserPaint with AllPaintingInWmPaint hands all drawing to OnPaint. ResizeRedraw
            // repaints the frame whenever the size changes.
            Size = new Size(150, 150);
		    SetStyle(ControlStyles.ContainerControl, true);
            SetStyle(ControlStyles.UserPaint |
                     ControlStyles.AllPaintingInWmPaint |
                     ControlStyles.DoubleBuffer, true);
            SetStyle(ControlStyles.ResizeRedraw |
                     ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            SetStyle(ControlStyles.Selectable, true);
            AutoScaleMode = AutoScaleMode.None;
            // CaptionColor is Black at this point, so this ForeColor reaches only the base control
            // and not the caption.
            ForeColor = Color.RoyalBlue;
		}

        private void TextShadowProviderOnPropertyChanged(object sender, EventArgs args)
        {
            Invalidate();
        }

        ~AdvancedGroupBox()
        {
            GC.SuppressFinalize(_backgroundRenderer);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            // Null and empty text both mark the caption as absent, and the renderer is updated
            // before handlers run.
            _backgroundRenderer.IsTextExist = !string.IsNullOrEmpty(Text);
            base.OnTextChanged(e);
            Invalidate();
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            // The renderer copies Enabled after the base has changed it, so it gets the new state.
            base.OnEnabledChanged(e);
            _backgroundRenderer.Enabled = Enabled;
            Invalidate();
        }

        protected override void OnBackColorChanged(EventArgs e)
        {
            base.OnBackColorChanged(e);
            _backgroundRenderer.BackColor = BackColor;
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // While initialising, the paint is only recorded; EndInit later repaints once for all
            // the changes made in the bracket.
            if(_isInit)
            {
                _isDefferedPaint = true;
                return;
            }
            _isDefferedPaint = false;
            // FontCaption wins when set; otherwise the control Font is drawn, which matches the
            // size the FontCaption setter gives the renderer.
            _backgroundRenderer.Paint(e.Graphics, e.ClipRectangle, Text, FontCaption ?? Font);
            base.OnPaint(e);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // The renderer's bounds follow the client area; ResizeRedraw then brings the paint
            // that uses them.
            _backgroundRenderer.ClientRectangle = ClientRectangle;
        }

        [DefaultValue(typeof(Color), "RoyalBlue")]
        public override Color ForeColor
        {
            get
            {
                return base.ForeColor;
            }
            set
            {
                // The caption follows ForeColor only while CaptionColor is Color.Empty; a pinned
                // caption color is left alone.
                if(CaptionColor == Color.Empty)
                {
                    _backgroundRenderer.ForeColor = value;   
                }
                base.ForeColor = value;
            }
        }

        [Description("If you want to change font of caption better use FontCaption." +
                     " If you change this property every control inside this group" +
                     " box will take same font.")]
        [Category("Appearance")]
        public override Font Font
        {
            get
            {
                return base.Font;
            }
            set
            {
                if(FontCaption == null)
                {                    
                    // A null value falls back to the current Font, read before the base setter
                    // runs. So assigning null keeps the caption at the old size while the base
                    // resets its font.
                    _backgroundRenderer.FontSizeInPoints = (value ?? Font).SizeInPoints;
                }
                base.Font = value;
            }
        }

        [DefaultValue(ESkinControlType.GroupBox)]
        [Category("Skin Properties")]
        [Browsable(true)]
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

        [DefaultValue("")]
        [Category("Skin Properties")]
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

        public virtual void ApplySkin(AdvancedSkinControl skinControl)
        {
            // Any other skin type copies nothing, but the control is still repainted at the end.
            AdvancedSkinGroupBox advancedSkinGroup = skinControl as AdvancedSkinGroupBox;
            if (advancedSkinGroup != null)
            {
                // Each setter below would repaint on its own; the bracket turns them into at most
                // one deferred repaint.
                BeginInit();
                // Copied unguarded, so the setter's 0 to 20 range check applies to the skin's
                // value.
                LineWidth = advancedSkinGroup.LineWidth;

                // A negative skin radius is skipped here, because the Radius setter would throw on
                // it.
                if(advancedSkinGroup.Radius >= 0)
                {
                    Radius = advancedSkinGroup.Radius;
                }

                LineColor = advancedSkinGroup.LineColor;
                FillColor = advancedSkinGroup.FillColor;
                LineDisabledColor = advancedSkinGroup.LineDisabledColor;
                FillDisabledColor = advancedSkinGroup.FillDisabledColor;
                LineStyle = advancedSkinGroup.LineStyle;

                // NotDefined means the skin leaves the corners as they are.
                if(advancedSkinGroup.RoundedCorners != RoundedRectangle.RectangleCorners.NotDefined)
                {
                    RoundedCorners = advancedSkinGroup.RoundedCorners;
                }

                // ForeColor is applied before CaptionColor, so a non-empty skin caption color set
                // below overrides whatever ForeColor pushed to the caption.
                ForeColor = advancedSkinGroup.ForeColor;
                if(advancedSkinGroup.TextShadowProvider  != null)
                {
                    // Replaces the renderer's default shadow provider object itself, not just its
                    // values.
                    _backgroundRenderer.DefaultTextShadowProvider = advancedSkinGroup.TextShadowProvider;
                }

                if(advancedSkinGroup.FontCaption != null)
                {
                    FontCaption = advancedSkinGroup.FontCaption;
                }

                // An empty skin caption color keeps the current caption color instead of switching
                // the caption to follow ForeColor.
                if(advancedSkinGroup.CaptionColor != Color.Empty)
                {
                    CaptionColor = advancedSkinGroup.CaptionColor;
                }

                EndInit();
            }
            // Runs even when EndInit has already repainted, and also when the skin did not match.
            Invalidate();
        }

        [DefaultValue(true)]
        [Category("Skin Properties")]
        [Browsable(true)]
        public virtual bool IsSkinAllowed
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
        public virtual bool IsInit
        {
            get
            {
                return _isInit;
            }
        }

        /// <summary>
        /// Nesting is not counted: one EndInit ends any number of BeginInit calls.
        /// </summary>
        public virtual void BeginInit()
        {
            _isInit = true;
        }

        public virtual void EndInit()
        {
            _isInit = false;

            // Repaints only when at least one paint was skipped during the bracket.
            if (_isDefferedPaint)
            {
                Invalidate();
            }
        }

        public bool IsUseCache
        {
            // Reads the global switch on every call; nothing is stored per control.
            get 
            {
                return GlobalCache.UseGlobalCacheForObjects;
            }
        }
    }
}
