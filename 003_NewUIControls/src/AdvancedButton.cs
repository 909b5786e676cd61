/*
 * Implements a custom-painted WinForms button whose background comes from skin images, or from a
 * flat rounded fill when QualityManager reports slow performance, with an optional content image,
 * caption, text shadow, outlined text and focus rectangle drawn on top. Each paint calls GetState,
 * which reads the live cursor position and mouse buttons plus Selected, Enabled and the
 * remote-control override. That state picks the skin renderer, text colour, shadow provider, image
 * frame and visual offset. Mouse, focus and enablement events only invalidate, so the state is
 * recomputed at paint time. ApplySkin copies a skin description into the two renderers and the
 * appearance properties between BeginInit and EndInit, and clicks go through OnClick to set the
 * form's DialogResult and optionally toggle Selected.
 */
using NewHelpers;
using NewHelpers.Logging;
using NewUIControls.Helpers;
using NewUIControls.Properties;
using NewUIControls.SkinComponents;
using NewUIControls.SkinRenderers;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Globalization;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Wintellect.PowerCollections;

namespace NewUIControls
{
    /// <summary>
    /// Besides the IButtonControl contract, the control implements ISupportInitialize so the
    /// designer or ApplySkin can batch skin changes; BeginInit and EndInit forward to the main
    /// image renderer only.
    /// </summary>
    [Localizable(true)]
    [DesignerCategory("NewUIControls")]
    [DefaultEvent("Click")]
    [System.Drawing.ToolboxBitmap(typeof (Button))]
    [ToolboxItem(true)]
    [Designer(typeof(NewUIControls.Design.AdvancedButtonDesigner))]
    public class AdvancedButton : Control, IButtonControl, IAdvancedControl, ISupportInitialize
    {
        #region Properties
        /// <summary>
        /// Yes forces right-to-left caption layout and No never uses it. Inherit follows
        /// LanguageOptions.IsRightToLeft at paint time, not the parent's RightToLeft.
        /// </summary>
        [Browsable(true)]
        [DefaultValue(RightToLeft.Inherit)]
        [Category("Appearance")]
        public RightToLeft IsRightToLeft
        {
            get
            {
                return _isRightToLeft;
            }
            set
            {
                _isRightToLeft = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Passed to the StringFormat used by DrawString and the shadow in both caption layouts;
        /// together with NoWrap it decides how an overlong caption is cut.
        /// </summary>
        [DefaultValue(StringTrimming.None)]
        [Category("Behavior")]
        [Browsable(true)]
        public StringTrimming Trimming
        {
            get
            {
                return _trimming;
            }
            set
            {
                _trimming = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Adds StringFormatFlags.NoWrap to the format used by DrawString and the shadow, so the
        /// caption stays on one line even when wider than its rectangle.
        /// </summary>
        [DefaultValue(false)]
        [Category("Behavior")]
        [Browsable(true)]
        public bool NoWrap
        {
            get
            {
                return _noWrap;
            }
            set
            {
                _noWrap = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Per-state fill colours used only on the simple drawing path in OnPaint, looked up by the
        /// text state after selection handling; a missing key falls back to sampling the skin
        /// image. Hidden from serialization, so ApplySkin normally supplies it.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public Dictionary<EButtonState, Color> SimpleColors
        {
            get
            {
                return _simpleColors;
            }
            set
            {
                _simpleColors = value;
            }
        }

        /// <summary>
        /// When true (the default) and QualityManager reports slow performance, OnPaint replaces
        /// the skin image with a flat rounded fill; false keeps full skin drawing in every case.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public bool IsAllowSimpleOptimization
        {
            get
            {
                return _isAllowSimpleOptimization;
            }
            set
            {
                _isAllowSimpleOptimization = value;
            }
        }

        /// <summary>
        /// When set, every click toggles Selected in OnClick, which turns the button into a toggle.
        /// </summary>
        [Browsable(true)]
        [DefaultValue(false)]
        [Category("Additional appearance")]
        public bool SelectOnEachClick
        {
            get
            {
                return _selectOnEachClick;
            }
            set
            {
                _selectOnEachClick = value;
            }
        }

        /// <summary>
        /// When set, Space no longer clicks the button and ProcessDialogKey refuses Return, so the
        /// parent form does not see it.
        /// </summary>
        [DefaultValue(false)]
        [Category("Additional appearance")]
        [Browsable(true)]
        public bool BlockDefaultKeyBehavior
        {
            get
            {
                return _blockDefaultKeyBehavior;
            }
            set
            {
                _blockDefaultKeyBehavior = value;
            }
        }

        /// <summary>
        /// When set, the caption is drawn in upper case while the text state is exactly Selected,
        /// and with only its first letter capitalised otherwise. The setter repaints only while
        /// Selected, so changing it on an unselected button shows on the next repaint.
        /// </summary>
        [Category("Additional appearance")]
        [Browsable(true)]
        [DefaultValue(false)]
        public bool SelectedTextModification
        {
            get
            {
                return this._selectedTextModification;
            }
            set
            {
                this._selectedTextModification = value;
                if (this.Selected)
                {
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Alpha applied to OutlineColor for the outline fill; Color.FromArgb throws for values
        /// outside 0 to 255 when the brush is next built. Clearing OutlineBrush makes it rebuild
        /// with the new alpha.
        /// </summary>
        [Category("Additional appearance")]
        [Localizable(true)]
        [Browsable(true)]
        [DefaultValue(255)]
        public int OutlineTransparent
        {
            get
            {
                return this._outlineTransparent;
            }
            set
            {
                this._outlineTransparent = value;
                this.OutlineBrush = null;
                if (this._useOutline)
                {
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Width of the pen that widens the caption path; clearing OutlinePen makes the next
        /// outline paint recreate the pen at this width.
        /// </summary>
        [Browsable(true)]
        [Category("Additional appearance")]
        [Localizable(true)]
        [DefaultValue(2)]
        public int OutlineSize
        {
            get
            {
                return this._outlineSize;
            }
            set
            {
                this._outlineSize = value;
                this.OutlinePen = null;
                if (this._useOutline)
                {
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Base shift applied to the content image, the caption rectangle and the centred caption
        /// point. The three nullable variants below replace it for their state rather than adding
        /// to it.
        /// </summary>
        [Localizable(true)]
        [Browsable(true)]
        [DefaultValue(typeof (Point), "0, 0")]
        [Category("Additional appearance")]
        public Point VisualOffsetPoint
        {
            get
            {
                return this._visualOffsetPoint;
            }
            set
            {
                this._visualOffsetPoint = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Replaces VisualOffsetPoint while Selected is true, unless the highlighted or pressed
        /// offset already applied; null keeps the base offset.
        /// </summary>
        [Browsable(true)]
        [DefaultValue(null)]
        [Localizable(true)]
        [Category("Additional appearance")]
        public Point? VisualOffsetPointSelected
        {
            get
            {
                return this._visualOffsetPointSelected;
            }
            set
            {
                this._visualOffsetPointSelected = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Used when the text state is exactly MouseDown and takes priority over the selected
        /// offset; null falls back to the next candidate.
        /// </summary>
        [DefaultValue(null)]
        [Localizable(true)]
        [Browsable(true)]
        [Category("Additional appearance")]
        public Point? VisualOffsetPointPressed
        {
            get
            {
                return this._visualOffsetPointPressed;
            }
            set
            {
                this._visualOffsetPointPressed = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Used when the text state is exactly MouseOver and checked first. A selected button
        /// without a selected skin has text state Selected, so this offset then never applies to
        /// it; with a selected skin its hover state survives and it does.
        /// </summary>
        [Browsable(true)]
        [Localizable(true)]
        [DefaultValue(null)]
        [Category("Additional appearance")]
        public Point? VisualOffsetPointHighlighted
        {
            get
            {
                return this._visualOffsetPointHighlighted;
            }
            set
            {
                this._visualOffsetPointHighlighted = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Colour of both the outline pen and the outline brush, so both caches are dropped; while
        /// disabled the brush uses DisabledColor instead.
        /// </summary>
        [Category("Additional appearance")]
        [Localizable(true)]
        [DefaultValue(typeof (Color), "DarkRed")]
        [Browsable(true)]
        public Color OutlineColor
        {
            get
            {
                return this._outlineColor;
            }
            set
            {
                this._outlineColor = value;
                this.OutlinePen = null;
                this.OutlineBrush = null;
                if (this._useOutline)
                {
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// All caption drawing goes through GDI+ either way; this flag only sets
        /// TextRenderingHint.AntiAliasGridFit before the caption is drawn.
        /// </summary>
        [DefaultValue(false)]
        [Localizable(true)]
        [Category("Additional appearance")]
        [Browsable(true)]
        public bool UseCompatibleTextRendering
        {
            get
            {
                return this._useCompatibleTextRendering;
            }
            set
            {
                this._useCompatibleTextRendering = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Show makes an ampersand underline the next character and hides the ampersand; None draws
        /// ampersands literally. Applied to every caption format, including the outline path.
        /// </summary>
        [Browsable(true)]
        [DefaultValue(true)]
        [Category("Additional appearance")]
        public bool UseMnemonic
        {
            get
            {
                return this._useMnemonic;
            }
            set
            {
                this._useMnemonic = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Switches the caption from DrawString to a filled glyph path with a widened outline
        /// behind it; the brush is dropped so it is rebuilt with the current enabled or disabled
        /// colour.
        /// </summary>
        [Category("Additional appearance")]
        [DefaultValue(false)]
        [Localizable(true)]
        [Browsable(true)]
        public bool UseOutline
        {
            get
            {
                return this._useOutline;
            }
            set
            {
                this._useOutline = value;
                this.OutlineBrush = null;
                this.Invalidate();
            }
        }

        /// <summary>
        /// While true, GetState returns RemoteState unchanged and ignores Selected, Enabled and the
        /// mouse.
        /// </summary>
        [Browsable(true)]
        [Description("Value allows control states of button from code")]
        [Category("Additional appearance")]
        [DefaultValue(false)]
        public bool RemoteControl
        {
            get
            {
                return this._remoteControl;
            }
            set
            {
                this._remoteControl = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Any EButtonState combination can be set; combinations the painting switches don't list
        /// fall back to ForeColor for text and to the base default shadow provider.
        /// </summary>
        [Description("Value defines remote state of button. Works only if RemoteControl sets to true")]
        [Browsable(true)]
        [DefaultValue(EButtonState.Normal)]
        [Category("Additional appearance")]
        public EButtonState RemoteState
        {
            get
            {
                return this._remoteState;
            }
            set
            {
                this._remoteState = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Text colour for any disabled state, including disabled and selected, and the colour of
        /// the outline brush while the button is disabled.
        /// </summary>
        [Browsable(true)]
        [Category("Additional appearance")]
        [DefaultValue(typeof (Color), "DimGray")]
        public Color DisabledColor
        {
            get
            {
                return this._disabledColor;
            }
            set
            {
                this._disabledColor = value;
            }
        }

        /// <summary>
        /// Text colour when the state is exactly MouseDown, meaning only the left button is held
        /// with the cursor over the control.
        /// </summary>
        [Browsable(true)]
        [Category("Additional appearance")]
        [DefaultValue(typeof (Color), "White")]
        public Color PressedColor
        {
            get
            {
                return this._pressedColor;
            }
            set
            {
                this._pressedColor = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Text colour for the hover state; hover with the left button held uses PressedColor
        /// instead.
        /// </summary>
        [Category("Additional appearance")]
        [DefaultValue(typeof (Color), "White")]
        [Browsable(true)]
        public Color HighlightedColor
        {
            get
            {
                return this._highlightedColor;
            }
            set
            {
                this._highlightedColor = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Overridden to give the designer a White default and to repaint; OnForeColorChanged also
        /// drops the cached text brush.
        /// </summary>
        [Category("Additional appearance")]
        [Browsable(true)]
        [DefaultValue(typeof(Color), "White")]
        public override Color ForeColor
        {
            get
            {
                return base.ForeColor;
            }
            set
            {
                base.ForeColor = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Reads and writes IsDefault on the custom shadow provider: true means
        /// GetCurrentShadowProvider ignores it and uses the skin's per-state providers.
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(true)]
        [RefreshProperties(RefreshProperties.All)]
        [Category("Additional appearance")]
        public bool TextShadowProviderDisabled
        {
            get
            {
                return this._textShadowProvider.IsDefault;
            }
            set
            {
                this._textShadowProvider.IsDefault = value;
            }
        }

        /// <summary>
        /// While its IsDefault is false, this provider overrides every skin shadow provider for all
        /// states.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Browsable(true)]
        [Category("Additional appearance")]
        [DefaultValue(typeof(TextShadowProvider), "Provider is empty")]
        public TextShadowProvider TextShadowProvider
        {
            get
            {
                return this._textShadowProvider;
            }
            set
            {
                this._textShadowProvider = value;
            }
        }

        /// <summary>
        /// Set by the hosting form through NotifyDefault when this button becomes or stops being
        /// its AcceptButton.
        /// </summary>
        public bool IsDefault
        {
            get
            {
                return this._isDefault;
            }
            set
            {
                this._isDefault = value;
            }
        }

        /// <summary>
        /// Forwards to the main renderer and forces it to redraw; on the simple drawing path the
        /// same renderer flag decides whether the flat fill is drawn at all.
        /// </summary>
        [Browsable(true)]
        [DefaultValue(true)]
        [Category("Additional appearance")]
        public bool IsDrawBackgroundState
        {
            get
            {
                return this._advancedButtonImageRenderer.IsDrawBackground;
            }
            set
            {
                this._advancedButtonImageRenderer.IsDrawBackground = value;
                this._advancedButtonImageRenderer.ForceRedraw();
                this.Invalidate();
            }
        }

        /// <summary>
        /// Takes effect only when both an image and a caption exist; they are then laid out as one
        /// centred row, image first, ignoring TextAligment, ImageAligment and the per-element
        /// paddings.
        /// </summary>
        [Browsable(true)]
        [DefaultValue(false)]
        [Category("Additional appearance")]
        public bool AllCentered
        {
            get
            {
                return this._allCentered;
            }
            set
            {
                this._allCentered = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Text colour whenever the state includes Selected without Disabled, whatever the mouse is
        /// doing.
        /// </summary>
        [Browsable(true)]
        [DefaultValue(typeof (Color), "Yellow")]
        [Category("Additional appearance")]
        public Color SelectedColor
        {
            get
            {
                return this._selectedColor;
            }
            set
            {
                this._selectedColor = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Size of one state frame as reported by the main renderer; ApplySkin sizes the control to
        /// it when the skin asks for that.
        /// </summary>
        [Category("Additional appearance")]
        [Browsable(true)]
        public Size StateSize
        {
            get
            {
                return this._advancedButtonImageRenderer.StateSize;
            }
        }

        /// <summary>
        /// Replaces CaptionFont while Selected is true; null keeps CaptionFont.
        /// </summary>
        [DefaultValue(null)]
        [Category("Additional appearance")]
        [Browsable(true)]
        public Font SelectedFont
        {
            get
            {
                return this._selectedFont;
            }
            set
            {
                this._selectedFont = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// The constructor creates the Arial 8pt bold instance that matches this designer default.
        /// </summary>
        [Category("Additional appearance")]
        [Browsable(true)]
        [DefaultValue(typeof(Font), "Arial, 8pt, style=Bold")]
        public Font CaptionFont
        {
            get
            {
                return this._captionFont;
            }
            set
            {
                this._captionFont = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Dropping the text brush makes the next paint pick the selected or unselected colour;
        /// SelectedChanged fires on every assignment, even when the value is unchanged.
        /// </summary>
        [DefaultValue(false)]
        [Category("Additional appearance")]
        [Browsable(true)]
        public bool Selected
        {
            get
            {
                return this._selected;
            }
            set
            {
                this._selected = value;
                this.TextBrush = null;
                this.OnSelectedChanged();
                this.Invalidate();
            }
        }

        /// <summary>
        /// Inner margin shared by image and caption layout; in the centred layout only its Left
        /// value is used, as the gap between image and caption.
        /// </summary>
        [Category("Additional appearance")]
        [Browsable(true)]
        [DefaultValue(typeof(Padding), "10, 2, 10, 2")]
        public Padding ContentPadding
        {
            get
            {
                return this._contentPadding;
            }
            set
            {
                this._contentPadding = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Extra margin for the content image on top of ContentPadding; not used by the centred
        /// layout.
        /// </summary>
        [Browsable(true)]
        [Category("Additional appearance")]
        [DefaultValue(typeof(Padding), "0, 0, 0, 0")]
        public Padding PaddingForImage
        {
            get
            {
                return this._paddingForImage;
            }
            set
            {
                this._paddingForImage = value;
                if (this.Image != null)
                {
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Extra margin for the caption rectangle on top of ContentPadding; not used by the centred
        /// layout.
        /// </summary>
        [DefaultValue(typeof(Padding), "0, 0, 0, 0")]
        [Category("Additional appearance")]
        [Browsable(true)]
        public Padding PaddingForText
        {
            get
            {
                return this._paddingForText;
            }
            set
            {
                this._paddingForText = value;
                if (!string.IsNullOrEmpty(this.Caption))
                {
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Inset of the focus rectangle from the client edges; with 2 on each side a 100×30 control
        /// gets a rectangle at (2,2) of 96×26.
        /// </summary>
        [Category("Additional appearance")]
        [Browsable(true)]
        [DefaultValue(typeof(Padding), "2, 2, 2, 2")]
        public Padding FocusBorderPadding
        {
            get
            {
                return this._focusBorderPadding;
            }
            set
            {
                this._focusBorderPadding = value;
                if (this.Focused)
                {
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Kept in step with Text both ways: setting Caption assigns Text, and OnTextChanged copies
        /// Text back into _caption, so either property can be used.
        /// </summary>
        [DefaultValue("")]
        [Category("Additional appearance")]
        [Browsable(true)]
        [Localizable(true)]
        [Editor(typeof (MultilineStringEditor), typeof (UITypeEditor))]
        public string Caption
        {
            get
            {
                return this._caption;
            }
            set
            {
                this._caption = value;
                this.Text = this._caption;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Content image drawn over the background; with ImageWithStates it is read as a horizontal
        /// strip of five equal frames.
        /// </summary>
        [Browsable(true)]
        [DefaultValue(null)]
        [Category("Additional appearance")]
        public Image Image
        {
            get
            {
                return this._image;
            }
            set
            {
                this._image = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Shown instead of Image while selected; the Selected flag is then removed from the state
        /// used to pick its frame.
        /// </summary>
        [DefaultValue(null)]
        [Category("Additional appearance")]
        [Browsable(true)]
        public Image SelectedImage
        {
            get
            {
                return this._selectedImage;
            }
            set
            {
                this._selectedImage = value;
                if (this.Selected && this._selectedImage != null)
                {
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Name passed to the main renderer; ApplySkin sets it from the skin and gives the selected
        /// renderer the same name with a Selected suffix.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        internal string ControlName
        {
            get
            {
                return this._advancedButtonImageRenderer.ControlName;
            }
            set
            {
                this._advancedButtonImageRenderer.ControlName = value;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Category("Additional appearance")]
        [DefaultValue(null)]
        internal Image DefaultSkinImage
        {
            get
            {
                return this._advancedButtonImageRenderer.DefaultSkinImage;
            }
            set
            {
                this._advancedButtonImageRenderer.DefaultSkinImage = value;
            }
        }

        /// <summary>
        /// Forwards to the main renderer; ApplySkin fills DefaultSkinImage instead, so the two are
        /// separate renderer inputs.
        /// </summary>
        [Category("Additional appearance")]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(null)]
        public Image SkinImage
        {
            get
            {
                return this._advancedButtonImageRenderer.SkinImage;
            }
            set
            {
                this._advancedButtonImageRenderer.SkinImage = value;
            }
        }

        /// <summary>
        /// Skin for the selected look; once the selected renderer has any skin image, OnPaint uses
        /// it for selected buttons and passes it their hover, press or disabled flags.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Browsable(true)]
        [DefaultValue(null)]
        [Category("Additional appearance")]
        public Image SelectedSkinImage
        {
            get
            {
                return this._advancedButtonSelectedImageRenderer.SkinImage;
            }
            set
            {
                this._advancedButtonSelectedImageRenderer.SkinImage = value;
            }
        }

        /// <summary>
        /// Same value as StateSize, hidden from the property grid.
        /// </summary>
        [Browsable(false)]
        public Size SkinStateSize
        {
            get
            {
                return this._advancedButtonImageRenderer.StateSize;
            }
        }

        [DefaultValue(typeof(Padding), "0,0,0,0")]
        [Browsable(true)]
        [Category("Additional appearance")]
        public Padding ScalePadding
        {
            get
            {
                return this._advancedButtonImageRenderer.ScalePadding;
            }
            set
            {
                this._advancedButtonImageRenderer.ScalePadding = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// In the non-centred layout the row maps to StringFormat.LineAlignment and the column to
        /// Alignment; outlined text is always centred instead.
        /// </summary>
        [Category("Additional appearance")]
        [DefaultValue(ContentAlignment.MiddleCenter)]
        [Browsable(true)]
        public ContentAlignment TextAligment
        {
            get
            {
                return this._textAligment;
            }
            set
            {
                this._textAligment = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Only the row and column of the value matter; top rows, and any value not matched by the
        /// switches, use the top or right branch in OnPaint.
        /// </summary>
        [Category("Additional appearance")]
        [DefaultValue(ContentAlignment.MiddleLeft)]
        public ContentAlignment ImageAligment
        {
            get
            {
                return this._imageAligment;
            }
            set
            {
                this._imageAligment = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Treats Image as a strip of five frames and crops the frame for the current state; a
        /// strip image is then not greyed automatically when disabled.
        /// </summary>
        [DefaultValue(false)]
        [Category("Additional appearance")]
        public bool ImageWithStates
        {
            get
            {
                return this._imageWithStates;
            }
            set
            {
                this._imageWithStates = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Chooses GenericTypographic instead of GenericDefault as the base of every caption
        /// StringFormat, dropping the extra spacing GenericDefault adds around text.
        /// </summary>
        [Browsable(true)]
        [Category("Additional appearance")]
        [DefaultValue(false)]
        public bool UseTypographic
        {
            get
            {
                return this._useTypographic;
            }
            set
            {
                this._useTypographic = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// When not None, a click copies it to the enclosing form, which closes a modal dialog.
        /// </summary>
        [DefaultValue(DialogResult.None)]
        [Browsable(true)]
        public DialogResult DialogResult
        {
            get
            {
                return this._dialogResult;
            }
            set
            {
                this._dialogResult = value;
            }
        }

        #endregion

        /// <summary>
        /// Raised by the Selected setter on every assignment, including through SelectOnEachClick.
        /// </summary>
        public event EventHandler SelectedChanged;
        /// <summary>
        /// Raised at the start of OnMouseDown, before the button takes focus and before MouseDown
        /// handlers run.
        /// </summary>
        internal event EventHandler BeforeMouseDown;

        private void OnBeforeMouseDown(EventArgs e)
        {
            // Copying the delegate first keeps a concurrent unsubscribe from nulling it between
            // the check and the call.
            EventHandler eventHandler = this.BeforeMouseDown;
            if (eventHandler == null)
                return;
            eventHandler((object) this, e);
        }

        protected virtual void OnSelectedChanged()
        {
            if (SelectedChanged == null)
                return;
            SelectedChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Lazily built brush for the caption colour of the current state; GetState, Selected and
        /// OnForeColorChanged set it to null so it is rebuilt on next use.
        /// </summary>
        private SolidBrush TextBrush
        {
            get
            {
                if (_textBrush == null)
                {
                    var color = Color.Empty;
                    // GetState can clear this cache itself, which does nothing here because
                    // _textBrush is already null.
                    EButtonState state = GetState();

                    // A selected state collapses to Selected or Disabled so hover and press never
                    // override the selected colour; Selected|MouseOver gives SelectedColor and
                    // Selected|Disabled gives DisabledColor.
                    if ((state & EButtonState.Selected) != 0)
                        state = (state & EButtonState.Disabled) != 0 ? EButtonState.Disabled : EButtonState.Selected;

                    switch (state)
                    {
                        case EButtonState.Normal:
                            color = ForeColor;
                            break;
                        case EButtonState.Selected:
                            color = SelectedColor;
                            break;
                        case EButtonState.MouseDown:
                            color = PressedColor;
                            break;
                        case EButtonState.Disabled:
                            color = DisabledColor;
                            break;
                        case EButtonState.MouseOver:
                            color = HighlightedColor;
                            break;
                        // GetState never sets both mouse flags at once, but a RemoteState can;
                        // such a combination uses ForeColor.
                        case EButtonState.MouseOver | EButtonState.MouseDown:
                        default:
                            color = ForeColor;
                            break;
                    }
                    _textBrush = new SolidBrush(color);
                }
                return _textBrush;
            }
            set
            {
                // Assigning null disposes the old brush; assigning another brush replaces it
                // without disposing the old one.
                if (value == null && _textBrush != null)
                    _textBrush.Dispose();

                _textBrush = value;
            }
        }

        /// <summary>
        /// Built on demand from OutlineColor, or DisabledColor when disabled, with
        /// OutlineTransparent as alpha; 128 over DarkRed gives a half-transparent dark red.
        /// </summary>
        private SolidBrush OutlineBrush
        {
            get
            {
                if (_outlineBrush == null)
                {
                    Color color = Enabled ? OutlineColor : DisabledColor;
                    _outlineBrush = new SolidBrush(Color.FromArgb(OutlineTransparent, color));
                }
                return _outlineBrush;
            }
            set
            {
                if (value == null && _outlineBrush != null)
                    _outlineBrush.Dispose();

                _outlineBrush = value;
            }
        }

        /// <summary>
        /// Its only use is widening the caption path, so its width sets the outline thickness; a
        /// width of 2 reaches about one pixel beyond each glyph edge.
        /// </summary>
        private Pen OutlinePen
        {
            get
            {
                if (_outlinePen == null)
                {
                    _outlinePen = new Pen(OutlineColor, OutlineSize);
                }
                return _outlinePen;
            }
            set
            {
                if (value == null && _outlinePen != null)
                    _outlinePen.Dispose();

                _outlinePen = value;
            }
        }

        private Dictionary<EButtonState, Color> _simpleColors;

        private bool _isAllowSimpleOptimization = true;

        private bool _noWrap;

        private StringTrimming _trimming;

        private string _caption = "";

        /// <summary>
        /// Main skin renderer, used for every state unless the button is selected and the selected
        /// renderer has a skin image.
        /// </summary>
        private readonly SkinRenderers.AdvancedButtonImageRenderer _advancedButtonImageRenderer;
        private readonly SkinRenderers.AdvancedButtonImageRenderer _advancedButtonSelectedImageRenderer;

        private int _outlineSize = 2;

        private int _outlineTransparent = 255;

        private Padding _contentPadding = new Padding(10, 2, 10, 2);

        private Padding _paddingForImage = new Padding(0);

        private Padding _paddingForText = new Padding(0);

        private bool _allCentered;

        private Font _captionFont;

        private DialogResult _dialogResult;

        private Padding _focusBorderPadding = new Padding(2);

        private RightToLeft _isRightToLeft = RightToLeft.Inherit;

        private Image _image;

        private Image _selectedImage;

        private bool _isDefault;

        private bool _blockDefaultKeyBehavior;

        private bool _selected;

        private bool _selectedTextModification;

        private bool _remoteControl;

        private bool _useOutline;

        private bool _useMnemonic = true;

        private bool _useCompatibleTextRendering;

        private EButtonState _remoteState = EButtonState.Normal;

        private bool _selectOnEachClick;

        private ContentAlignment _imageAligment = ContentAlignment.MiddleLeft;

        private bool _imageWithStates;

        private Font _selectedFont;

        private Color _selectedColor = Color.Yellow;

        private Color _disabledColor = Color.DimGray;

        private Color _pressedColor = Color.White;

        private Color _highlightedColor = Color.White;

        private Color _outlineColor = Color.DarkRed;

        /// <summary>
        /// User-editable provider; it overrides the skin providers only while its IsDefault is
        /// false.
        /// </summary>
        private TextShadowProvider _textShadowProvider;

        /// <summary>
        /// Fallback shadow for any state without its own provider; ApplySkin replaces it only when
        /// the skin supplies one.
        /// </summary>
        private TextShadowProvider _defaultTextShadowProvider;

        /// <summary>
        /// Per-state providers from the skin; they may be null, and then the fallback above is
        /// used.
        /// </summary>
        private TextShadowProvider _defaultTextShadowProviderHighlighted;

        private TextShadowProvider _defaultTextShadowProviderPressed;

        private TextShadowProvider _defaultTextShadowProviderDisabled;

        private TextShadowProvider _defaultTextShadowProviderSelected;

        private ContentAlignment _textAligment = ContentAlignment.MiddleCenter;

        private Point _visualOffsetPoint = new Point(0, 0);

        private Point? _visualOffsetPointSelected;

        private Point? _visualOffsetPointPressed;

        private Point? _visualOffsetPointHighlighted;

        private string _customSkinControlType = string.Empty;
        private ESkinControlType _skinControlType = ESkinControlType.Button;

        private SolidBrush _textBrush;

        private SolidBrush _outlineBrush;

        private Pen _outlinePen;

        /// <summary>
        /// State returned by the previous GetState call; a difference drops the text brush and sets
        /// _isStateChanged.
        /// </summary>
        private EButtonState _lastState;

        /// <summary>
        /// Set when the state changes and cleared at the end of OnPaint; while set, OnPaint
        /// repaints the whole client area instead of only the clip rectangle.
        /// </summary>
        private bool _isStateChanged;

        private bool _isSkinAllowed = true;
        private bool _useTypographic;

        public AdvancedButton()
        {
            // AllPaintingInWmPaint with UserPaint sends all drawing through OnPaint without a
            // separate background erase.
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.UserPaint | ControlStyles.Selectable, true);
            // SupportsTransparentBackColor has to be on before BackColor is set to Transparent
            // below, or WinForms throws.
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);
            // Double buffering is skipped when QualityManager reports slow performance, the same
            // condition that can switch OnPaint to the simple path.
            if(!QualityManager.IsPerformanceSlow)
                DoubleBuffered = true;
            UseCompatibleTextRendering = false;
            this.BackColor = Color.Transparent;
            this._advancedButtonImageRenderer = new SkinRenderers.AdvancedButtonImageRenderer();
            this._advancedButtonSelectedImageRenderer = new SkinRenderers.AdvancedButtonImageRenderer();
            // In the designer a built-in button image gives the control a visible skin before any
            // ApplySkin call.
            if (UIEnvironment.DesignMode)
                this._advancedButtonImageRenderer.DefaultSkinImage = Resources.button;
            // Only the main renderer gets a size here; the selected renderer first gets one in
            // OnResize.
            this._advancedButtonImageRenderer.FinalSize = this.Size;
            // The fallback shadow starts enabled in blue until ApplySkin supplies a skin provider.
            this._defaultTextShadowProvider = new TextShadowProvider();
            this._defaultTextShadowProvider.PropertyChanged += new EventHandler(this.TextShadowProvider_OnPropertyChanged);
            this._defaultTextShadowProvider.UseShadow = true;
            this._defaultTextShadowProvider.ShadowColor = System.Drawing.Color.Blue;
            // The custom provider is subscribed as well, so editing its properties repaints the
            // button.
            this._textShadowProvider = new TextShadowProvider();
            this._textShadowProvider.PropertyChanged += new EventHandler(this.TextShadowProvider_OnPropertyChanged);
            // Goes through the ForeColor override, which repaints, and through OnForeColorChanged,
            // which clears the text brush.
            this.ForeColor = System.Drawing.Color.White;
            this._captionFont = new Font("Arial", 8f, FontStyle.Bold);
        }

        /// <summary>
        /// Repaints whenever a subscribed shadow provider reports a property change.
        /// </summary>
        private void TextShadowProvider_OnPropertyChanged(object sender, EventArgs e)
        {
            this.Invalidate();
        }

        // Implement ISupportInitialize
        #region ISupportInitialize

        public bool IsInit
        {
            // Reports the main renderer's initialisation flag; the selected renderer is not part
            // of the batch.
            get
            {
                return this._advancedButtonImageRenderer.IsInit;
            }
            // True starts the renderer's batch and false ends it; BeginInit and EndInit are the
            // only callers.
            private set
            {
                if (value)
                {
                    this._advancedButtonImageRenderer.BeginInit();
                }
                else
                {
                    this._advancedButtonImageRenderer.EndInit();
                }
            }
        }

        #endregion ISupportInitialize

        // Implement IAdvancedControlWithSkin
        #region IAdvancedControlWithSkin

        [Category("Skin Properties")]
        [DefaultValue(ESkinControlType.Button)]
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
        public string CustomSkinControlType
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

        [Browsable(true)]
        [DefaultValue(true)]
        [Category("Skin Properties")]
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

        public virtual void ApplySkin(AdvancedSkinControl skinControl)
        {
            // A skin control that is not an AdvancedSkinButton is ignored.
            if (skinControl is AdvancedSkinButton)
            {
                AdvancedSkinButton skinButton = (AdvancedSkinButton)skinControl;
                // The BeginInit and EndInit pair batches the renderer changes; EndInit then forces
                // a renderer redraw and one repaint.
                BeginInit();

                // Setting main image
                this._advancedButtonImageRenderer.DefaultSkinImage = skinButton.StateImage;
                this._advancedButtonImageRenderer.DefaultScalePadding = skinButton.ScalePadding;
                this._advancedButtonImageRenderer.ControlName = skinButton.ControlName;

                this._advancedButtonSelectedImageRenderer.DefaultSkinImage = skinButton.SelectedStateImage;
                this._advancedButtonSelectedImageRenderer.DefaultScalePadding = skinButton.ScalePadding;
                // The suffix gives the selected renderer a name distinct from the main one.
                this._advancedButtonSelectedImageRenderer.ControlName = skinButton.ControlName + "Selected";

                // A skin without a base shadow provider keeps the previous fallback, while the
                // per-state providers below are always overwritten, even with null.
                if(skinButton.TextShadowProvider != null)
                {
                    this._defaultTextShadowProvider = skinButton.TextShadowProvider;
                }

                this._defaultTextShadowProviderHighlighted = skinButton.TextShadowProviderHighlighted;
                this._defaultTextShadowProviderPressed = skinButton.TextShadowProviderPressed;
                this._defaultTextShadowProviderDisabled = skinButton.TextShadowProviderDisabled;
                this._defaultTextShadowProviderSelected = skinButton.TextShadowProviderSelected;
                // Each of these setters invalidates, but WinForms coalesces invalidations until
                // the next paint, so the batch still paints once.
                this.ForeColor = skinButton.ForeColor;
                this.SelectedColor = skinButton.SelectedColor;
                this.HighlightedColor = skinButton.HighlightedColor;
                this.PressedColor = skinButton.PressedColor;
                this.DisabledColor = skinButton.DisabledColor;
                this.SelectedFont = skinButton.SelectedFont;
                this.CaptionFont = skinButton.Font;
                this.SelectedTextModification = skinButton.SelectedTextModification;

                // The skin's padding is nullable; null leaves the current FocusBorderPadding.
                if (skinButton.FocusBorderPadding != null)
                    this.FocusBorderPadding = skinButton.FocusBorderPadding.Value;

                this.IsAllowSimpleOptimization = skinButton.IsAllowSimpleOptimization;
                this.SimpleColors = skinButton.SimpleColors;

                // Runs after the main renderer received the new skin image; the size change
                // reaches both renderers' FinalSize through OnResize.
                if (skinButton.IsOptimizeSizeToSkin)
                {
                    this.Size = this._advancedButtonImageRenderer.StateSize;
                }

                if(skinButton.UseTypographic.HasValue)
                    this.UseTypographic = skinButton.UseTypographic.Value;

                EndInit();
            }
        }

        #endregion IAdvancedControlWithSkin

        // Implement IButtonControl
        #region IButtonControl

        public void NotifyDefault(bool value)
        {
            // Only stores the flag; the hosting form calls this when the accept button changes.
            this.IsDefault = value;
        }

        public void PerformClick()
        {
            // Disabled or hidden buttons ignore programmatic and Space-key clicks.
            if (!this.Enabled || !this.Visible)
                return;
            this.OnClick(EventArgs.Empty);
        }

        #endregion IButtonControl

        public void BeginInit()
        {
            this.IsInit = true;
        }

        /// <summary>
        /// Ends the batch and forces the renderer to redraw before repainting, so skin changes made
        /// during the batch appear.
        /// </summary>
        public void EndInit()
        {
            this.IsInit = false;
            this._advancedButtonImageRenderer.ForceRedraw();
            this.Invalidate();
        }

        /// <summary>
        /// Computes the visual state from live input rather than from flags stored by mouse events.
        /// </summary>
        private EButtonState GetState()
        {
            EButtonState defaultButtonState = EButtonState.Normal;
            if (this.RemoteControl)
            {
                defaultButtonState = this.RemoteState;
            }
            else
            {
                if (this._selected)
                    defaultButtonState |= EButtonState.Selected;

                // Disabled wins over the mouse flags. Otherwise the cursor must be inside the
                // client area outside the designer; exactly the left button held gives MouseDown
                // and anything else MouseOver, so left plus right reads as hover.
                if (!this.Enabled)
                    defaultButtonState |= EButtonState.Disabled;
                else if (this.ClientRectangle.Contains(this.PointToClient(Control.MousePosition)) && !UIEnvironment.DesignMode)
                    defaultButtonState = defaultButtonState | (Control.MouseButtons == MouseButtons.Left ? EButtonState.MouseDown : EButtonState.MouseOver);
            }
            // A state change drops the cached text brush and asks for a full repaint; both OnPaint
            // and TextBrush call this method, so either can set the flag.
            if (this._lastState != defaultButtonState)
            {
                this.TextBrush = null;
                this._lastState = defaultButtonState;
                this._isStateChanged = true;
            }
            return defaultButtonState;
        }

        protected override void OnForeColorChanged(EventArgs e)
        {
            base.OnForeColorChanged(e);
            this.TextBrush = null;
        }

        /// <summary>
        /// The Caption setter assigns Text and lands here, and direct Text changes from the
        /// designer or code update Caption the same way.
        /// </summary>
        protected override void OnTextChanged(EventArgs e)
        {
            this._caption = this.Text;
            base.OnTextChanged(e);
        }

        /// <summary>
        /// The selected font replaces the caption font only while selected and only when one is
        /// set.
        /// </summary>
        private Font GetCurrentCaptionFont()
        {
            Font font = this.CaptionFont;
            if (this._selected && this.SelectedFont != null)
                font = this.SelectedFont;
            return font;
        }

        /// <summary>
        /// Walks up the parent chain to the first Form and returns null for a button not hosted on
        /// a form.
        /// </summary>
        private Form FindFormInternal()
        {
            Control control;
            for (control = (Control) this; control != null && !(control is Form); control = control.Parent)
                ;
            return (Form) control;
        }

        /// <summary>
        /// A custom provider with IsDefault false always wins. Otherwise the exact text state picks
        /// the skin's provider; a combined value matches no case and, like a null provider, falls
        /// back to the base default.
        /// </summary>
        private TextShadowProvider GetCurrentShadowProvider(EButtonState state)
        {
            TextShadowProvider shadowProvider = (TextShadowProvider) null;
            if (this._textShadowProvider != null && !this._textShadowProvider.IsDefault)
            {
                shadowProvider = this._textShadowProvider;
            }
            else
            {
                switch (state)
                {
                    case EButtonState.MouseOver:
                        shadowProvider = this._defaultTextShadowProviderHighlighted;
                        break;
                    case EButtonState.MouseDown:
                        shadowProvider = this._defaultTextShadowProviderPressed;
                        break;
                    case EButtonState.Disabled:
                        shadowProvider = this._defaultTextShadowProviderDisabled;
                        break;
                    case EButtonState.Selected:
                        shadowProvider = this._defaultTextShadowProviderSelected;
                        break;
                }
                if (shadowProvider == null && this._defaultTextShadowProvider != null)
                    shadowProvider = this._defaultTextShadowProvider;
            }
            return shadowProvider;
        }

        /// <summary>
        /// The dialog result is applied before Click is raised, so Click handlers see it already
        /// set on the form.
        /// </summary>
        protected override void OnClick(EventArgs e)
        {
            if (this.DialogResult != DialogResult.None)
            {
                Form form = this.FindFormInternal();
                if (form != null)
                    form.DialogResult = this.DialogResult;
                // Accessibility clients are told the state and name may have changed whenever a
                // dialog result is applied.
                this.AccessibilityNotifyClients(AccessibleEvents.StateChange, -1);
                this.AccessibilityNotifyClients(AccessibleEvents.NameChange, -1);
            }
            // Toggling goes through the Selected setter, so SelectedChanged fires before Click.
            if (this.SelectOnEachClick)
                this.Selected = !this.Selected;
            this.Invalidate();
            base.OnClick(e);
        }

        /// <summary>
        /// Called after the background and before the image and caption, so overrides affect
        /// content drawing only.
        /// </summary>
        protected virtual void PrepareGraphics(Graphics graphics)
        {
            QualityManager.PrepareGraphics(graphics);
        }

        /// <summary>
        /// Paints in fixed layers: skin or flat background, content image, caption with optional
        /// shadow or outline, then focus rectangle.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            // Optimized drawing based on buffered graphics
            e.Graphics.InterpolationMode = InterpolationMode.NearestNeighbor;
            e.Graphics.CompositingQuality = CompositingQuality.HighSpeed;
            e.Graphics.PixelOffsetMode = PixelOffsetMode.HighSpeed;
            // stateForText drives background, text colour, shadow and offsets, while state keeps
            // the raw value for the content image frame.
            EButtonState stateForText = this.GetState();

            EButtonState state = stateForText;

            SkinRenderers.AdvancedButtonImageRenderer buttonImageRenderer = this._advancedButtonImageRenderer;
            // Selected states with a selected skin keep their hover, press or disabled flags for
            // that skin; without one they collapse to plain Selected on the main skin.
            // Selected|MouseDown becomes MouseDown in the first case and Selected in the second.
            if ((stateForText & EButtonState.Selected) != 0)
            {
                if (this._advancedButtonSelectedImageRenderer.HasAnySkinImage == true)
                {
                    buttonImageRenderer = this._advancedButtonSelectedImageRenderer;
                    stateForText = stateForText ^ EButtonState.Selected;
                }
                else
                    stateForText = EButtonState.Selected;
            }
                
            // Normally only the damaged clip area is copied; after a state change the whole client
            // area is repainted.
            Rectangle r1 = e.ClipRectangle;
            if (this._isStateChanged)
                r1 = this.ClientRectangle;

            // Drawing image for better performance
            if(!QualityManager.IsPerformanceSlow || !IsAllowSimpleOptimization)
            {
                // The renderer's final size follows ClientSize, so the same rectangle serves as
                // source and destination; a clip of (10,5,20,8) copies exactly those pixels.
                Image finalImage = buttonImageRenderer.GetFinalImage(stateForText);
                if (finalImage != null)
                {
                    // Locking the image instance keeps this draw from overlapping other code that
                    // locks the same instance.
                    lock(finalImage)
                    {
                        try
                        {
                            e.Graphics.DrawImage(finalImage, r1, r1, GraphicsUnit.Pixel);
                        }
                        catch (Exception ex)
                        {
                            LogWriter.AddException(ex, string.Format("Button:{0} Drawing image", Caption), EMessageType.Error);
                        }
                    }
                }
            }
            else if (buttonImageRenderer.IsDrawBackground)
            {
                // Simple path: one flat colour per state; Color.Empty remains if neither
                // SimpleColors nor a source image supplies one.
                Color color = Color.Empty;
                bool tryToGetColor = true;

                if(SimpleColors != null)
                {
                    try
                    {
                        if(SimpleColors.ContainsKey(stateForText))
                        {
                            color = SimpleColors[stateForText];
                            tryToGetColor = false;
                        }
                    }
                    catch(Exception ex)
                    {
                        LogWriter.AddException(ex, "Trying to get simple color", EMessageType.Warning);
                        tryToGetColor = true;
                    }
                }

                if(tryToGetColor)
                {
                    // Samples one pixel of the state's source frame, centred horizontally in the
                    // frame and at half its height from the image top; a frame at (120,0,60,24)
                    // samples (150,12). The cast needs a Bitmap source.
                    Pair<Image, Rectangle> properties = buttonImageRenderer.GetSourceImageProperties(stateForText);
                    if (properties.First != null)
                    {
                        color = ((Bitmap) properties.First).GetPixel(properties.Second.Left + (properties.Second.Width / 2), properties.Second.Height / 2);
                    }                    
                }

                // Radius 3, one pixel short on the right and bottom so the border line stays
                // inside the client area.
                GraphicsPath borderPath = RoundedRectangle.Create(0, 0, Width - 1, Height - 1, 3);
                using(SolidBrush b = new SolidBrush(color))
                {
                    e.Graphics.FillPath(b, borderPath);
                    // The border is a darker shade of the fill colour.
                    using(Pen outlinePen = new Pen(ControlPaint.Dark(color)))
                    {
                        try
                        {
                            e.Graphics.DrawPath(outlinePen, borderPath);                            
                        }
                        catch(Exception ex)
                        {
                            LogWriter.AddException(ex, string.Format("Button:{0} Drawing simple path", Caption), EMessageType.Error);
                        }
                    }
                }
            }

            PrepareGraphics(e.Graphics);

            Image image;
            // The selected content image carries its own selected look, so the Selected flag is
            // removed before frame selection; Selected|MouseOver then picks the MouseOver frame.
            if ((state & EButtonState.Selected) != 0 && SelectedImage != null)
            {
                image = SelectedImage;
                state = state ^ EButtonState.Selected;
            }
            else
                image = Image;

            // The strip holds five frames of width image.Width/5; the raw state's integer value
            // picks the frame, except that a text state of exactly Disabled or Selected forces
            // frames 3 and 4. A 250-pixel strip shown disabled copies x 150 to 200.
            if (image != null && ImageWithStates)
            {
                // This crop replaces image for the rest of the paint and is disposed at the end;
                // the caller's Image is untouched.
                Image tempImage = new Bitmap(image.Width/5, image.Height);
                using(Graphics newGraphics = Graphics.FromImage(tempImage))
                {
                    Rectangle destination = new Rectangle(Point.Empty, tempImage.Size);
                    int stateIndex = (int)state;

                    switch(stateForText)
                    {
                        case EButtonState.Disabled:
                            {
                                stateIndex = 3;
                                break;
                            }
                        case EButtonState.Selected:
                            {
                                stateIndex = 4;
                                break;
                            }
                    }

                    Rectangle source = new Rectangle(new Point(stateIndex * tempImage.Width, 0), tempImage.Size);
                    newGraphics.DrawImage(image, destination, source, GraphicsUnit.Pixel);
                }
                image = tempImage;
            }

            // With neither caption nor image, only the background and the focus rectangle are
            // drawn.
            if (!string.IsNullOrEmpty(this._caption) || image != null)
            {
                Point imagePoint = Point.Empty;
                Point captionPoint = Point.Empty;
                bool allCenterd = this._allCentered && image != null && !string.IsNullOrEmpty(this._caption);

                if (allCenterd)
                {
                    // With Width 120, a 50-pixel caption, a 16-pixel image and ContentPadding.Left
                    // 10, length is 74, the image lands at x 23 and the caption at x 49; each is
                    // centred vertically by its own height.
                    SizeF size = e.Graphics.MeasureString(this._caption, this.GetCurrentCaptionFont());
                    int length = (int)size.Width + image.Width + this.ContentPadding.Left - 2;

                    imagePoint = new Point((Width - length) / 2, (Height - image.Height) / 2);
                    captionPoint = new Point(imagePoint.X + image.Width + this.ContentPadding.Left, (int)((Height - size.Height) / 2f));
                }

                // Offset precedence: exact MouseOver, then exact MouseDown, then Selected,
                // otherwise the base offset.
                Point visualOffset = this.VisualOffsetPoint;

                if (stateForText == EButtonState.MouseOver && this.VisualOffsetPointHighlighted != null)
                    visualOffset = this.VisualOffsetPointHighlighted.Value;
                else if (stateForText == EButtonState.MouseDown && this.VisualOffsetPointPressed != null)
                    visualOffset = this.VisualOffsetPointPressed.Value;
                else if (this.Selected && VisualOffsetPointSelected != null)
                    visualOffset = this.VisualOffsetPointSelected.Value;

                if(image != null)
                {
                    bool tempImageCreated = false;
                    Image compatibleImage;

                    // A plain image in the disabled state is drawn greyed through a temporary
                    // bitmap; strip images use their own disabled frame.
                    if(!(stateForText == EButtonState.Disabled && !this.ImageWithStates))
                    {
                        compatibleImage = image;
                    }
                    else
                    {
                        compatibleImage = new Bitmap(image.Width, image.Height);
                        using (Graphics tempGraphics = Graphics.FromImage(compatibleImage))
                            ControlPaint.DrawImageDisabled(tempGraphics, image, 0, 0, Color.Transparent);

                        tempImageCreated = true;
                    }

                    if(allCenterd == false)
                    {
                        Size size = image.Size;

                        int y;
                        // Middle rows centre in the height left by both paddings, bottom rows sit
                        // on the bottom padding and the rest on the top; Height 40, paddings 2 and
                        // 0 and a 16-pixel image give y = 2 + (40 - 4 - 16)/2 = 12.
                        switch (ImageAligment)
                        {
                            case ContentAlignment.MiddleLeft:
                            case ContentAlignment.MiddleCenter:
                            case ContentAlignment.MiddleRight:
                                y = this.ContentPadding.Top + PaddingForImage.Top + (this.Height - this.ContentPadding.Vertical - PaddingForImage.Vertical - size.Height)/2;
                                break;
                            case ContentAlignment.BottomLeft:
                            case ContentAlignment.BottomCenter:
                            case ContentAlignment.BottomRight:
                                y = this.Height - this.ContentPadding.Bottom - PaddingForImage.Bottom - size.Height;
                                break;
                            default:
                                y = this.ContentPadding.Top + PaddingForImage.Top;
                                break;
                        }

                        int x;
                        // Centre columns centre between the paddings, left columns start after
                        // them, and the default branch right-aligns before the right paddings.
                        switch (ImageAligment)
                        {
                            case ContentAlignment.TopCenter:
                            case ContentAlignment.MiddleCenter:
                            case ContentAlignment.BottomCenter:
                                x = ContentPadding.Left + PaddingForImage.Left + (Width - ContentPadding.Horizontal - PaddingForImage.Horizontal - size.Width)/2;
                                break;
                            case ContentAlignment.TopLeft:
                            case ContentAlignment.MiddleLeft:
                            case ContentAlignment.BottomLeft:
                                x = this.ContentPadding.Left + PaddingForImage.Left;
                                break;
                            default:
                                x = this.Width - size.Width - this.ContentPadding.Right - PaddingForImage.Right;
                                break;
                        }

                        x = x + visualOffset.X;
                        y = y + visualOffset.Y;

                        // Drawing errors are logged with the caption instead of thrown, so the
                        // rest of the button still paints.
                        try
                        {
                            e.Graphics.DrawImage(compatibleImage, x, y, size.Width, size.Height);
                        }
                        catch(Exception ex)
                        {
                            LogWriter.AddException(ex, string.Format("Button:{0} Drawing image 1", Caption), EMessageType.Error);
                        }
                    }
                    else
                    {
                        imagePoint.Offset(visualOffset);
                        try
                        {
                            e.Graphics.DrawImage(compatibleImage, imagePoint.X, imagePoint.Y, compatibleImage.Width, compatibleImage.Height);
                        }
                        catch(Exception ex)
                        {
                            LogWriter.AddException(ex, string.Format("Button:{0} Drawing image 2", Caption), EMessageType.Error);
                        }
                    }

                    // Only the greyed copy is disposed here; a strip crop is disposed after the
                    // caption is drawn.
                    if (tempImageCreated)
                        compatibleImage.Dispose();
                }

                if (!string.IsNullOrEmpty(this._caption))
                {
                    // Text uses high-quality pixel offset, after the background was drawn with
                    // HighSpeed.
                    e.Graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
                    if (UseCompatibleTextRendering)
                        e.Graphics.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;

                    TextShadowProvider shadowProvider = this.GetCurrentShadowProvider(stateForText);
                    string str = this._caption;

                    // A caption "save FILE" shows as "SAVE FILE" when the text state is exactly
                    // Selected and as "Save file" otherwise; outside Selected a one-character
                    // caption is unchanged.
                    if(this.SelectedTextModification)
                    {
                        if (stateForText == EButtonState.Selected)
                            str = str.ToUpper();
                        else
                        {
                            if (str.Length > 1)
                                str = str.Substring(0, 1).ToUpper(CultureInfo.CurrentCulture) + (str.Substring(1).ToLower(CultureInfo.CurrentCulture));
                        }
                    }

                    if (!allCenterd)
                    {
                        // Copying the generic format into a new StringFormat keeps the flags set
                        // below off the shared instance.
                        using (StringFormat format = new StringFormat(this.UseTypographic ? StringFormat.GenericTypographic : StringFormat.GenericDefault))
                        {
                            // No disables right-to-left, Yes forces it, and Inherit defers to
                            // LanguageOptions.
                            if (this.IsRightToLeft != RightToLeft.No && (this.IsRightToLeft == RightToLeft.Yes || LanguageOptions.IsRightToLeft))
                                format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;

                            if (this.UseMnemonic)
                                format.HotkeyPrefix = HotkeyPrefix.Show;
                            else
                                format.HotkeyPrefix = HotkeyPrefix.None;

                            // BottomRight gives LineAlignment Far and Alignment Far; TopLeft gives
                            // Near and Near.
                            StringAlignment alignment;
                            if (TextAligment == ContentAlignment.MiddleCenter || TextAligment == ContentAlignment.MiddleLeft || TextAligment == ContentAlignment.MiddleRight)
                                alignment = StringAlignment.Center;
                            else if (TextAligment == ContentAlignment.BottomCenter || TextAligment == ContentAlignment.BottomLeft || TextAligment == ContentAlignment.BottomRight)
                                alignment = StringAlignment.Far;
                            else
                                alignment = StringAlignment.Near;

                            StringAlignment stringAlignment2;
                            if (TextAligment == ContentAlignment.BottomCenter || TextAligment == ContentAlignment.MiddleCenter || TextAligment == ContentAlignment.TopCenter)
                                stringAlignment2 = StringAlignment.Center;
                            else if (TextAligment == ContentAlignment.BottomLeft || TextAligment == ContentAlignment.MiddleLeft || TextAligment == ContentAlignment.TopLeft)
                                stringAlignment2 = StringAlignment.Near;
                            else
                                stringAlignment2 = StringAlignment.Far;

                            format.LineAlignment = alignment;
                            format.Alignment = stringAlignment2;
                            
                            if (NoWrap == true)
                                format.FormatFlags |= StringFormatFlags.NoWrap;

                            format.Trimming = Trimming;

                            Font font = GetCurrentCaptionFont();
                            // The client area minus both paddings; 120×30 with ContentPadding
                            // 10,2,10,2 and no text padding gives (10,2,100,26) before the offset.
                            Rectangle rect = new Rectangle(this.ContentPadding.Left + this.PaddingForText.Left, this.ContentPadding.Top + this.PaddingForText.Top,
                                                   this.Width - this.ContentPadding.Horizontal - this.PaddingForText.Horizontal,
                                                   this.Height - this.ContentPadding.Vertical - this.PaddingForText.Vertical);
                            rect.Offset(visualOffset);

                            // On a disabled button the shadow is drawn only when the skin supplied
                            // a disabled-state provider.
                            if(shadowProvider != null && shadowProvider.UseShadow == true)
                            {
                                if (Enabled || this._defaultTextShadowProviderDisabled != null)
                                {
                                    try
                                    {
                                        shadowProvider.DrawShadow(e.Graphics, str, font, rect, format);
                                    }
                                    catch(Exception ex)
                                    {
                                        LogWriter.AddException(ex, string.Format("Button:{0} Drawing text", Caption), EMessageType.Error);
                                    }
                                }
                            }
                            // The glyphs become a path, a widened copy is filled with the outline
                            // brush, and the glyphs are filled on top with the text colour.
                            if (this.UseOutline)
                            {
                                // Saving the graphics state scopes HighQuality smoothing to the
                                // outline drawing.
                                GraphicsState graphicsState = e.Graphics.Save();
                                e.Graphics.SmoothingMode = SmoothingMode.HighQuality;
                                GraphicsPath path = new GraphicsPath();
                                using (StringFormat format2 = new StringFormat(this.UseTypographic ? StringFormat.GenericTypographic : StringFormat.GenericDefault))
                                {
                                    if (this.UseMnemonic)
                                        format2.HotkeyPrefix = HotkeyPrefix.Show;
                                    else
                                        format2.HotkeyPrefix = HotkeyPrefix.None;

                                    // The outline path is always centred in the rectangle both
                                    // ways and carries no right-to-left, wrap or trimming flags,
                                    // so TextAligment does not move it.
                                    format2.LineAlignment = StringAlignment.Center;
                                    format2.Alignment = StringAlignment.Center;

                                    // AddString takes the em size in pixels, so points are
                                    // converted with the vertical DPI; 8 pt at 96 DPI gives about
                                    // 10.67.
                                    path.AddString(str, font.FontFamily, (int)font.Style, e.Graphics.DpiY * font.SizeInPoints / 72f, rect, format2);
                                }
                                try
                                {
                                    using (GraphicsPath path2 = (GraphicsPath)path.Clone())
                                    {
                                        path2.Widen(OutlinePen);
                                        e.Graphics.FillPath(OutlineBrush, path2);
                                        e.Graphics.FillPath(TextBrush, path);
                                        e.Graphics.Restore(graphicsState);
                                    }
                                }
                                catch(Exception ex)
                                {
                                    LogWriter.AddException(ex, string.Format("Button:{0} Drawing outline text", Caption), EMessageType.Error);
                                }
                            }
                            else
                            {
                                try
                                {
                                    e.Graphics.DrawString(str, font, TextBrush, rect, format);
                                }
                                catch(Exception ex)
                                {
                                    LogWriter.AddException(ex, string.Format("Button:{0} Drawing text 2", Caption));
                                }
                            }
                        }
                    }
                    else
                    {
                        // The centred layout draws from a point, so the caption is not confined to
                        // a rectangle and the alignment settings don't apply.
                        Font font = GetCurrentCaptionFont();     
                        captionPoint.Offset(visualOffset);
                        using(StringFormat format = new StringFormat(this.UseTypographic ? StringFormat.GenericTypographic : StringFormat.GenericDefault))
                        {
                            if (IsRightToLeft != RightToLeft.No && (IsRightToLeft == RightToLeft.Yes || LanguageOptions.IsRightToLeft))
                                format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;

                            if (NoWrap == true)
                                format.FormatFlags |= StringFormatFlags.NoWrap;

                            format.Trimming = Trimming;

                            if (UseMnemonic)
                                format.HotkeyPrefix = HotkeyPrefix.Show;
                            else
                                format.HotkeyPrefix = HotkeyPrefix.None;

                            // Unlike the rectangle layout, no enabled check is made here: any
                            // provider with UseShadow set draws its shadow.
                            if (shadowProvider != null && shadowProvider.UseShadow)
                            {
                                try
                                {
                                    shadowProvider.DrawShadow(e.Graphics, str, font, captionPoint, format);
                                }
                                catch(Exception ex)
                                {
                                    LogWriter.AddException(ex, string.Format("Button:{0} Drawing text shadow", Caption), EMessageType.Error);
                                }
                            }

                            try
                            {
                                e.Graphics.DrawString(str, font, this.TextBrush, captionPoint, format);
                            }
                            catch(Exception ex)
                            {
                                LogWriter.AddException(ex, string.Format("Button:{0} Drawing text 3", Caption), EMessageType.Error);
                            }
                        }
                    }
                }
            }
            // Disposes the five-frame crop made earlier; image points to that copy at this stage,
            // not to Image or SelectedImage.
            if (image != null && ImageWithStates)
                image.Dispose();
            // Drawn only with TabStop, focus and a control larger than 10 pixels in both
            // directions.
            if (TabStop && (Focused && (Width > 10 && Height > 10)))
            {
                Rectangle clientRect = this.ClientRectangle;
                clientRect.Offset(FocusBorderPadding.Left, FocusBorderPadding.Top);
                clientRect.Size = new Size(clientRect.Width - FocusBorderPadding.Horizontal, clientRect.Height - FocusBorderPadding.Vertical);
                
                ControlPaint.DrawFocusRectangle(e.Graphics, clientRect);
            }
            // Cleared last so later paints copy only the clip area until the state changes again.
            this._isStateChanged = false;
        }

        /// <summary>
        /// Space clicks a focused button unless BlockDefaultKeyBehavior is set; PerformClick still
        /// checks Enabled and Visible.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyCode == Keys.Space && this.Focused && !BlockDefaultKeyBehavior)
            {
                this.PerformClick();
            }
        }

        /// <summary>
        /// The mouse handlers only repaint; GetState reads the cursor and buttons at paint time, so
        /// nothing is stored here.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            this.Invalidate();
            base.OnMouseUp(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            this.Invalidate();
            base.OnMouseLeave(e);
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            this.Invalidate();
            base.OnMouseEnter(e);
        }

        /// <summary>
        /// BeforeMouseDown fires before focus moves and before MouseDown handlers; a disabled
        /// button does not take focus.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            this.OnBeforeMouseDown(e);
            if (!this.Focused && this.Enabled)
                this.Focus();
            this.Invalidate();
            base.OnMouseDown(e);
        }

        /// <summary>
        /// Repaints so the disabled colours, greyed image and disabled skin frame appear or
        /// disappear.
        /// </summary>
        protected override void OnEnabledChanged(EventArgs e)
        {
            this.Invalidate();
            base.OnEnabledChanged(e);
        }

        /// <summary>
        /// Both renderers follow the client size, and size changes from ApplySkin or the designer
        /// reach them here.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            this._advancedButtonImageRenderer.FinalSize = this.ClientSize;
            this._advancedButtonSelectedImageRenderer.FinalSize = this.ClientSize;
        }

        /// <summary>
        /// Focus changes repaint to show or hide the focus rectangle.
        /// </summary>
        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            this.Invalidate();
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            this.Invalidate();
        }

        /// <summary>
        /// Masking with Keys.KeyCode drops modifiers, so Shift+Return and Ctrl+Return are refused
        /// as well; every other key goes to the base handling.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            if ((keyData & Keys.KeyCode) == Keys.Return && this.BlockDefaultKeyBehavior)
                return false;
            return base.ProcessDialogKey(keyData);
        }
    }
}
