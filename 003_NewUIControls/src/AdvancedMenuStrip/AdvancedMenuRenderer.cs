/*
 * Draws menus and tool strips as a ToolStripProfessionalRenderer. AdvancedMenuItem and
 * AdvancedMenuStrip instances draw themselves, and this class only passes them their state. Other
 * strips and image margins get gradients built from virtual color and percent properties that
 * subclasses can override. When QualityManager reports slow performance, gradients are replaced by
 * solid fills.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using NewHelpers;
using NewUIControls.Helpers;

namespace NewUIControls.AdvancedMenuStrip
{
    public class AdvancedMenuRenderer : ToolStripProfessionalRenderer
    {
        /// <summary>
        /// With no argument, colors come from a new AdvancedRendererColorTable.
        /// </summary>
        public AdvancedMenuRenderer()
            : base(new AdvancedRendererColorTable())
        {
        }

        public AdvancedMenuRenderer(ProfessionalColorTable colorTable)
            : base(colorTable)
        {
        }

        /// <summary>
        /// Null means separators use the base drawing; a subclass can return an image to draw
        /// horizontal separators with it.
        /// </summary>
        protected virtual Image SeparatorImage
        {
            get
            {
                return null;
            }
        }

        protected virtual Color ColorStartItem
        {
            get
            {
                return Color.FromArgb(189, 196, 225);
            }
        }

        protected virtual Color ColorMiddleImageMargin
        {
            get
            {
                return Color.FromArgb(141, 156, 206);
            }
        }

        protected virtual Color ColorStartImageMargin
        {
            get
            {
                return Color.FromArgb(218, 221, 234);
            }
        }

        protected virtual Color ColorMiddleItem
        {
            get
            {
                return Color.FromArgb(215, 218, 233);
            }
        }

        protected virtual Color ColorEndItem
        {
            get
            {
                return Color.FromArgb(232, 234, 240);
            }
        }

        /// <summary>
        /// The share of the image margin's width taken by its first gradient; the second gradient
        /// gets the rest.
        /// </summary>
        protected virtual float PercentMiddleItemMargin
        {
            get
            {
                return 0.6f;
            }
        }

        protected virtual float PercentMiddleItem
        {
            get
            {
                return 0.4f;
            }
        }

        protected virtual Color BorderColor
        {
            get
            {
                return Color.FromArgb(113, 129, 190);
            }
        }

        protected override void OnRenderItemText(ToolStripItemTextRenderEventArgs e)
        {
            base.OnRenderItemText(e);
        }

        /// <summary>
        /// The checks run in a fixed order: disabled first, then pressed with a drop-down, then
        /// selected. A selected but disabled item is Disabled, and a pressed item with no drop-down
        /// items counts as MouseOver if selected, otherwise Normal.
        /// </summary>
        private static EButtonState GetMenuItemState(ToolStripDropDownItem item)
        {
            EButtonState state = EButtonState.Normal;
            if (!item.Enabled)
            {
                state = EButtonState.Disabled;
            }
            else if (item.HasDropDownItems && item.Pressed)
            {
                state = EButtonState.MouseDown;
            }
            else if (item.Selected)
            {
                state = EButtonState.MouseOver;
            }
            return state;
        }

        protected override void OnRenderMenuItemBackground(ToolStripItemRenderEventArgs e)
        {
            // Only AdvancedMenuItem draws itself, with the state found above; all other items use
            // the base background.
            if (e.Item is AdvancedMenuItem)
            {
                AdvancedMenuItem menuItem = (AdvancedMenuItem)e.Item;
                menuItem.DrawItself(e, GetMenuItemState(menuItem));
            }
            else
            {
                base.OnRenderMenuItemBackground(e);
            }
        }

        protected override void OnRenderToolStripBackground(ToolStripRenderEventArgs e)
        {
            // An AdvancedMenuStrip draws its own whole background, so nothing below runs for it.
            if (e.ToolStrip is AdvancedMenuStrip)
            {
                ((AdvancedMenuStrip)e.ToolStrip).DrawItself(e);
                return;
            }

            // Full quality fills the area with a horizontal gradient from ColorStartItem to
            // ColorEndItem; slow mode uses ColorEndItem alone.
            if (!QualityManager.IsPerformanceSlow)
            {
                using (LinearGradientBrush backgroundBrush = new LinearGradientBrush(e.AffectedBounds,
                                                                                     ColorStartItem,
                                                                                     ColorEndItem,
                                                                                     LinearGradientMode.Horizontal))
                {
                    e.Graphics.FillRectangle(backgroundBrush, e.AffectedBounds);
                }
            }
            else
            {
                using (SolidBrush backgroundBrush = new SolidBrush(ColorEndItem))
                {
                    e.Graphics.FillRectangle(backgroundBrush, e.AffectedBounds);
                }
            }
        }

        protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
        {
            base.OnRenderToolStripBorder(e);

            using (SolidBrush borderBrush = new SolidBrush(BorderColor))
            {
                // After the base border, the connected area (where a drop-down meets its owner
                // item) is filled with BorderColor.
                e.Graphics.FillRectangle(borderBrush, e.ConnectedArea);
            }
        }

        protected override void OnRenderArrow(ToolStripArrowRenderEventArgs e)
        {
            base.OnRenderArrow(e);
        }

        protected override void OnRenderImageMargin(ToolStripRenderEventArgs e)
        {
            // Slow mode stops after a solid fill in ColorStartImageMargin.
            if (QualityManager.IsPerformanceSlow)
            {
                using (SolidBrush backgroundBrush = new SolidBrush(ColorStartImageMargin))
                {
                    e.Graphics.FillRectangle(backgroundBrush, e.AffectedBounds);
                }
            }
            else
            {
                using (SolidBrush backgroundBrush = new SolidBrush(ColorStartImageMargin))
                {
                    e.Graphics.FillRectangle(backgroundBrush, e.AffectedBounds);
                }

                // The margin is split by PercentMiddleItemMargin: for a width of 25, the first
                // part is (int)(25 * 0.6) = 15 and the second part is 25 - 15 = 10. The split is
                // truncated, and the second part takes the remainder so the two always cover the
                // full width.
                Rectangle firstGradient = new Rectangle(e.AffectedBounds.Location,
                                                        new Size(
                                                            (int)(e.AffectedBounds.Width * PercentMiddleItemMargin),
                                                            e.AffectedBounds.Height));

                Rectangle secondGradient = new Rectangle(firstGradient.Right,
                                                         firstGradient.Top,
                                                         e.AffectedBounds.Width - firstGradient.Width,
                                                         firstGradient.Height);

                // The first part fades from the margin start color to the middle color, and the
                // second from the middle color to ColorStartItem, so the margin blends into the
                // item background.
                using (LinearGradientBrush firstBrush = new LinearGradientBrush(firstGradient,
                                                                                ColorStartImageMargin, ColorMiddleImageMargin,
                                                                                LinearGradientMode.Horizontal))
                {
                    e.Graphics.FillRectangle(firstBrush, firstGradient);
                }
                using (LinearGradientBrush firstBrush = new LinearGradientBrush(secondGradient,
                                                                                ColorMiddleImageMargin, ColorStartItem,
                                                                                LinearGradientMode.Horizontal))
                {
                    e.Graphics.FillRectangle(firstBrush, secondGradient);
                }
            }
        }

        protected override void OnRenderSeparator(ToolStripSeparatorRenderEventArgs e)
        {
            // A custom image is used only for horizontal separators; vertical ones always use the
            // base drawing.
            if (!e.Vertical && SeparatorImage != null)
            {
                Rectangle rect = new Rectangle(Point.Empty, e.Item.Size);
                rect.Inflate(2, 0);
                // The clip is moved 2 pixels left, and the image is then drawn at its own size
                // from the item's origin.
                e.Graphics.TranslateClip(-2, 0);
                e.Graphics.DrawImage(SeparatorImage, 0, 0, SeparatorImage.Width, SeparatorImage.Height);
            }
            else
            {
                base.OnRenderSeparator(e);
            }
        }
    }
}
