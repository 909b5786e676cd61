/*
 * Exposes a WinForms ComboBox item collection, the selected index and the read-only selected item.
 */
using System.Windows.Forms;

namespace NewUIControls.StandardControls
{
    public interface IAdvancedComboBox
    {
        ComboBox.ObjectCollection Items { get; }

        int SelectedIndex { get; set; }

        object SelectedItem { get; }
    }
}
