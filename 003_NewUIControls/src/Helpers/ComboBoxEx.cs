using System;

namespace NewUIControls.Helpers
{
  public class ComboBoxEx : System.Windows.Forms.ComboBox
  {
    /* This event doesn't work. We have to adjust Windows message to do that correctly*/
    [Obsolete("Doesn't work. Wrong logic")]
    public event EventHandler SelectedIndexChanging;

    /// <summary>
    /// Raised from OnSelectedIndexChanged just before the base handlers run, by which point the
    /// selected index has already changed.
    /// </summary>
    protected virtual void OnSelectedIndexChanging()
    {
      if (SelectedIndexChanging != null)
      {
        SelectedIndexChanging(this, EventArgs.Empty);
      }
    }

    protected override void OnSelectedIndexChanged(EventArgs e)
    {
      OnSelectedIndexChanging();
      base.OnSelectedIndexChanged(e);
    }
  }
}
