/*
 * Restricts a scroll bar's designer sizing handles to the axis the bar runs along. It reads the
 * axis from the component's Orientation property through TypeDescriptor, and a component without
 * that property is treated as horizontal.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace NewUIControls.Design
{
    public class AdvancedScrollBarBaseDesigner : ControlDesigner
    {
        public AdvancedScrollBarBaseDesigner()
        {
            AutoResizeHandles = true;
        }

        public override SelectionRules SelectionRules
        {
            get
            {
                var selectionRules = base.SelectionRules;
                try
                {
                    PropertyDescriptor propWidth = TypeDescriptor.GetProperties(Component)["Orientation"];
                    ScrollOrientation orient = ScrollOrientation.HorizontalScroll;
                    if (propWidth != null)
                    {
                        orient = (ScrollOrientation)propWidth.GetValue(Component);
                    }

                    switch (orient)
                    {
                        case ScrollOrientation.VerticalScroll:
                            // XOR toggles the left and right sizing bits. When the base rules
                            // include them, as for a normally sizable control, a vertical bar can
                            // only be stretched in height.
                            selectionRules = selectionRules ^ SelectionRules.LeftSizeable ^ SelectionRules.RightSizeable;
                            break;
                        case ScrollOrientation.HorizontalScroll:
                            selectionRules = selectionRules ^ SelectionRules.TopSizeable ^ SelectionRules.BottomSizeable;
                            break;
                    }

                    return selectionRules;

                }
                catch (Exception ex)
                {
                    // If reading or casting Orientation throws, the message is shown in a box and
                    // the base rules are returned unchanged.
                    MessageBox.Show(ex.Message);
                }
                return selectionRules;
            }
        }
    }
}
