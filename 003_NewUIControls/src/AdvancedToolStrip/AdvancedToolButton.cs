/*
 * Provides a tool strip button whose state images come from an AdvancedStatesImageRenderer. The
 * renderer's redraw requests repaint the button, and GetCachedImage hands out the image for a
 * button state at the renderer's state size. ApplySkin copies text and layout settings from an
 * AdvancedSkinToolButton. The inherited Image property is hidden from the designer, and only a
 * design-time placeholder is set.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using NewUIControls.SkinRenderers;

namespace NewUIControls.AdvancedToolStrip
{
    public class AdvancedToolButton : ToolStripButton, IAdvancedControl
    {
        /// <summary>
        /// Created once in the constructor; CustomImage and StateSize both go through it.
        /// </summary>
        private readonly AdvancedStatesImageRenderer _advancedStatesImageRenderer;
        
        [DefaultValue(null)]
        [Browsable(true)]
        public Image CustomImage
        {
            get
            {
                return _advancedStatesImageRenderer.SkinImage;
            }
            set
            {
                _advancedStatesImageRenderer.SkinImage = value;
            }
        }

        [Browsable(true)]
        [Category("Additional appearance")]
        public Size StateSize
        {
            get
            {
                return _advancedStatesImageRenderer.StateSize;
            }
        }

        private ESkinControlType _skinControlType = ESkinControlType.ToolItem;
        private string _customSkinControlType = string.Empty;

        // if Button without skin
        private bool _isSkinAllowed = true;

        public AdvancedToolButton()
            : base()
        {
            _advancedStatesImageRenderer = new AdvancedStatesImageRenderer();
            _advancedStatesImageRenderer.ControlName = "AdvancedToolButton.Background";
            // When the renderer requests a forced redraw, the button repaints.
            _advancedStatesImageRenderer.RaisedForceRedraw += advancedButtonImageRenderer_OnRaisedForceRedraw;

            if (UIEnvironment.DesignMode)
            {
                // A placeholder image is set only at design time, so the button is visible in the
                // designer.
                Image = Properties.Resources.ToolItemDummyImage;
            }
        }

        private void advancedButtonImageRenderer_OnRaisedForceRedraw(object sender, EventArgs e)
        {
            Invalidate();
        }

        /// <summary>
        /// The renderer's final size is first reset to its state size, so the image returned for
        /// state has that size.
        /// </summary>
        public Image GetCachedImage(Size needSize, EButtonState state)
        {
            _advancedStatesImageRenderer.FinalSize = _advancedStatesImageRenderer.StateSize;
            return _advancedStatesImageRenderer.GetFinalImage(state);
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Image Image
        {
            get
            {
                return base.Image;
            }
            set
            {
                base.Image = value;
            }
        }

        [DefaultValue(true)]
        [Browsable(true)]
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

        [DefaultValue(ESkinControlType.ToolItem)]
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

        [Browsable(true)]
        [DefaultValue("")]
        [Category("Skin Properties")]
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

        public void ApplySkin(SkinComponents.AdvancedSkinControl skinControl)
        {
            SkinComponents.AdvancedSkinToolButton advancedSkinButton = skinControl as SkinComponents.AdvancedSkinToolButton;
            // Other skin types change nothing; IsSkinAllowed is not checked here.
            if (advancedSkinButton != null)
            {
                ForeColor = advancedSkinButton.ForeColor;
                Font = advancedSkinButton.Font;
                TextAlign = advancedSkinButton.TextAlignment;
                ImageAlign = advancedSkinButton.ImageAlignment;
                TextImageRelation = advancedSkinButton.TextImageRelation;
            }
        }
    }
}
