/*
 * Carries an IAdvancedControl together with an original skin control and a proposed one, plus the
 * Cancel flag inherited from CancelEventArgs. The control and the original are fixed at
 * construction. SupposedSkinControl is writable, so a handler can substitute a different skin.
 */
using System.ComponentModel;
using NewUIControls.SkinComponents;

namespace NewUIControls.Args
{
    public class SkinEventArgs : CancelEventArgs
    {
        private readonly AdvancedSkinControl _originalSkinControl;
        private AdvancedSkinControl _supposedSkinControl;
        private readonly IAdvancedControl _control;

        public SkinEventArgs(AdvancedSkinControl originalSkinControl, AdvancedSkinControl supposedSkinControl, IAdvancedControl control)
        {
            _control = control;
            _originalSkinControl = originalSkinControl;
            _supposedSkinControl = supposedSkinControl;
        }

        public IAdvancedControl Control
        {
            get { return _control; }
        }

        public AdvancedSkinControl OriginalSkinControl
        {
            get { return _originalSkinControl; }
        }

        public AdvancedSkinControl SupposedSkinControl
        {
            get { return _supposedSkinControl; }
            set { _supposedSkinControl = value; }
        }
    }
}
