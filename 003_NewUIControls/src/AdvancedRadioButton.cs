/*
 * A radio button built on AdvancedCheckBox that swaps in radio images and its own skin type. It
 * makes checking exclusive: setting Checked to true first unchecks every other AdvancedRadioButton
 * in the same parent's Controls, then sets its own state.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using NewUIControls.Design;
using NewUIControls.Properties;

namespace NewUIControls
{
    [DesignerCategory("NewUIControls")]
    [Designer(typeof(AdvancedRadioButtonDesigner))]
    [ToolboxBitmap(typeof(RadioButton))]
    [DefaultEvent("CheckedChanged")]
    [ToolboxItem(true)]
    public class AdvancedRadioButton : AdvancedCheckBox
    {
        public AdvancedRadioButton()
        {
            _skinControlType = ESkinControlType.RadioButton;
        }

        protected override Image DefaultStateXImage
        {
            get { return Resources.RadioButtonX; }
        }

        protected override Image DefaultStateImage
        {
            get { return Resources.RadioButton; }
        }

        /// <summary>
        /// A disabled or already checked button does nothing, so this path can check a radio button
        /// but never uncheck it.
        /// </summary>
        public override void PerformCheckedChanged()
        {
            if (!Enabled || Checked) return;

            Checked = true;
        }

        [DefaultValue(false), Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("Appearance")]
        public override bool Checked
        {
            get
            {
                return (base.Checked);
            }
            set
            {
                // Only true clears the siblings, so the false assigned to each sibling does not
                // start another sibling loop.
                if (value)
                {
                    ResetOtherRadioControls();
                }
                base.Checked = value;
            }
        }

        [Category("Skin Properties"), Browsable(true)]
        [DefaultValue(ESkinControlType.RadioButton)]
        public override ESkinControlType SkinControlType
        {
            get { return _skinControlType; }
            set { _skinControlType = value; }
        }

        /// <summary>
        /// Only direct siblings under the same Parent form a group; radio buttons in other
        /// containers are left as they are.
        /// </summary>
        protected void ResetOtherRadioControls()
        {
            // check if has a parent
            if (Parent == null) return;

            // traverse parent
            foreach (Control radioButton in Parent.Controls)
            {
                // find all radio button
                if (!(radioButton is AdvancedRadioButton) || radioButton == this)
                    continue;

                // we've found a radio button, uncheck it
                ((AdvancedRadioButton)radioButton).Checked = false;
            }
        }
    }
}
