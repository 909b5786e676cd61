/*
 * Supplies menu and toolbar colours to the WinForms professional renderer by overriding
 * ProfessionalColorTable properties. Nearly every override returns the same blue-grey RGB (130,
 * 146, 201) at a different alpha, so hover, checked and pressed states differ mainly in opacity.
 * Each selected gradient gets more opaque from begin (20) to end (100), and each pressed gradient
 * goes from 70 to 150. A static helper also produces a random opaque colour.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace NewUIControls.AdvancedMenuStrip
{
    public class AdvancedRendererColorTable : ProfessionalColorTable
    {
        /// <summary>
        /// Hovered menu items get the shared blue-grey at alpha 100, so the menu background shows
        /// through.
        /// </summary>
        public override Color MenuItemSelected
        {
            get { return Color.FromArgb(100, 130, 146, 201); 
            }
        }

        /// <summary>
        /// A transparent check background leaves only the check glyph visible when an item is
        /// checked.
        /// </summary>
        public override Color CheckBackground
        {
            get { return Color.Transparent; }
        }

        /// <summary>
        /// This is the only colour with no alpha argument, so it is fully opaque (alpha 255),
        /// unlike the translucent fills.
        /// </summary>
        public override Color MenuItemBorder
        {
            get
            {
                return Color.FromArgb(110, 123, 170);
            }
        }

        public override Color CheckSelectedBackground
        {
            get { return Color.FromArgb(120, 130, 146, 201); }
        }

        public override Color CheckPressedBackground
        {
            get { return Color.FromArgb(120, 130, 146, 201); }
        }

        /// <summary>
        /// All three checked-gradient stops use alpha 70, so the gradient draws as a flat fill.
        /// </summary>
        public override Color ButtonCheckedGradientEnd
        {
            get { return Color.FromArgb(70, 130, 146, 201); }
        }

        public override Color ButtonCheckedGradientMiddle
        {
            get { return Color.FromArgb(70, 130, 146, 201); }
        }

        public override Color ButtonCheckedGradientBegin
        {
            get { return Color.FromArgb(70, 130, 146, 201); }
        }

        public override Color ButtonSelectedGradientBegin
        {
            get { return Color.FromArgb(20, 130, 146, 201); }
        }

        public override Color ButtonSelectedGradientMiddle
        {
            get { return Color.FromArgb(30, 130, 146, 201); }
        }

        public override Color ButtonSelectedGradientEnd
        {
            get { return Color.FromArgb(100, 130, 146, 201); }
        }

        public override Color ButtonSelectedBorder
        {
            get { return Color.FromArgb(30, 130, 146, 201); }
        }

        public override Color ButtonPressedBorder
        {
            get { return Color.FromArgb(100, 130, 146, 201); }
        }

        public override Color ButtonPressedGradientBegin
        {
            get { return Color.FromArgb(70, 130, 146, 201); }
        }

        public override Color ButtonPressedGradientMiddle
        {
            get { return Color.FromArgb(100, 130, 146, 201); }
        }

        public override Color ButtonPressedGradientEnd
        {
            get { return Color.FromArgb(150, 130, 146, 201); }
        }

        /// <summary>
        /// Each call builds a new Random, and Next(255) returns 0 to 254 for each channel, so every
        /// component stays below 255. The three-argument FromArgb makes the colour fully opaque.
        /// </summary>
        public static Color GetRandomColor()
        {
            var rnd = new Random();
            return Color.FromArgb(rnd.Next(255), rnd.Next(255), rnd.Next(255));
        }
    }
}
