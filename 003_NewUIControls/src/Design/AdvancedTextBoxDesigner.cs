/*
 * Design-time designer for text boxes that hides RightToLeft for an AdvancedTextBox. With
 * AutoResizeHandles on, the designer allows vertical resizing only when the component's Multiline
 * property is true; otherwise only the left and right edges can be dragged.
 */
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms.Design;

namespace NewUIControls.Design
{
    public class AdvancedTextBoxDesigner : ControlDesigner
    {
        public AdvancedTextBoxDesigner()
        {
            AutoResizeHandles = true;
        }

        protected override void PostFilterProperties(IDictionary properties)
        {
            if (Control is AdvancedTextBox) properties.Remove("RightToLeft");
        }

        public override SelectionRules SelectionRules
        {
            get
            {
                SelectionRules _selectionRules = base.SelectionRules;

                try
                {
                    SelectionRules result = _selectionRules;
                    object component = Component;
                    // The property is looked up by name through TypeDescriptor, so a component
                    // without a Multiline property counts as single-line.
                    PropertyDescriptor property = TypeDescriptor.GetProperties(component)["Multiline"];
                    bool isMultiLine = false;
                    if (property != null) isMultiLine = (bool)property.GetValue(component);
                    if (!isMultiLine)
                    {
                        // Clearing only the top and bottom bits keeps moving and left/right
                        // sizing; e.g. a single-line box can be widened but not made taller.
                        result = result & ~SelectionRules.BottomSizeable & ~SelectionRules.TopSizeable;
                    }
                    return result;
                }
                catch (System.Exception exc)
                {
                    // Any failure while reading the property is shown in a message box, and the
                    // unfiltered base rules are returned.
                    System.Windows.Forms.MessageBox.Show(exc.Message);
                    return _selectionRules;
                }
            }

        }
    }
}
