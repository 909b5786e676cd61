/*
 * Draws a label's text as a filled GraphicsPath with a coloured rim around it. OnPaint turns
 * TextAlign into StringFormat alignments and builds the text path inside the client area. It then
 * widens a copy of that path, fills the copy in OutlineColor at OutlineTransparent alpha, and
 * fills the original in ForeColor on top. Each outline property invalidates the control, so a
 * change shows on the next paint.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Drawing2D;
using NewUIControls.SkinComponents;

namespace NewUIControls
{
    public class AdvancedOutlineLabel : Label
    {
        [Category("Additional appearance")]
        [Localizable(true)]
        [Browsable(true)]
        [DefaultValue(typeof(Color), "DarkRed")]
        public Color OutlineColor
        {
            get { return _outlineColor; }
            set
            {
                _outlineColor = value;
                Invalidate();
            }
        }
        [Localizable(true)]
        [DefaultValue(2)]
        [Browsable(true)]
        [Category("Additional appearance")]
        public int OutlineSize
        {
            get { return _outlineSize; }
            set
            {
                _outlineSize = value;
                Invalidate();
            }
        }

        [DefaultValue(255)]
        [Category("Additional appearance")]
        [Localizable(true)]
        [Browsable(true)]
        public int OutlineTransparent
        {
            get { return _outlineTransparent; }
            set
            {
                _outlineTransparent = value;
                Invalidate();
            }
        }

        /// <summary>
        /// These initial values match the DefaultValue attributes on the properties, so the
        /// designer leaves unchanged values out of generated code.
        /// </summary>
        private Color _outlineColor = Color.DarkRed;
        private int _outlineSize = 2;
        private int _outlineTransparent = 255;

        public AdvancedOutlineLabel()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);

            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
            SetStyle(ControlStyles.DoubleBuffer | ControlStyles.OptimizedDoubleBuffer, true);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // The quality settings changed below are undone by Restore at the end, so other
            // painting on this Graphics keeps its own settings.
            GraphicsState state = e.Graphics.Save();
            e.Graphics.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
            e.Graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
            e.Graphics.CompositingQuality = CompositingQuality.HighQuality;
            e.Graphics.SmoothingMode = SmoothingMode.HighQuality;

            GraphicsPath gp = new GraphicsPath();
            StringFormat sf = new StringFormat(StringFormat.GenericTypographic);

            // Alignment is read from the enum name. BottomLeft contains "Bottom", giving
            // LineAlignment Far, and "Left", giving Alignment Near. TopCenter gives Near and
            // Center, and any Right value falls through to Far.
            string align = TextAlign.ToString();

            StringAlignment lineAlign;

            if (align.Contains("Middle"))
            {
                lineAlign = StringAlignment.Center;
            }
            else
            {
                lineAlign = align.Contains("Bottom") ? StringAlignment.Far : StringAlignment.Near;
            }

            StringAlignment stringAlign;

            if (align.Contains("Center"))
            {
                stringAlign = StringAlignment.Center;
            }
            else
            {
                stringAlign = align.Contains("Left") ? StringAlignment.Near : StringAlignment.Far;
            }

            sf.LineAlignment = lineAlign;
            sf.Alignment = stringAlign;

            // The font's point size is converted to pixels for the em size; the path fills
            // ClientRectangle with the computed alignment.
            gp.AddString(Text, Font.FontFamily, (int)Font.Style, e.Graphics.DpiY * Font.SizeInPoints / 72f, ClientRectangle, sf);
            // A copy is widened so that the original glyph path stays as it is for the ForeColor
            // fill.
            GraphicsPath gp2 = (GraphicsPath)gp.Clone();

            Color outlineColor = OutlineColor;
            // Widen grows the path by half the pen width on each side of every stroke. The later
            // ForeColor fill covers the inner half, so about OutlineSize / 2 pixels of outline
            // show outside the glyphs.
            using (Pen pen = new Pen(OutlineColor, OutlineSize))
                gp2.Widen(pen);

            // Color.FromArgb throws ArgumentException when OutlineTransparent is outside 0 to 255.
            // A value of 255 gives an opaque rim and 0 hides it.
            using (SolidBrush brush = new SolidBrush(Color.FromArgb(OutlineTransparent, outlineColor)))
            {
                e.Graphics.FillPath(brush, gp2);
            }
            // Filled second so the text body covers the inner part of the widened path.
            using (SolidBrush brush = new SolidBrush(ForeColor))
            {
                e.Graphics.FillPath(brush, gp);
            }

            e.Graphics.Restore(state);
        }
    }
}
