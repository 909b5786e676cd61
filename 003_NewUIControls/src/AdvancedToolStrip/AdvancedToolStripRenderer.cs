/*
 * Draws toolbar items and backgrounds for the Advanced controls and leaves everything else to
 * ToolStripProfessionalRenderer. For an AdvancedToolButton, the item image comes from the button's
 * own cache. The cached copy is sized to the layout's image rectangle and chosen by the button's
 * current state. An AdvancedToolStrip paints its own background. The parameterless constructor
 * uses AdvancedRendererColorTable.
 */
using System.Windows.Forms;
using System.Drawing;
using NewUIControls.AdvancedMenuStrip;

namespace NewUIControls.AdvancedToolStrip
{
  public class AdvancedToolStripRenderer : ToolStripProfessionalRenderer
  {
    public AdvancedToolStripRenderer() : base(new AdvancedRendererColorTable())
    {
    }

    public AdvancedToolStripRenderer(ProfessionalColorTable colorTable) : base(colorTable)
    {
    }

    protected override void OnRenderItemImage(ToolStripItemImageRenderEventArgs e)
    {

      if(e.Item is AdvancedToolButton)
      {
        var button = (AdvancedToolButton)e.Item;
        if(button.CustomImage!=null)
        {
          Image i;
          // A zero-size image rectangle draws nothing, so the cache is never asked for an
          // empty-size image.
          if (!e.ImageRectangle.Size.Equals(Size.Empty))
          {
            i = button.GetCachedImage(e.ImageRectangle.Size, GetButtonItemState(button));
            // Locking the cached image instance serializes this draw with any other code that
            // locks the same image.
            lock (i)
            {
              // The image is drawn at its own pixel size, not stretched to the rectangle.
              e.Graphics.DrawImage(i, e.ImageRectangle.X, e.ImageRectangle.Y, i.Width, i.Height);
            }
          }
        }

        // This returns even when CustomImage is null, so the base renderer never draws the
        // standard Image of an AdvancedToolButton.
        return;
      }
      base.OnRenderItemImage(e);
    }

    /// <summary>
    /// The checks run in precedence order. Disabled beats pressed, pressed beats hover, and hover
    /// beats checked. A pressed but disabled button maps to Disabled.
    /// </summary>
    static EButtonState GetButtonItemState(ToolStripButton item)
    {
      EButtonState result = EButtonState.Normal;
      if (!item.Enabled)
        result = EButtonState.Disabled;
      else if (item.Pressed)
        result = EButtonState.MouseDown;
      else if (item.Selected)
        result = EButtonState.MouseOver;
      else if (item.Checked)
        result = EButtonState.Selected;

      return result;
    }

    protected override void OnRenderToolStripBackground(ToolStripRenderEventArgs e)
    {
      if (e.ToolStrip is AdvancedToolStrip)
      {
        ((AdvancedToolStrip)e.ToolStrip).DrawItself(e);
      }
      else
      {
        base.OnRenderToolStripBackground(e);
      }

    }
  }
}
