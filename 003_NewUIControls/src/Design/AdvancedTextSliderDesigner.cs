/*
 * Provides design-time behavior for the AdvancedTextSlider control. The designer reads the
 * component's IsBlockVerticalResizing property through TypeDescriptor to decide whether the top
 * and bottom resize handles are offered. It also hides four inherited properties from the property
 * grid and adds a designer verb that resets the slider's height.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.Windows.Forms;

namespace NewUIControls.Design
{
    public class AdvancedTextSliderDesigner : ControlDesigner
    {
        public AdvancedTextSliderDesigner()
            : base()
        {
            AutoResizeHandles = true;

        }




        /// <summary>
        /// Clearing only the top and bottom sizeable flags keeps horizontal resizing and moving
        /// available while vertical resizing is blocked.
        /// </summary>
        public override SelectionRules SelectionRules => this.IsBlockVerticalResizing(this.Component) ? base.SelectionRules & ~(SelectionRules.TopSizeable | SelectionRules.BottomSizeable) : base.SelectionRules;


        bool IsBlockVerticalResizing(object component)
        {
            try
            {
                PropertyDescriptor prop = TypeDescriptor.GetProperties(component)["IsBlockVerticalResizing"];

                // A component with no such property is treated as blocked, so only its width can
                // be changed.
                if (prop == null)
                    return true;

                return ((bool)prop.GetValue(component));
            }
            catch(Exception ex)
            {
                // After the error message is shown, vertical resizing is allowed.
                MessageBox.Show(ex.Message);
                return false;
            }
            
          
        }

        protected override void PostFilterProperties(IDictionary properties)
        {
            // The four entries are removed only for an AdvancedTextSlider, so other controls keep
            // their full property list.
            if (Control is AdvancedTextSlider)
            {
                
                properties.Remove("BackgroundImage");
                properties.Remove("BackgroundImageLayout");
                properties.Remove("Font");
                properties.Remove("Text");
            }
            
        }


        public override DesignerVerbCollection Verbs 
        {
            get
            {
                
                var list = new List<DesignerVerb>();
                list.Add(new DesignerVerb("Reset height to default height", new EventHandler(this.DefaultHeightHandler)));
                // The new verb is appended to a copy of the verbs returned by the base designer rather
                // than replacing its verbs.
                DesignerVerbCollection original = new DesignerVerbCollection();
                original.AddRange(base.Verbs);
                original.AddRange(list.ToArray());
                return original;
            }
        }

        private void DefaultHeightHandler(object sender, EventArgs e)
        {
            // The verb does nothing when the designed control is not an AdvancedTextSlider.
            AdvancedTextSlider toolbar = Control as AdvancedTextSlider;
            if (toolbar != null)
            {
                toolbar.ResetToDefaulHeight();
            }
        }



    }
}
