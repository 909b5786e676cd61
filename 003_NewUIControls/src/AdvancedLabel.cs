/*
 * A WinForms Label that paints its own text with GDI+ DrawString and adds a drop shadow, a font
 * size offset, content padding, trimming, no-wrap and right-to-left flags, and a separate colour
 * for the disabled state. Most property setters store the value and invalidate. OnPaint then
 * builds a StringFormat from TextAlign and those flags and draws the shadow first, then the text.
 * GetPreferredSize measures with the same format and font choice, so AutoSize follows the painted
 * text. Skins arrive through ApplySkin, which sets font, colours and the fallback shadow, and
 * WndProc can withhold the text query that follows a double-click.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using NewUIControls.Design;
using NewUIControls.Helpers;
using NewUIControls.SkinCommon;
using NewUIControls.SkinComponents;
using NewHelpers.Logging;

namespace NewUIControls
{
    [Designer(typeof(AdvancedLabelDesigner))]
    [DefaultEvent("Click")]
    [DesignerCategory("NewUIControls")]
    [ToolboxItem(true)]
    [ToolboxBitmap(typeof(Label))]
    [Localizable(true)]
    public class AdvancedLabel : Label, IAdvancedControl, ICacheable
    {
        /// <summary>
        /// Fallback shadow, used whenever _textShadowProvider is null or marked IsDefault. The
        /// constructor makes it a dim-gray shadow offset by 1,1 with opacity 100, and ApplySkin
        /// replaces it with a clone of the skin's provider.
        /// </summary>
        private TextShadowProvider defaultTextShadowProvider;
        /// <summary>
        /// Text brush cached between paints, built lazily by TextBrush in ForeColor or
        /// DisabledColor and dropped when ForeColor or Enabled changes.
        /// </summary>
        private SolidBrush _textBrush;
        /// <summary>
        /// Backs IsUseCache, which decides whether TextBrush borrows its brush from GlobalCache or
        /// creates and disposes its own.
        /// </summary>
        private bool _useCache;
        /// <summary>
        /// Points added to Font.Size when measuring and painting; 0 means Font is used as is, and
        /// 9pt with an offset of 1.5 is drawn at 10.5pt.
        /// </summary>
        private float _fontSizeOffset;
        /// <summary>
        /// Set by WM_LBUTTONDBLCLK in WndProc and cleared when the next WM_GETTEXT is withheld.
        /// </summary>
        private bool _doubleСlickFlag;
        private bool _isAllowClipboardByDoubleClick;
        private bool _noWrap;
        private StringTrimming _trimming;

        protected bool _isSkinAllowed = true;
        private string _customSkinControlType = string.Empty;
        private ESkinControlType _skinControlType = ESkinControlType.Label;

        private RightToLeft _isRightToLeft = RightToLeft.Inherit;
        /// <summary>
        /// Shadow set by the user. It wins over the fallback only while IsDefault is false, and its
        /// PropertyChanged repaints the label.
        /// </summary>
        private TextShadowProvider _textShadowProvider = new TextShadowProvider();
        /// <summary>
        /// Picks GenericTypographic over GenericDefault for both measuring and painting, and also
        /// picks the slack GetPreferredSize adds.
        /// </summary>
        private bool _useTypographic = true;
        /// <summary>
        /// Insets the rectangle OnPaint draws into; GetPreferredSize does not add it.
        /// </summary>
        private Padding _contentPadding = new Padding(0);

        private Color _disabledColor = Color.DarkGray;

        public AdvancedLabel()
        {
            // UserPaint hands all drawing to OnPaint instead of the base Label, and transparent
            // BackColor is permitted.
            SetStyle(ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.DoubleBuffer | ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.Selectable, true);
            defaultTextShadowProvider = new TextShadowProvider();
            // Both providers repaint the label on any property change, so editing a shadow in
            // place needs no extra Invalidate.
            defaultTextShadowProvider.PropertyChanged += TextShadowProvider_OnPropertyChanged;
            defaultTextShadowProvider.UseShadow = true;
            defaultTextShadowProvider.ShadowColor = Color.DimGray;
            defaultTextShadowProvider.ShadowOffset = new Point(1, 1);
            defaultTextShadowProvider.ShadowOpaque = 100;

            _textShadowProvider.PropertyChanged += TextShadowProvider_OnPropertyChanged;
        }

        private void TextShadowProvider_OnPropertyChanged(object sender, EventArgs e)
        {
            Invalidate();
        }

        /// <summary>
        /// Returns the user shadow when it exists and is not flagged IsDefault, otherwise the
        /// fallback, otherwise null; OnPaint draws no shadow for null.
        /// </summary>
        private TextShadowProvider GetCurrentShadowProvider()
        {
            TextShadowProvider current = null;

            if (_textShadowProvider != null
                && !_textShadowProvider.IsDefault)
            {
                current = _textShadowProvider;
            }
            else
                if (defaultTextShadowProvider != null)
                {
                    current = defaultTextShadowProvider;
                }

            return current;
        }
        #region new properties

        /// <summary>
        /// Copied into StringFormat.Trimming on every paint; GetPreferredSize does not use it.
        /// </summary>
        [Browsable(true)]
        [Category("Behavior")]
        [DefaultValue(StringTrimming.None)]
        public StringTrimming Trimming
        {
            get { return _trimming; }
            set
            {
                _trimming = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Separate from Control.RightToLeft. In OnPaint, No never sets right-to-left, Yes always
        /// does, and any other value follows LanguageOptions.IsRightToLeft.
        /// </summary>
        [Browsable(true), DefaultValue(System.Windows.Forms.RightToLeft.Inherit)]
        [Category("Appearance")]
        public RightToLeft IsRightToLeft
        {
            get { return _isRightToLeft; }
            set
            {
                _isRightToLeft = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Adds StringFormatFlags.NoWrap at paint time only; GetPreferredSize measures without the
        /// flag.
        /// </summary>
        [Category("Behavior"), Browsable(true), DefaultValue(false)]
        public bool NoWrap
        {
            get { return _noWrap; }
            set
            {
                _noWrap = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Used when TextBrush is built while disabled and for the temporary brush OnPaint makes
        /// while disabled.
        /// </summary>
        [DefaultValue(typeof(Color), "DarkGray")]
        [Category("Additional appearance")]
        [Browsable(true)]
        public Color DisabledColor
        {
            get { return _disabledColor; }
            set
            {
                _disabledColor = value;
            }
        }


        /// <summary>
        /// Applied through a temporary Font of Font.Size plus the offset in measuring, shadow and
        /// text; if measuring fails, GetPreferredSize falls back to base Label sizing.
        /// </summary>
        [Localizable(true)]
        [Category("Additional appearance")]
        [DefaultValue(0)]
        [Browsable(true)]
        public float FontSizeOffset
        {
            get { return _fontSizeOffset; }
            set
            {
                _fontSizeOffset = value;
            }
        }

        /// <summary>
        /// With empty Text nothing is drawn, so the repaint is skipped.
        /// </summary>
        [Category("Additional appearance"), Browsable(true), DefaultValue(typeof(Padding), "0,0,0,0")]
        public Padding ContentPadding
        {
            get { return _contentPadding; }
            set
            {
                _contentPadding = value;

                if (!string.IsNullOrEmpty(Text))
                {
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// The format changes the measured size, so with AutoSize the size is recomputed from
        /// GetPreferredSize before the repaint.
        /// </summary>
        [Category("Additional appearance"), Browsable(true), DefaultValue(true)]
        public bool UseTypographic
        {
            get { return _useTypographic; }
            set
            {
                _useTypographic = value;
                if (AutoSize)
                {
                    Size = GetPreferredSize(Size.Empty);
                }
                Invalidate();
            }
        }

        /// <summary>
        /// Content serialisation makes the designer write the provider's inner properties instead
        /// of assigning a new instance.
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Category("Additional appearance"), DefaultValue(typeof(TextShadowProvider), "Provider is empty")]
        public TextShadowProvider TextShadowProvider
        {
            get { return _textShadowProvider; }
            set
            {
                _textShadowProvider = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Mirrors the user shadow's IsDefault flag, so true makes OnPaint use the fallback shadow.
        /// Hidden keeps it out of serialisation because the provider's own flag is already written,
        /// and RefreshProperties.All makes the property grid reread all values after a change.
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Category("Additional appearance"), DefaultValue(true)]
        [RefreshProperties(RefreshProperties.All)]
        public bool TextShadowProviderDisabled
        {
            get { return _textShadowProvider.IsDefault; }
            set
            {
                _textShadowProvider.IsDefault = value;
                Invalidate();
            }
        }
        /// <summary>
        /// Read only in WndProc: while false, the text query that follows a double-click is
        /// withheld.
        /// </summary>
        [DefaultValue(false)]
        [Category("Additional appearance")]
        [Browsable(true)]
        public bool IsAllowClipboardByDoubleClick
        {
            get { return _isAllowClipboardByDoubleClick; }
            set { _isAllowClipboardByDoubleClick = value; }
        }

        #endregion new properties

        #region internal properties

        /// <summary>
        /// Built on first read in the current enabled or disabled colour. Assigning null releases
        /// the old brush, either back to GlobalCache or by Dispose, which is why the change
        /// handlers below assign null.
        /// </summary>
        private SolidBrush TextBrush
        {
            get
            {
                if (_textBrush == null)
                {
                    var color = (Enabled) ? ForeColor : DisabledColor;
                    _textBrush = (IsUseCache)
                                     ? GlobalCache.GetSolidBrush(color, this)
                                     : new SolidBrush(color);
                }

                return _textBrush;
            }
            set
            {
                if (value == null && _textBrush != null)
                {
                    if (IsUseCache)
                    {
                        GlobalCache.RemoveSolidBrush(_textBrush, this);
                    }
                    else
                    {
                        _textBrush.Dispose();
                    }
                }
                _textBrush = value;
            }
        }
        #endregion internal properties

        #region ICacheable Members
        public bool IsUseCache
        {
            get { return _useCache; }
        }
        #endregion

        /// <summary>
        /// Raised ahead of the base OnMouseDown, so subscribers run before the MouseDown event.
        /// </summary>
        internal event EventHandler BeforeMouseDown;
        private void OnBeforeMouseDown(EventArgs e)
        {
            // Copying the delegate first means a handler removed between the null check and the
            // call cannot cause a null invocation.
            var tmp = BeforeMouseDown;
            if (tmp != null)
            {
                tmp(this, e);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            OnBeforeMouseDown(e);
            base.OnMouseDown(e);
        }

        protected override void OnForeColorChanged(EventArgs e)
        {
            // The next TextBrush read rebuilds the brush in the new colour.
            TextBrush = null;
            base.OnForeColorChanged(e);
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            TextBrush = null;
            base.OnEnabledChanged(e);
        }

        /// <summary>
        /// Measures Text with the same typographic or default format, mnemonic handling and offset
        /// font that OnPaint uses, bounded by MaximumSize, then adds fixed slack and applies
        /// MinimumSize. proposedSize matters only in the fallback to base sizing.
        /// </summary>
        public override Size GetPreferredSize(Size proposedSize)
        {
            Size sz;

            try
            {
                using (var format = new StringFormat(UseTypographic ? StringFormat.GenericTypographic : StringFormat.GenericDefault))
                {
                    if(UseMnemonic)
                    {
                        format.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Show;
                           
                    }

                    using (var g = CreateGraphics())
                    {
                        var maxSize = new SizeF(MaximumSize.Width, MaximumSize.Height);

                        if (FontSizeOffset != 0)
                        {
                            using (var tempFont = new Font(Font.FontFamily, Font.Size + FontSizeOffset, Font.Style))
                            {
                                sz = g.MeasureString(Text, tempFont, maxSize, format).ToSize();
                            }
                        }
                        else
                        {
                            sz = g.MeasureString(Text, Font, maxSize, format).ToSize();
                        }
                    }
                }

                // Fixed slack on top of the measured text: 6 by 2 pixels for typographic, 10 by 2
                // otherwise. A measurement of 57.6 by 15.2 is truncated by ToSize to 57 by 15 and
                // becomes 63 by 17.
                var extendSize = (UseTypographic) ? new Size(6, 2) : new Size(10, 2);

                sz = Size.Add(sz, extendSize);

                // Each dimension is raised to MinimumSize, so 63 by 17 with a minimum of 80 by 0
                // gives 80 by 17.
                if (MinimumSize != Size.Empty)
                {
                    return new Size(Math.Max(sz.Width, MinimumSize.Width), Math.Max(sz.Height, MinimumSize.Height));
                }
                
                return sz;
            }
            catch (Exception ex)
            {
                // Any measuring failure is logged with the label text, and base Label sizing is
                // returned instead.
                LogWriter.AddException(ex, String.Format("Label:{0} Custom Measure fault", Text),
                                       EMessageType.Error);
                return base.GetPreferredSize(proposedSize);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            NewHelpers.QualityManager.PrepareGraphicsForText(e.Graphics);

            var textShadow = GetCurrentShadowProvider();

            Padding newPadding = ContentPadding;
            // The paint area is the client size minus ContentPadding, so Width 100 with padding
            // 5,0,5,0 gives a rectangle 90 wide starting at x 5.
            var labelRect = new Rectangle(newPadding.Left,
                                          ContentPadding.Top,
                                          Width - ContentPadding.Horizontal,
                                          Height - ContentPadding.Vertical);

            // Declared outside the format's using so that the brush created only when disabled can
            // be disposed after drawing.
            SolidBrush brush;

            using (var format = new StringFormat(UseTypographic ? StringFormat.GenericTypographic : StringFormat.GenericDefault))
            {
                if (UseMnemonic)
                {
                    format.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Show;
                }

                #region Prepare StringFormat
                // The TextAlign row sets the vertical alignment, and the bottom row also shrinks
                // the rectangle by one pixel in height.
                switch (TextAlign)
                {
                    case ContentAlignment.TopLeft:
                    case ContentAlignment.TopCenter:
                    case ContentAlignment.TopRight:
                        format.LineAlignment = StringAlignment.Near;
                        break;
                    case ContentAlignment.MiddleLeft:
                    case ContentAlignment.MiddleCenter:
                    case ContentAlignment.MiddleRight:
                        format.LineAlignment = StringAlignment.Center;
                        break;
                    case ContentAlignment.BottomLeft:
                    case ContentAlignment.BottomCenter:
                    case ContentAlignment.BottomRight:
                        format.LineAlignment = StringAlignment.Far;
                        labelRect.Height -= 1;
                        break;
                }

                // The TextAlign column sets the horizontal alignment, and the right column also
                // shrinks the rectangle by one pixel in width.
                switch (TextAlign)
                {
                    case ContentAlignment.TopRight:
                    case ContentAlignment.MiddleRight:
                    case ContentAlignment.BottomRight:
                        format.Alignment = StringAlignment.Far;
                        labelRect.Width -= 1;
                        break;
                    case ContentAlignment.TopCenter:
                    case ContentAlignment.MiddleCenter:
                    case ContentAlignment.BottomCenter:
                        format.Alignment = StringAlignment.Center;
                        break;
                    case ContentAlignment.TopLeft:
                    case ContentAlignment.MiddleLeft:
                    case ContentAlignment.BottomLeft:
                        format.Alignment = StringAlignment.Near;
                        break;
                }

                if (NoWrap)
                {
                    format.FormatFlags |= StringFormatFlags.NoWrap;
                }

                format.Trimming = Trimming;

                if (IsRightToLeft != RightToLeft.No)
                {
                    if (IsRightToLeft == RightToLeft.Yes || LanguageOptions.IsRightToLeft)
                    {
                        format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
                    }
                }

                #endregion

                #region Paint text shadow

                // The shadow is drawn only while enabled, before the text so the text sits on top,
                // in the text's font (with its size offset); a shadow error is logged and the text
                // is still drawn.
                if (textShadow != null && textShadow.UseShadow && Enabled)
                {
                    try
                    {
                        using (var tempFont = FontSizeOffset != 0 ? new Font(Font.FontFamily, Font.Size + FontSizeOffset, Font.Style) : null)
                        {
                            textShadow.DrawShadow(e.Graphics, Text, tempFont ?? Font, labelRect, format);
                        }
                    }
                    catch (Exception ex)
                    {
                        LogWriter.AddException(ex, String.Format("Label:{0} Drawing text shadow", Text),
                                               EMessageType.Error);
                    }
                }

                #endregion

                // Empty text skips only DrawString; the shadow call above is not gated on it.
                var allowDraw = !string.IsNullOrEmpty(Text);

                // While disabled, a new brush in DisabledColor is used in place of the cached one
                // and is disposed after drawing, so the cached brush stays untouched.
                brush = TextBrush;
                if (!Enabled)
                {
                    brush = new SolidBrush(DisabledColor);
                }

                if (allowDraw)
                {
                    if (FontSizeOffset != 0)
                    {
                        using (var tempFont = new Font(Font.FontFamily, Font.Size + FontSizeOffset, Font.Style))
                        {
                            try
                            {
                                e.Graphics.DrawString(Text, tempFont, brush,
                                                      labelRect, format);
                            }
                            catch (Exception ex)
                            {
                                LogWriter.AddException(ex, String.Format("Label:{0} Drawing text", Text),
                                                       EMessageType.Error);
                            }
                        }
                    }
                    else
                    {
                        try
                        {
                            e.Graphics.DrawString(Text, Font, brush,
                                                  labelRect, format);
                        }
                        catch (Exception ex)
                        {
                            LogWriter.AddException(ex, String.Format("Label:{0} Drawing text 2", Text),
                                                   EMessageType.Error);
                        }
                    }
                }
            }

            // Disposes only the brush created for the disabled state, never the cached TextBrush.
            if (!Enabled)
            {
                brush.Dispose();
            }
        }

        #region IAdvancedControl

        [DefaultValue(true), Category("Skin Properties"), Browsable(true)]
        public virtual bool IsSkinAllowed
        {
            get { return _isSkinAllowed; }
            set { _isSkinAllowed = value; }
        }

        [Browsable(true), DefaultValue(""), Category("Skin Properties")]
        public virtual string CustomSkinControlType
        {
            get { return _customSkinControlType; }
            set { _customSkinControlType = value; }
        }

        [Category("Skin Properties"), DefaultValue(ESkinControlType.Label), Browsable(true)]
        public virtual ESkinControlType SkinControlType
        {
            get { return _skinControlType; }
            set { _skinControlType = value; }
        }

        /// <summary>
        /// Only an AdvancedSkinLabel is applied; any other skin control is ignored. The skin's
        /// shadow becomes a clone used as the fallback, so the user shadow still wins unless
        /// IsDefault. UseTypographic is nullable on the skin and is copied only when set, which
        /// through its setter can resize an AutoSize label.
        /// </summary>
        public virtual void ApplySkin(AdvancedSkinControl skinControl)
        {
            var label = skinControl as AdvancedSkinLabel;

            if (label != null)
            {
                Font = label.Font;
                ForeColor = label.ForeColor;
                DisabledColor = label.DisabledColor;

                if (label.TextShadowProvider != null)
                {
                    defaultTextShadowProvider = label.TextShadowProvider.Clone();
                }

                _textBrush = null;

                if (label.UseTypographic != null)
                {
                    UseTypographic = (bool)label.UseTypographic;
                }
            }
        }

        #endregion
        #region WndProc
        /// <summary>
        /// Win32 message ids: WM_GETTEXT asks the window for its text, and WM_LBUTTONDBLCLK reports
        /// a left double-click.
        /// </summary>
        int WM_GETTEXT = 0xD;
        int WM_LBUTTONDBLCLK = 0x0203;
        
        /// <summary>
        /// A double-click sets the flag. The first WM_GETTEXT after it, when
        /// IsAllowClipboardByDoubleClick is false, returns without reaching the base handler and
        /// clears the flag. All other messages, and every message when the property is true, go to
        /// base.WndProc.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_LBUTTONDBLCLK)
            {
                _doubleСlickFlag = true;
            }

            if (m.Msg == WM_GETTEXT && _doubleСlickFlag && !IsAllowClipboardByDoubleClick)
            {
                _doubleСlickFlag = false;
                return;
            }

            base.WndProc(ref m);
        }
        #endregion
    }
}
