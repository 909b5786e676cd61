/*
 * Carries the Graphics, clip rectangle and button state that a renderer passes to DrawStateImage
 * handlers when they paint over a state image.
 */
using System.Drawing;
using System.Windows.Forms;

namespace NewUIControls.SkinRenderers {
    public class StatesPaintEventArgs : PaintEventArgs {
        private readonly EButtonState _state;

        public StatesPaintEventArgs(System.Drawing.Graphics graphics, Rectangle clipRect, EButtonState state) : base(graphics, clipRect) {
            _state = state;
        }

        public EButtonState State {
            get {
                return _state;
            }
        }
    }
}
