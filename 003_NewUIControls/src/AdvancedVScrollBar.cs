namespace NewUIControls;
using System.Windows.Forms;
using NewUIControls.Properties;
using NewUIControls.SkinRenderers;

public class AdvancedVScrollBar : AdvancedScrollBarBase
{
    /// <summary>
    ///     Constructor
    /// </summary>
    public AdvancedVScrollBar()
    {
        // The default skin images are loaded only at design time, so the control is visible in the
        // designer before any skin is applied. At run time ApplySkin is expected to supply them.
        if (UIEnvironment.DesignMode)
        {
            // Painting stays suppressed while the renderers are being filled.
            BeginInit();
            _trackAreaRenderer.DefaultSkinImage = Resources.ScrollVertAreaBackground;
            _trackAreaRenderer.ResetDefaultFinalSize();
            _trackerRenderer.DefaultSkinImage = Resources.ScrollBarVertTracker;
            _trackerRenderer.ResetDefaultFinalSize();
            // These mark the pixel runs of the track background image, at its start and end, that
            // are not stretched when the image is resized to the track length.
            NotResizedItem notResizeItem = new(2, ENotResizedPart.Start);
            _trackAreaRenderer.NotResizedDefaultVerticalItems.Add(notResizeItem);
            notResizeItem = new NotResizedItem(1, ENotResizedPart.End);
            _trackAreaRenderer.NotResizedDefaultVerticalItems.Add(notResizeItem);

            // These are the parts of the tracker image kept at fixed size: its two ends and a
            // middle part, which is kept unscaled while the rest stretches.
            notResizeItem = new NotResizedItem(2, ENotResizedPart.Start);
            _trackerRenderer.NotResizedDefaultVerticalItems.Add(notResizeItem);
            notResizeItem = new NotResizedItem(13, ENotResizedPart.Middle);
            _trackerRenderer.NotResizedDefaultVerticalItems.Add(notResizeItem);
            notResizeItem = new NotResizedItem(2, ENotResizedPart.End);
            _trackerRenderer.NotResizedDefaultVerticalItems.Add(notResizeItem);
            _upLeftRenderer.DefaultSkinImage = Resources.arrowUpScroll;
            _upLeftRenderer.ResetDefaultFinalSize();
            _downRightRenderer.DefaultSkinImage = Resources.arrowDownScroll;
            _downRightRenderer.ResetDefaultFinalSize();

            EndInit();

            // The control is given its minimum size, taken from the arrow images loaded above. Its
            // width is fixed to the arrow width.
            UpdateAllowedSize(false);
        }
    }

    /// <summary>
    ///     Gets the properties of the scroll bar
    /// </summary>
    public override ScrollOrientation Orientation => ScrollOrientation.VerticalScroll;

    /// <summary>
    ///     The type of the skin thay is used for control identification. If a derived control has its own skin, you should
    ///     override it.
    /// </summary>
    protected override ESkinControlType EControlType => ESkinControlType.ScrollVertical;

    private ESkinControlType _skinControlType = ESkinControlType.ScrollVertical;
    /// <summary>
    ///     The skin control type. Every control with different skin type can be skinned differently.
    /// </summary>
    public override ESkinControlType SkinControlType
    {
        get { return _skinControlType; }
        set { _skinControlType = value; }
    }
}
