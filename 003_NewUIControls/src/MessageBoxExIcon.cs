/*
 * Uses the MessageBoxIcon names plus Trash, but the values run from 0 to 9 and do not match
 * MessageBoxIcon's, so convert by name and not by cast.
 */
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace NewUIControls
{
    public enum MessageBoxExIcon
    {
        None,
        Asterisk,
        Error,
        Exclamation,
        Hand,
        Information,
        Question,
        Stop,
        Warning,
        Trash
    }
}
