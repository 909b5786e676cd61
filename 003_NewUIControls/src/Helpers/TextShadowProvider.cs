/*
 * Holds a text shadow's settings (on/off, color, alpha, offset, type) and draws a string's shadow
 * with them through several DrawShadow overloads. Each overload draws nothing when UseShadow is
 * false. Each setter raises PropertyChanged only on an actual change, and not between BeginInit
 * and EndInit; EndInit then raises it once. The static Default instance is what IsDefault compares
 * against and copies from, and ToString summarizes the settings for display.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;

namespace NewUIControls.Helpers
{
    [Description("Provides properties to draw shadow for text")]
    [TypeConverter(typeof(TextShadowConverter))]
    public sealed class TextShadowProvider : ISupportInitialize, ICloneable
    {
        public enum EShadowType
        {
            Auto,
            Sharp,
            Fuzzy
        }

        /// <summary>
        /// Shared instance holding the defaults: shadow off, DimGray, offset (-1,-1), alpha 100.
        /// IsDefault reads it, so changing it changes what counts as default.
        /// </summary>
        public static readonly TextShadowProvider Default = new TextShadowProvider();

        private EShadowType _shadowType;

        private bool _useShadow;
        private Color _shadowColor = Color.DimGray;
        /// <summary>
        /// A negative offset puts the shadow up and to the left of the text: text at (10,5) casts
        /// its shadow at (9,4).
        /// </summary>
        private Point _shadowOffset = new Point(-1, -1);
        /// <summary>
        /// Used as the alpha channel in Color.FromArgb, so it must lie in 0–255 or drawing throws.
        /// The default of 100 is about 39% opacity.
        /// </summary>
        private int _shadowOpaque = 100;

        /// <summary>
        /// While true, OnPropertyChanged raises nothing.
        /// </summary>
        private bool _isInit;

        [DefaultValue(EShadowType.Auto)]
        public EShadowType ShadowType
        {
            get { return _shadowType; }
            set
            {
                if (_shadowType == value) return;

                _shadowType = value;
                OnPropertyChanged();
            }
        }

        [DefaultValue(typeof(Color), "DimGray")]
        public Color ShadowColor
        {
            get { return _shadowColor; }
            set
            {
                if (_shadowColor == value) return;
                _shadowColor = value;
                OnPropertyChanged();
            }
        }

        [DefaultValue(typeof(Point), "-1,-1")]
        public Point ShadowOffset
        {
            get { return _shadowOffset; }
            set
            {
                if (_shadowOffset.Equals(value)) return;
                _shadowOffset = value;
                OnPropertyChanged();
            }
        }
        [DefaultValue(100)]
        public int ShadowOpaque
        {
            get { return _shadowOpaque; }
            set
            {
                if (_shadowOpaque == value) return;
                _shadowOpaque = value;
                OnPropertyChanged();
            }
        }

        [DefaultValue(false)]
        public bool UseShadow
        {
            get { return _useShadow; }
            set
            {
                if (_useShadow == value) return;
                _useShadow = value;
                OnPropertyChanged();
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public bool IsDefault
        {
            // Equality here is whatever Equals compares: UseShadow, color, offset and opacity.
            get { return Equals(Default); }
            set
            {
                // Setting true copies the four defaults inside BeginInit/EndInit, so subscribers
                // get one PropertyChanged instead of up to four. Setting false just turns the
                // shadow on, which makes the provider differ from Default, whose shadow is off.
                if (value)
                {
                    BeginInit();
                    UseShadow = Default.UseShadow;
                    ShadowColor = Default.ShadowColor;
                    ShadowOffset = Default.ShadowOffset;
                    ShadowOpaque = Default.ShadowOpaque;
                    EndInit();
                }
                else
                {
                    UseShadow = true;
                }
            }
        }

        /// <summary>
        /// Returns Sharp for any arguments, so the overloads that switch on it take their Sharp
        /// branch.
        /// </summary>
        private static EShadowType GetShadowType(EShadowType shadowType, Point shadowOffset)
        {
            return EShadowType.Sharp;
        }

        /// <summary>
        /// Draws the text with a brush of ShadowColor at ShadowOpaque alpha, at textLocation moved
        /// by ShadowOffset.
        /// </summary>
        public void DrawShadow(Graphics g, string text, Font shadowFont, Point textLocation)
        {
            if (UseShadow)
            {
                var textLocation2 = textLocation;
                textLocation2.Offset(ShadowOffset.X, ShadowOffset.Y);

                using (var shadowBrush = new SolidBrush(Color.FromArgb(ShadowOpaque, ShadowColor)))
                    switch (GetShadowType(ShadowType, ShadowOffset))
                    {
                        case EShadowType.Sharp:
                            g.DrawString(text, shadowFont, shadowBrush, textLocation2);
                            break;
                        case EShadowType.Fuzzy:
                            var size = g.MeasureString(text, shadowFont);
                            using (var tmp = new Bitmap((int)size.Width / 4, (int)size.Height / 4))
                            {
                                using (var gtmp = Graphics.FromImage(tmp))
                                {
                                    gtmp.TextRenderingHint = TextRenderingHint.AntiAlias;
                                    var iface = new Matrix(0.25f, 0, 0, 0.25f, 3, 3);
                                    gtmp.Transform = iface;
                                    gtmp.DrawString(text, shadowFont, shadowBrush, 0, 0);
                                }
                                // Saving and restoring the graphics state keeps the interpolation
                                // change from leaking into the caller's Graphics.
                                var state = g.Save();
                                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                                g.DrawImage(tmp, textLocation2.X, textLocation2.Y, tmp.Width, tmp.Height);
                                g.Restore(state);
                            }
                            break;
                    }
            }
        }

        /// <summary>
        /// Same as the point overload, but it passes stringFormat to DrawString and always draws a
        /// sharp shadow.
        /// </summary>
        public void DrawShadow(Graphics g, string text, Font shadowFont, Point textLocation, StringFormat stringFormat)
        {
            if (UseShadow)
            {
                var textLocation2 = textLocation;
                textLocation2.Offset(ShadowOffset.X, ShadowOffset.Y);

                using (var shadowBrush = new SolidBrush(Color.FromArgb(ShadowOpaque, ShadowColor)))
                    g.DrawString(text, shadowFont, shadowBrush, textLocation2, stringFormat);
            }
        }

        [Obsolete]
        public void DrawShadow(Graphics g, string text, Font shadowFont, Rectangle textRect)
        {
            // Near/Near alignment lays the shadow out from the rectangle's top-left corner.
            var sf = new StringFormat();
            sf.Alignment = StringAlignment.Near;
            sf.LineAlignment = StringAlignment.Near;
            DrawShadow(g, text, shadowFont, textRect, sf);
        }


        /// <summary>
        /// Offsets the whole layout rectangle, so wrapping and alignment match the same text laid
        /// out in the unshifted rectangle.
        /// </summary>
        public void DrawShadow(Graphics g, string text, Font shadowFont, Rectangle textRect, StringFormat stringFormat)
        {
            if (UseShadow)
            {
                var rect = textRect;
                rect.Offset(ShadowOffset.X, ShadowOffset.Y);

                using (var shadowBrush = new SolidBrush(Color.FromArgb(ShadowOpaque, ShadowColor)))
                    switch (GetShadowType(ShadowType, ShadowOffset))
                    {
                        case EShadowType.Sharp:
                            g.DrawString(text, shadowFont, shadowBrush, rect, stringFormat);
                            break;
                        case EShadowType.Fuzzy:
                            // Draws the text at half scale into a bitmap half the rectangle's
                            // size, then stretches it back over the rectangle with bicubic
                            // interpolation, which softens the edges. A 100x20 rectangle uses a
                            // 50x10 bitmap.
                            using (var tmp = new Bitmap(rect.Width / 2, rect.Height / 2))
                            {
                                using (var gtmp = Graphics.FromImage(tmp))
                                {
                                    gtmp.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;
                                    gtmp.PixelOffsetMode = PixelOffsetMode.HighQuality;
                                    var iface = new Matrix(0.5f, 0, 0, 0.5f, 0, 0);
                                    gtmp.Transform = iface;
                                    gtmp.DrawString(text, shadowFont, shadowBrush, new RectangleF(0, 0, rect.Width, rect.Height),
                                        stringFormat);
                                }
                                var state = g.Save();
                                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                                g.DrawImage(tmp, rect);
                                g.Restore(state);
                            }
                            break;
                    }
            }
        }

        /// <summary>
        /// Providers match on UseShadow, color, offset and opacity; any other object falls back to
        /// reference equality.
        /// </summary>
        public override bool Equals(object obj)
        {
            var provider = obj as TextShadowProvider;
            if (provider != null)
            {
                return _useShadow == provider._useShadow && _shadowColor == provider._shadowColor
                       && _shadowOffset == provider._shadowOffset && _shadowOpaque == provider._shadowOpaque;
            }
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// MemberwiseClone copies every field, including the PropertyChanged delegate, so the clone
        /// starts with the same subscribers.
        /// </summary>
        public TextShadowProvider Clone()
        {
            return (TextShadowProvider)this.MemberwiseClone();
        }

        #region ICloneable members

        object ICloneable.Clone()
        {
            return this.MemberwiseClone();
        }

        #endregion ICloneable members

        /// <summary>
        /// IsDefault is checked first, so a provider equal to Default reads as default even though
        /// its shadow is off.
        /// </summary>
        public override string ToString()
        {
            string retVal;
            if (IsDefault)
            {
                retVal = "Provider is default";
            }
            else if (UseShadow)
            {
                retVal = string.Format("{0}, Offset: {1}, shadow opaque: {2}", ShadowColor, ShadowOffset, ShadowOpaque);
            }
            else
            {
                retVal = "Without shadow";
            }
            return retVal;
        }

        #region PropertyChanged event

        public event EventHandler PropertyChanged;

        private void OnPropertyChanged()
        {
            if (PropertyChanged != null && !_isInit) PropertyChanged(this, EventArgs.Empty);
        }
        #endregion PropertyChanged event

        #region ISupportInitialize members

        public void BeginInit()
        {
            _isInit = true;
        }

        /// <summary>
        /// Raises one PropertyChanged even if nothing changed during the batch.
        /// </summary>
        public void EndInit()
        {
            _isInit = false;
            OnPropertyChanged();
        }

        #endregion ISupportInitialize members
    }
}
