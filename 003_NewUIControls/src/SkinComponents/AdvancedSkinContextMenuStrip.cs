/*
 * Skinned control for context menus that holds an assignable menu renderer and reports
 * MenuContextStrip as its control type.
 */
using NewUIControls.AdvancedMenuStrip;

namespace NewUIControls.SkinComponents
{
    public class AdvancedSkinContextMenuStrip : AdvancedSkinControl 
    {
        // ReSharper disable once InconsistentNaming 
        private AdvancedMenuRenderer _menuRenderer;

        /// <summary>
        /// The renderer is null until assigned, and the setter accepts null.
        /// </summary>
        public AdvancedMenuRenderer MenuRenderer
        {
            get { return _menuRenderer; }
            set { _menuRenderer = value; }
        }

        protected override ESkinControlType ControlType
        {
            get
            {
                return ESkinControlType.MenuContextStrip;
            }
        }
    }
}
