/*
 * Adds a single designer verb for AdvancedSkinManager components. Choosing it calls ForceApplySkin
 * on the manager being designed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using NewUIControls.SkinComponents;

namespace NewUIControls.Design
{
    public class AdvancedSkinManagerDesigner : ComponentDesigner
    {
        public override DesignerVerbCollection Verbs
        {
            get
            {
                List<DesignerVerb> verbs = new List<DesignerVerb>();
                verbs.Add(new DesignerVerb("Force repaint current skin", ForceRepaintHandler));

                return new DesignerVerbCollection(verbs.ToArray());
            }
        }

        private void ForceRepaintHandler(object sender, EventArgs e)
        {
            // The cast assumes this designer is attached only to AdvancedSkinManager instances.
            AdvancedSkinManager skinManager = (AdvancedSkinManager)Component;
            skinManager.ForceApplySkin();
        }
    }
}
