/*
 * A LinkLabel whose RightToLeft comes from IsRightToLeft. Inherit maps to
 * LanguageOptions.IsRightToLeft, which is read again at construction, on every set of
 * IsRightToLeft and on every visibility change.
 */
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Design;
using System.Drawing;
using System;
using NewHelpers;
using NewUIControls.Design;
using NewHelpers.Delegates;
using NewUIControls.Helpers;
using Wintellect.PowerCollections;

namespace NewUIControls.StandardControls
{
    /// <summary>
    /// Представляет продвинутую метку
    /// </summary>
    [ToolboxBitmap(typeof(Label))]
    [Localizable(true)]
    [Designer(typeof(AdvancedLabelDesigner))]
    [ToolboxItem(true)]
    [DefaultEvent("Click")]
    [DesignerCategory("NewUIControls")]
    public class AdvancedLinkLabel : LinkLabel
    {
        /// <summary>
        /// Right-To-Left
        /// </summary>
        private RightToLeft _isRightToLeft = RightToLeft.Inherit;

        /// <summary>
        /// Right-To-Left
        /// </summary>
        [Category("Appearance")]
        [Browsable(true)]
        [DefaultValue(RightToLeft.Inherit)]
        public RightToLeft IsRightToLeft
        {
            get { return _isRightToLeft; }
            set
            {
                // The field is stored first because UpdateRightToLeft reads it; the Invalidate
                // repaints with the new direction.
                _isRightToLeft = value;
                UpdateRightToLeft();
                Invalidate();
            }
        }

        /// <summary>
        /// Инициализирует класс
        /// </summary>
        public AdvancedLinkLabel()
        {
            UpdateRightToLeft();
        }

        /// <summary>
        /// Обновляет Read-To-Left
        /// </summary>
        private void UpdateRightToLeft()
        {
            // Example: with Inherit and LanguageOptions.IsRightToLeft true, RightToLeft becomes
            // Yes; an explicit Yes or No is copied unchanged.
            if (_isRightToLeft == RightToLeft.Inherit)
                RightToLeft = LanguageOptions.IsRightToLeft ? RightToLeft.Yes : RightToLeft.No;
            else
                RightToLeft = _isRightToLeft;
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            // Reapplying here lets a changed LanguageOptions setting reach an Inherit label the
            // next time it is shown or hidden.
            UpdateRightToLeft();
        }
    }
}
