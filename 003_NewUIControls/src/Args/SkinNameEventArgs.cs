/*
 * Carries a skin name decision for a control: the original name stays read-only, while handlers
 * may replace SupposedSkinName or set Cancel, inherited from CancelEventArgs.
 */
using System.ComponentModel;

namespace NewUIControls.Args
{
    public class SkinNameEventArgs : CancelEventArgs
    {
        public string OriginalSkinName { get { return _originalSkinName; } }
        /// <summary>
        /// The only writable value; handlers change it to substitute a different skin name.
        /// </summary>
        public string SupposedSkinName { get { return _supposedSkinName; } set { _supposedSkinName = value; } }
        public IAdvancedControl Control { get { return _control; } }

        private readonly string _originalSkinName;
        private string _supposedSkinName;
        private readonly IAdvancedControl _control;

        public SkinNameEventArgs(string originalSkinName, string supposedSkinName, IAdvancedControl control)
        {
            _originalSkinName = originalSkinName;
            _supposedSkinName = supposedSkinName;
            _control = control;
        }
    }
}
