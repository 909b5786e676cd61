/*
 * Design-time support for AdvancedButton. It offers two designer verbs that snap the control's
 * width or height to the button's StateSize. It also removes the inherited Button appearance and
 * text properties from the property grid.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms.Design;

namespace NewUIControls.Design
{
  public class AdvancedButtonDesigner : ControlDesigner
  {
    /// <summary>
    /// The two verbs are created once per designer and reused on every read of Verbs.
    /// </summary>
    List<DesignerVerb> _verbs;

    public AdvancedButtonDesigner()
    {
      _verbs = new List<DesignerVerb>();
      _verbs.Add(new DesignerVerb("Reset height to image height", defaultHeightHandler));
      _verbs.Add(new DesignerVerb("Reset width to image width", defaultWidthHandler));
    }

    public override DesignerVerbCollection Verbs
    {
      get
      {
        // Every read clears whatever the base collection holds and refills it with this designer's
        // two verbs, so the base verbs never appear.
        var verbs = base.Verbs;
        verbs.Clear();
        verbs.AddRange(_verbs.ToArray());
        return verbs;
      }
    }

    protected override void PostFilterProperties(IDictionary properties)
    {

      // Properties are hidden only when the designed control is an AdvancedButton.
      if (this.Control is AdvancedButton)
      {
        properties.Remove("BackgroundImage");
        properties.Remove("BackgroundImageLayout");
        properties.Remove("ImageAlign");
        properties.Remove("ImageIndex");
        properties.Remove("ImageKey");
        properties.Remove("ImageList");
        properties.Remove("FlatStyle");
        properties.Remove("FlatAppearance");
        properties.Remove("Font");
        properties.Remove("TextAlign");
        properties.Remove("TextImageRelation");
        properties.Remove("RightToLeft");
        properties.Remove("Text");
      }
    }

    void defaultWidthHandler(object sender, EventArgs e)
    {
      // The direct cast throws InvalidCastException if the designed control is not an
      // AdvancedButton.
      var button = (AdvancedButton)Control;
      var size = button.StateSize;
      // An empty StateSize leaves the width unchanged.
      if (!size.Equals(Size.Empty))
      {
        button.Width = button.StateSize.Width;
      }
    }

    void defaultHeightHandler(object sender, EventArgs e)
    {
      var button = (AdvancedButton)Control;
      var size = button.StateSize;
      // As with the width verb, an empty StateSize leaves the height untouched.
      if (!size.Equals(Size.Empty))
      {
        button.Height = button.StateSize.Height;
      }
    }
  }
}
