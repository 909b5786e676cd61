/*
 * Modern appearance skin component that identifies itself as the ColorPreview control type.
 */
namespace NewUIControls.SkinComponents
{
    public class AdvancedSkinColorPreview : AdvancedSkinModernAppearance
    {
        protected override ESkinControlType ControlType { get { return ESkinControlType.ColorPreview; } }
    }
}
