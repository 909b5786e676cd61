/*
 * Lists the skin element kinds that IAdvancedControl.SkinControlType holds and that
 * IAdvancedSkinCollectionProvider.GetSkinElement takes as a key. No member has an explicit value,
 * so each one gets its zero-based position in declaration order.
 */
namespace NewUIControls
{
    public enum ESkinControlType
    {
        /// <summary>
        /// BKElsaVikBanner comes first, so it has value 0, which is also what an unassigned
        /// ESkinControlType field or property holds.
        /// </summary>
        BKElsaVikBanner,
        BKBrowserBackgroundBoard,
        BKFormHeader,
        BKFormHeaderBackground,
        BKFormHeaderBackgroundInactive,
        BKGroupPanelBackground,
        BKGroupPanelBackgroundGradient,
        BKGroupPanelBackgroundGradient2,
        BKHomePresetsBackground,
        BKLicenseBoardExtended,
        BKLicenseBoardNormal,
        BKMainToolButtonsBackground,
        BKMainToolPanel,
        BKMenuStrip,
        BKPanelHeader,
        BKTrackBar,

        /// <summary>
        /// Inserting a member anywhere before the end renumbers every member after it, so a stored
        /// numeric value would then map to a different element.
        /// </summary>
        Button,
        ButtonMain,

        CheckBox,
        ColorPreview,
        ColorPicker,
        ComboBox,

        Form,
        FormPopup,
        FormBackground,
        FormBorderLeft,
        FormBorderLeftThin,
        FormBorderRight,
        FormBorderRightThin,
        FormBoxBackground,
        FormClose,
        FormCloseOnlyOne,
        FormCloseTool,
        FormDim,
        FormHeader,
        FormHeaderBackground,
        FormHeaderBackgroundInactive,
        FormMaximize,
        FormMinimize,
        FormResizeGrip,
        FormRestore,
        FormStatusBar,
        FormStatusBarInactive,
        FormStatusBarMin,

        GroupBox,

        Label,
        LabelH1,
        LabelH2,
        LabelH3,
        LabelH4,
        LabelH5,
        LabelEx,

        ListBox,

        MainForm,
        MenuContextStrip,
        MenuItem,
        MenuItemFlash,
        MenuItemImportant,
        MenuStrip,

        MsgAsterisk,
        MsgError,
        MsgExclamation,
        MsgHand,
        MsgInformation,
        MsgNone,
        MsgQuestion,
        MsgStop,
        MsgTrash,
        MsgWarning,

        NumericUpDown,

        Picture,
        ProgressBar,
        PanelPictureEx,

        RadioButton,
        ScrollHorizontal,
        ScrollVertical,
        TabButton,

        TabControl,
        TableLayoutPanel,
        TabPanelBackground,

        TextBox,
        TextSlider,
        ToolItem,
        ToolStrip,

        TrackBar,
        TrackBarVert,

        /// <summary>
        /// ComboBox2 sits at the end rather than next to ComboBox, and adding it there leaves the
        /// values of all earlier members unchanged.
        /// </summary>
        ComboBox2,
    }
}
