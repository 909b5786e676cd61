/*
 * Provides a compact skinned button whose caption font, image and bottom padding follow a chosen
 * main-button style. The constructor sets fixed defaults, including a 62 by 55 size and content
 * padding of 0, 5, 0, 6. Setting MainButtonStyle or applying a skin runs SetMainButtonStyle, which
 * picks the font size, weight, image and bottom margin. The one-line and two-line images are only
 * stored until one of those calls. Painting goes through PrepareGraphics, which applies the
 * control's own text rendering hint and pixel offset mode.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;
using NewHelpers;
using NewUIControls.Design;
using NewUIControls.SkinComponents;

namespace NewUIControls
{
    [Designer(typeof (AdvancedMainButtonDesigner))]
    public class AdvancedMainButton : AdvancedButton
    {
        #region Private Fields (5) 

        private EMainButtonStyle _mainButtonStyle;
        private Image _oneLineImage;
        private TextRenderingHint _textRenderingHint = TextRenderingHint.ClearTypeGridFit;
        private PixelOffsetMode _textPixelOffsetMode = PixelOffsetMode.HighQuality;
        private Image _twoLineImage;

        #endregion Private Fields 

        #region Public Constructors (1) 

        public AdvancedMainButton()
        {
            BeginInit();
            UseCompatibleTextRendering = true;
            SkinControlType = ESkinControlType.ButtonMain;
            Size = new Size(62, 55);
            TabStop = false;
            // Only the bottom value survives a style change, because SetMainButtonStyle rewrites
            // it and keeps left, top and right.
            ContentPadding = new Padding(0, 5, 0, 6);
            ImageAligment = ContentAlignment.TopCenter;
            TextAligment = ContentAlignment.BottomCenter;
            EndInit();
        }

        #endregion Public Constructors 

        #region Public Properties (6) 

        [Category("Advanced behavior")]
        [Browsable(true)]
        [DefaultValue(null)]
        public Image OneLineImage
        {
            get { return _oneLineImage; }
            set
            {
                // Storing the image does not show it; Image changes only when MainButtonStyle is
                // set or ApplySkin runs.
                _oneLineImage = value;
            }
        }

        [Category("Advanced behavior")]
        [Browsable(true)]
        [DefaultValue(null)]
        public Image TwoLineImage
        {
            get { return _twoLineImage; }
            set
            {
                _twoLineImage = value;
            }
        }

        [Browsable(true)]
        [Category("Advanced behavior")]
        [DefaultValue(EMainButtonStyle.OneLineLong)]
        [Localizable(true)]
        public EMainButtonStyle MainButtonStyle
        {
            get { return _mainButtonStyle; }
            set
            {
                _mainButtonStyle = value;
                // The style is applied at once, so images assigned later stay hidden until the
                // style or skin is set again.
                SetMainButtonStyle();
            }
        }

        [Category("Skin Properties")]
        [DefaultValue(ESkinControlType.ButtonMain)]
        [Browsable(true)]
        public override ESkinControlType SkinControlType
        {
            get { return base.SkinControlType; }
            set { base.SkinControlType = value; }
        }

        [DefaultValue(TextRenderingHint.ClearTypeGridFit)]
        [Category("Advanced behavior")]
        [Localizable(true)]
        [Browsable(true)]
        public TextRenderingHint TextRenderingHint
        {
            get { return _textRenderingHint; }
            set
            {
                _textRenderingHint = value;
                // The new hint is used by PrepareGraphics on the repaint that Invalidate requests.
                Invalidate();
            }
        }

        [Localizable(true)]
        [Category("Advanced behavior")]
        [Browsable(true)]
        [DefaultValue(PixelOffsetMode.HighQuality)]
        public PixelOffsetMode TextPixelOffsetMode
        {
            get { return _textPixelOffsetMode; }
            set
            {
                _textPixelOffsetMode = value;
                Invalidate();
            }
        }

        #endregion Public Properties 

        #region Protected Methods (1) 

        protected override void PrepareGraphics(Graphics graphics)
        {
            QualityManager.PrepareGraphics(graphics, EQualityType.Default);
            // These assignments come after QualityManager, so the control's two values replace
            // whatever the default preparation set for them.
            graphics.PixelOffsetMode = TextPixelOffsetMode;
            graphics.TextRenderingHint = TextRenderingHint;
        }

        #endregion Protected Methods 

        #region Public Methods (1) 
        public override void ApplySkin(AdvancedSkinControl skinControl)
        {
            base.ApplySkin(skinControl);
            // StateSize comes from the base class; an empty size keeps the current Size instead of
            // collapsing the button.
            if (!this.StateSize.Equals(Size.Empty))
                Size = StateSize;
            // This runs after the base call, so the style's font, image and bottom padding are the
            // last values set.
            SetMainButtonStyle();
        }
        #endregion Public Methods 

        #region Private Methods (2) 

        private void SetMainButtonStyle()
        {
            SetMainButtonStyle(MainButtonStyle);
        }

        private void SetMainButtonStyle(EMainButtonStyle style)
        {
            // Any style value not handled below keeps these defaults: bold 6 pt font, one-line
            // image and a bottom margin of 6.
            float fontSize = 6F;
            int marginBottom = 6;
            Image image = OneLineImage;
            bool bold = true;
            switch (style)
            {
                case EMainButtonStyle.OneLineLong:
                    fontSize = 5F;
                    marginBottom = 7;
                    break;
                case EMainButtonStyle.TwoLineShort:
                    image = TwoLineImage;
                    marginBottom = 5;
                    break;
                case EMainButtonStyle.TwoLineLong:
                    image = TwoLineImage;
                    fontSize = 5F;
                    marginBottom = 6;
                    break;
                // This is the only style that uses a regular weight, and at 8 pt it has the
                // largest font.
                case EMainButtonStyle.OneLineExtra:
                    bold = false;
                    marginBottom = 7;
                    fontSize = 8;
                    image = TwoLineImage;
                    break;
            }

            // A new Font is built on each call, keeping the current family. For example,
            // TwoLineLong gives a bold 5 pt font with the two-line image.
            CaptionFont = new Font(CaptionFont.FontFamily, fontSize, bold ? FontStyle.Bold : FontStyle.Regular);
            Image = image;
            // With the constructor padding of 0, 5, 0, 6, TwoLineShort gives 0, 5, 0, 5.
            ContentPadding = new Padding(ContentPadding.Left, ContentPadding.Top, ContentPadding.Right, marginBottom);
        }

        #endregion Private Methods 


    }
}
