using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;

namespace NewHelpers
{
    /// <summary>
    /// Presets of drawing quality, from the fastest to the finest.
    /// </summary>
    public enum EQualityType
    {
        Default,
        HighSpeed,
        ForTextDrawing,
        High,
        HighQuality
    }

    /// <summary>
    /// Decides how richly the controls paint and sets the quality modes of a Graphics.
    /// </summary>
    public static class QualityManager
    {
        /// <summary>
        /// Painting is slow in a remote session, where each pixel goes over the network: the
        /// controls then paint plain fills instead of skin images and gradients.
        /// </summary>
        public static bool IsPerformanceSlow
        {
            get { return SystemInformation.TerminalServerSession; }
        }

        public static bool IsPerformanceFast
        {
            get { return !IsPerformanceSlow; }
        }

        /// <summary>
        /// Sets the fast preset when painting is slow, the high one otherwise.
        /// </summary>
        public static void PrepareGraphics(Graphics g)
        {
            PrepareGraphics(g, IsPerformanceSlow ? EQualityType.HighSpeed : EQualityType.High);
        }

        public static void PrepareGraphicsForText(Graphics g)
        {
            PrepareGraphics(g, EQualityType.ForTextDrawing);
        }

        public static void PrepareGraphics(Graphics g, EQualityType qualityType)
        {
            switch (qualityType)
            {
                case EQualityType.HighSpeed:
                    SetModes(g, SmoothingMode.HighSpeed, InterpolationMode.NearestNeighbor, TextRenderingHint.SingleBitPerPixelGridFit, CompositingQuality.HighSpeed);
                    break;
                case EQualityType.ForTextDrawing:
                    SetModes(g, SmoothingMode.AntiAlias, InterpolationMode.Bilinear, TextRenderingHint.ClearTypeGridFit, CompositingQuality.AssumeLinear);
                    break;
                case EQualityType.High:
                    SetModes(g, SmoothingMode.AntiAlias, InterpolationMode.HighQualityBilinear, TextRenderingHint.AntiAliasGridFit, CompositingQuality.HighQuality);
                    break;
                case EQualityType.HighQuality:
                    SetModes(g, SmoothingMode.HighQuality, InterpolationMode.HighQualityBicubic, TextRenderingHint.ClearTypeGridFit, CompositingQuality.HighQuality);
                    break;
                default:
                    SetModes(g, SmoothingMode.Default, InterpolationMode.Default, TextRenderingHint.SystemDefault, CompositingQuality.Default);
                    break;
            }
        }

        private static void SetModes(Graphics g, SmoothingMode smoothing, InterpolationMode interpolation, TextRenderingHint text, CompositingQuality compositing)
        {
            g.SmoothingMode = smoothing;
            g.InterpolationMode = interpolation;
            g.TextRenderingHint = text;
            g.CompositingQuality = compositing;
        }
    }
}
