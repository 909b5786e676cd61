/*
 * Contract for skinnable controls: a skin element key as an enum or a custom string, an
 * IsSkinAllowed flag, and ApplySkin to receive an AdvancedSkinControl.
 */
using NewUIControls.SkinComponents;
using System.ComponentModel;

namespace NewUIControls
{
    public interface IAdvancedControl
    {
        ESkinControlType SkinControlType { get; set; }

        string CustomSkinControlType { get; set; }

        bool IsSkinAllowed { get; set; }

        [EditorBrowsable(EditorBrowsableState.Never)]
        void ApplySkin(AdvancedSkinControl skinControl);
    }
}
