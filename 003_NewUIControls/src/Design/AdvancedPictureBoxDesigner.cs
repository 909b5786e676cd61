/*
 * Adds two designer verbs that resize the designed control to its image's width or height. The
 * Verbs getter builds a new collection on every read.
 */
using System;
using System.Windows.Forms.Design;
using System.ComponentModel.Design;
using System.Collections.Generic;

namespace NewUIControls.Design
{
    public class AdvancedPictureBoxDesigner : ControlDesigner
    {

        public override DesignerVerbCollection Verbs
        {
            get
            {
                DesignerVerb defaultHeight = new DesignerVerb("Reset height to image height",
                    new EventHandler(defaultHeightHandler));

                DesignerVerb defaultWidth = new DesignerVerb("Reset width to image width",
                    new EventHandler(defaultWidthHandler));

                List<DesignerVerb> verbs = new List<DesignerVerb>
                                               {
                                                   defaultHeight, defaultWidth
                                               };

                return new DesignerVerbCollection(verbs.ToArray());
            }
        }

        private void defaultWidthHandler(object sender, EventArgs e)
        {
            // The designed control must be an AdvancedPanel, or this cast throws
            // InvalidCastException. When there is no image, the width is left unchanged.
            AdvancedPanel control = (AdvancedPanel)this.Control;

            if (control.Image != null) control.Width = control.Image.Width;
        }

        private void defaultHeightHandler(object sender, EventArgs e)
        {
            // Same cast requirement as the width handler; only Height changes.
            AdvancedPanel control = (AdvancedPanel)this.Control;

            if (control.Image != null) control.Height = control.Image.Height;

        }
    }
}
