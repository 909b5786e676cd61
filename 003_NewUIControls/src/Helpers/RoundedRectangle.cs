/*
 * Builds closed GraphicsPath outlines of rectangles with chosen corners rounded, and turns a
 * two-color linear gradient into a lookup table indexed by percentage. The Create overloads all
 * lead into the six-argument version, filling in radius 5 and all corners when omitted.
 * GradientProcessor paints its two colors across a 101 by 1 bitmap whenever a color changes, and
 * GetColor reads one pixel back.
 */
using System;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Drawing;

namespace NewUIControls.Helpers
{
    public abstract class RoundedRectangle
    {
        /// <summary>
        /// Left, Right, Top and Bottom are the two corners on that side and All the four;
        /// NotDefined lies outside All, so Create treats it like None.
        /// </summary>
        [Flags]
        [Serializable]
        public enum RectangleCorners
        {
            None = 0,
            TopLeft = 1,
            TopRight = 2,
            BottomLeft = 4,
            BottomRight = 8,
            NotDefined = 0x10,
            All = 0xf,
            Left = 0x5,
            Right = 0xa,
            Top = 0x3,
            Bottom = 0xc,
        }

        /// <summary>
        /// Walks from the top-left corner around to the bottom-left, adding an arc for each rounded
        /// corner or two lines meeting at a square one, joined by straight edges. For x 0, y 0,
        /// width 100, height 50, radius 10, the arcs sit in 20 by 20 boxes at (0, 0), (80, 0), (80,
        /// 30) and (0, 30), and the edges run from 10 to 90 across and 10 to 40 down.
        /// </summary>
        public static GraphicsPath Create(int x, int y, int width, int height, int radius, RectangleCorners corners)
        {
            int diameter = radius * 2;

            int xRight = x + width;
            int yBottom = y + height;
            int xLeftArc = xRight - radius;
            int yTopArc = yBottom - radius;
            int xLeft = x + radius;
            int yTop = y + radius;


            int xRightArc = xRight - diameter;
            int yBottomArc = yBottom - diameter;

            GraphicsPath path = new GraphicsPath();
            path.StartFigure();

            //upper left corner

            if ((RectangleCorners.TopLeft & corners) == RectangleCorners.TopLeft && radius > 0)
            {
                path.AddArc(x, y, diameter, diameter, 180, 90);
            }
            else
            {
                // Square corners pass through the points an arc would start and end at, so the
                // edges line up either way; GraphicsPath joins each new segment to the previous
                // one.
                path.AddLine(x, yTop, x, y);
                path.AddLine(x, y, xLeft, y);
            }

            //a line to the right 
            path.AddLine(xLeft, y, xLeftArc, y);

            //upper right corner
            if ((RectangleCorners.TopRight & corners) == RectangleCorners.TopRight && radius > 0)
            {
                path.AddArc(xRightArc, y, diameter, diameter, 270, 90);
            }
            else
            {
                path.AddLine(xLeftArc, y, xRight, y);
                path.AddLine(xRight, y, xRight, yTop);
            }

            //a line downwards
            path.AddLine(xRight, yTop, xRight, yTopArc);

            //bottom right corner
            if ((RectangleCorners.BottomRight & corners) == RectangleCorners.BottomRight && radius > 0)
            {
                path.AddArc(xRightArc, yBottomArc, diameter, diameter, 0, 90);
            }
            else
            {
                path.AddLine(xRight, yTopArc, xRight, yBottom);
                path.AddLine(xRight, yBottom, xLeftArc, yBottom);
            }

            //a line to the left
            path.AddLine(xLeftArc, yBottom, xLeft, yBottom);


            //bottom left corner
            if ((RectangleCorners.BottomLeft & corners) == RectangleCorners.BottomLeft && radius > 0)
            {
                path.AddArc(x, yBottomArc, diameter, diameter, 90, 90);
            }
            else
            {
                path.AddLine(xLeft, yBottom, x, yBottom);
                path.AddLine(x, yBottom, x, yTopArc);
            }

            //a line upwards
            path.AddLine(x, yTopArc, x, yTop);


            // The last edge already ends where the first corner began, so CloseFigure only marks
            // the outline closed.
            path.CloseFigure();

            return path;
        }

        public static GraphicsPath Create(Rectangle rect, int radius,
                RectangleCorners corners)
        {
            return Create(rect.X, rect.Y, rect.Width, rect.Height,
                radius, corners);
        }

        public static GraphicsPath Create(int x, int y, int width, int height,
                int radius)
        {
            return Create(x, y, width, height, radius,
                RectangleCorners.All);
        }

        public static GraphicsPath Create(Rectangle rect, int radius)
        {
            return Create(rect.X, rect.Y, rect.Width, rect.Height, radius);
        }

        /// <summary>
        /// Radius 5 with all corners rounded is the default when no radius is given.
        /// </summary>
        public static GraphicsPath Create(int x, int y, int width, int height)
        {
            return Create(x, y, width, height, 5);
        }

        public static GraphicsPath Create(Rectangle rect)
        {
            return Create(rect.X, rect.Y, rect.Width, rect.Height);
        }

    }

    /// <summary>
    /// Возвращает значение для градиента по целочисленному индексу 0-100
    /// <example>
    /// //Создадим процессор для градиента от белого к черному
    /// var cp = new GradientProcessor(Color.White, Color.Black);
    /// Console.WriteLine(cp.GetColor(0).ToString()); //выводит: Color: A=255, R=255, G=255, B=255
    /// Console.WriteLine(cp.GetColor(100).ToString()); //выводит: Color: A=255, R=0, G=0, B=0
    /// Console.WriteLine(cp.GetColor(50).ToString()); //выводит: Color: A=255, R=128, G=128, B=128 
    /// </example>
    /// </summary>
    
    public class GradientProcessor: ISupportInitialize
    {
        public const int MaxValue = 100;
        public const int MinValue = 0;

        /// <summary>
        /// One pixel per index 0 to 100; as a field initializer it exists before any constructor
        /// body draws into it.
        /// </summary>
        private readonly Bitmap _gradientScale =
            new Bitmap(MaxValue + 1, 1, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

        private Color _startColor;
        /// <summary>
        /// Only reports whether BeginInit was called without EndInit; the color setters redraw
        /// either way.
        /// </summary>
        public bool IsInit
        {
            get { return _isInit; }
        }

        public Color StartColor
        {
            get { return _startColor; }
            // Each color change repaints the whole scale at once.
            set 
            { 
                _startColor = value;
                UpdateGradientScale();
            }
        }
        public Color EndColor
        {
            get { return _endColor; }
            set
            {
                _endColor = value;
                UpdateGradientScale();
            } 
        }
        private Color _endColor;
        private bool _isInit;

        /// <summary>
        /// Возвращает значение для градиента по целочисленному индексу 0-100
        /// <example>
        /// //Создадим процессор для градиента от белого к черному
        /// var cp = new GradientProcessor(Color.White, Color.Black);
        /// Console.WriteLine(cp.GetColor(0).ToString()); //выводит: Color: A=255, R=255, G=255, B=255
        /// Console.WriteLine(cp.GetColor(100).ToString()); //выводит: Color: A=255, R=0, G=0, B=0
        /// Console.WriteLine(cp.GetColor(50).ToString()); //выводит: Color: A=255, R=128, G=128, B=128 
        /// </example>
        /// </summary>
        public GradientProcessor(Color startColor, Color endColor)
        {
            _startColor = startColor;
            _endColor = endColor;
            UpdateGradientScale();
        }

        /// <summary>
        /// Defaults to a white-to-black scale.
        /// </summary>
        public GradientProcessor()
        {
            _startColor = Color.White;
            _endColor = Color.Black;
            UpdateGradientScale();
        }

        /// <summary>
        /// Возвращает цвет для указанного процента
        /// </summary>
        /// <param name="percent"></param>
        /// <returns></returns>
        public Color GetColor(int percent)
        {
            if (percent > MaxValue)
            {
                return EndColor;
            }
            else if (percent < 0)
            {
                return StartColor;
            }
            else
            {
                Color result = _gradientScale.GetPixel(percent, 0);
                return result;
            }
        }

        /// <summary>
        /// Fills the bitmap's full rectangle with a horizontal LinearGradientBrush, start color at
        /// the left, end color at the right.
        /// </summary>
        private void UpdateGradientScale()
        {
            using (Graphics g = Graphics.FromImage(_gradientScale))
            {
                g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighSpeed;
                g.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighSpeed;
                var rect = new Rectangle(Point.Empty, _gradientScale.Size);
                using (var b = new LinearGradientBrush(rect, _startColor, _endColor,
                    LinearGradientMode.Horizontal 
                    ))
                    g.FillRectangle(b, rect);
            }
        }


        void ISupportInitialize.BeginInit()
        {
            _isInit = true;
        }

        /// <summary>
        /// Clears the flag and redraws once, so the scale matches both colors after a batch of
        /// property sets.
        /// </summary>
        void ISupportInitialize.EndInit()
        {
            _isInit = false;
            UpdateGradientScale();
        }
    }
}
