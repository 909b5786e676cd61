/*
 * Contract for a source of skin elements. Controls request an AdvancedSkinControl by enum or by
 * string name, and the provider reports readiness, theme identity and changes to its collection
 * through events.
 */
using System;
using NewUIControls.Args;
using System.ComponentModel;

namespace NewUIControls.SkinComponents
{
    public interface IAdvancedSkinCollectionProvider
    {
        [Browsable(false)]
        bool IsReady { get; }

        bool IsRaiseSkinDiscovered { get; set; }

        bool IsRaiseSkinNameDiscovered { get; set; }

        string ThemeName { get; }

        string ThemeGuid { get; }

        [Browsable(false)]
        AdvancedSkinCollection SkinCollection { get; }

        /// <summary>
        /// Both lookups also take the requesting IAdvancedControl, so the result can depend on the
        /// caller as well as on the name.
        /// </summary>
        AdvancedSkinControl GetSkinElement(string controlName, IAdvancedControl control);
        AdvancedSkinControl GetSkinElement(ESkinControlType controlName, IAdvancedControl control);
        void SaveSkinCollection(AdvancedSkinCollection collection);

        event EventHandler<SkinEventArgs> SkinDiscovered;
        event EventHandler<SkinNameEventArgs> SkinNameDiscovered;
        event EventHandler SkinCollectionChanged;
        event EventHandler IsReadyChanged;
    }
}
