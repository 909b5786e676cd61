using System.Drawing;
using System.Windows.Forms;

namespace NewUIControls
{
    /// <summary>
    /// Allows DrawItem method to change Paint behaviour.
    /// </summary>
    public class AdvPaintEventArgs : PaintEventArgs
    {
        /// <summary>
        /// Item reference
        /// </summary>
        private object _item;

        /// <summary>
        /// When set by a DrawItem handler, the default painting for the item is skipped.
        /// </summary>
        private bool _handled;

        public AdvPaintEventArgs(object drawItem, Graphics graphics, Rectangle clipRect) : base(graphics, clipRect)
        {
			_item = drawItem;
        }

        /// <summary>
        /// Represents drawing event handled. Don't call anything else.
        /// </summary>
        public bool Handled
        {
            get { return _handled; }
            set { _handled = value; }
        }

        public object Item
        {
            get { return _item; }
        }
    }
}
