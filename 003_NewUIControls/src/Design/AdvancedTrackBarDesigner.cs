/*
 * Restricts a track bar's designer sizing handles so the bar can be resized only along its length.
 * It reads Orientation from the component through TypeDescriptor and defaults to horizontal when
 * the component has no such property.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace NewUIControls.Design
{
    public class AdvancedTrackBarDesigner : ControlDesigner
    {
        public AdvancedTrackBarDesigner()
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
                    // The property value must be a System.Windows.Forms.Orientation. A property of
                    // another type makes the cast below throw, and control then lands in the catch
                    // block.
                    PropertyDescriptor propWidth = TypeDescriptor.GetProperties(Component)["Orientation"];
                    Orientation orient = Orientation.Horizontal;
                    if (propWidth != null)
                    {
                        orient = (Orientation)propWidth.GetValue(Component);
                    }

                    switch (orient)
                    {
                        case Orientation.Vertical:
                            // Clears the left and right sizing bits, so a vertical bar can
                            // only be resized in height.
                            selectionRules = selectionRules & ~(SelectionRules.LeftSizeable | SelectionRules.RightSizeable);
                            break;
                        case Orientation.Horizontal:
                            // Clears the top and bottom sizing bits, so a horizontal bar
                            // keeps a fixed height.
                            selectionRules = selectionRules & ~(SelectionRules.TopSizeable | SelectionRules.BottomSizeable);
                            break;
                    }

                    return selectionRules;

                }
                catch (Exception ex)
                {
                    // Any exception is reported in a message box and the untouched base rules are
                    // returned, so the designer keeps a usable set of handles.
                    MessageBox.Show(ex.Message);
                }
                return selectionRules;
            }
        }
    }
}
