/*
 * Shows colours in an owner-drawn, drop-down-only combo box whose items are Color values, each
 * painted as a swatch with an optional name. RefreshColorItems builds the items from the chosen
 * palette (the Colors list or the shared common list), then adds optional Transparent and Other
 * entries. Painting and the selection handler tell those extra entries apart by comparing the item
 * index with the palette's count. Each painted item raises ColorNameNeeding so handlers can
 * replace its label. Picking the Other entry can open a ColorDialog whose result goes into
 * OtherColor and the stored selected colour, which SelectedColor reads and writes. Changes to
 * Colors or ColorsType rebuild the items at once, while the allow flags apply only at the next
 * rebuild, including the one in EndInit.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;

namespace NewUIControls
{
	/// <summary>
	/// DrawItem, the selection handler and SelectedColor all cast items to Color, so any item of
	/// another type added to Items makes those casts throw.
	/// </summary>
	public class AdvancedColorComboBox : AdvancedComboBox
	{
		/// <summary>
		/// Shared by every instance and used as the palette whenever ColorsType is anything other
		/// than Own; its order is the order of the rows in the drop-down.
		/// </summary>
		private static readonly List<Color> commonColorList = new List<Color>(new[] {
		                                                                          	Color.Black,
		                                                                          	Color.DimGray,
		                                                                          	Color.Gray,
		                                                                          	Color.DarkGray,
		                                                                          	Color.Silver,
		                                                                          	Color.LightGray,
		                                                                          	Color.Gainsboro,
		                                                                          	Color.WhiteSmoke,
		                                                                          	Color.White,
		                                                                          	Color.Snow,
		                                                                          	Color.RosyBrown,
		                                                                          	Color.Red,
		                                                                          	Color.Maroon,
		                                                                          	Color.LightCoral,
		                                                                          	Color.IndianRed,
		                                                                          	Color.Firebrick,
		                                                                          	Color.DarkRed,
		                                                                          	Color.Brown,
		                                                                          	Color.MistyRose,
		                                                                          	Color.Salmon,
		                                                                          	Color.Tomato,
		                                                                          	Color.DarkSalmon,
		                                                                          	Color.Coral,
		                                                                          	Color.OrangeRed,
		                                                                          	Color.LightSalmon,
		                                                                          	Color.Sienna,
		                                                                          	Color.SeaShell,
		                                                                          	Color.SaddleBrown,
		                                                                          	Color.Chocolate,
		                                                                          	Color.SandyBrown,
		                                                                          	Color.PeachPuff,
		                                                                          	Color.Peru,
		                                                                          	Color.Linen,
		                                                                          	Color.Bisque,
		                                                                          	Color.DarkOrange,
		                                                                          	Color.BurlyWood,
		                                                                          	Color.Tan,
		                                                                          	Color.AntiqueWhite,
		                                                                          	Color.NavajoWhite,
		                                                                          	Color.BlanchedAlmond,
		                                                                          	Color.PapayaWhip,
		                                                                          	Color.Moccasin,
		                                                                          	Color.Orange,
		                                                                          	Color.Wheat,
		                                                                          	Color.OldLace,
		                                                                          	Color.FloralWhite,
		                                                                          	Color.DarkGoldenrod,
		                                                                          	Color.Goldenrod,
		                                                                          	Color.Cornsilk,
		                                                                          	Color.Gold,
		                                                                          	Color.LemonChiffon,
		                                                                          	Color.Khaki,
		                                                                          	Color.PaleGoldenrod,
		                                                                          	Color.DarkKhaki,
		                                                                          	Color.Yellow,
		                                                                          	Color.Olive,
		                                                                          	Color.LightYellow,
		                                                                          	Color.Beige,
		                                                                          	Color.LightGoldenrodYellow,
		                                                                          	Color.Ivory,
		                                                                          	Color.Violet,
		                                                                          	Color.Thistle,
		                                                                          	Color.Purple,
		                                                                          	Color.Plum,
		                                                                          	Color.Magenta,
		                                                                          	Color.Fuchsia,
		                                                                          	Color.DarkMagenta,
		                                                                          	Color.Orchid,
		                                                                          	Color.MediumVioletRed,
		                                                                          	Color.DeepPink,
		                                                                          	Color.HotPink,
		                                                                          	Color.LavenderBlush,
		                                                                          	Color.PaleVioletRed,
		                                                                          	Color.Crimson,
		                                                                          	Color.Pink,
		                                                                          	Color.LightPink,
		                                                                          	Color.OliveDrab,
		                                                                          	Color.YellowGreen,
		                                                                          	Color.DarkOliveGreen,
		                                                                          	Color.GreenYellow,
		                                                                          	Color.Chartreuse,
		                                                                          	Color.LawnGreen,
		                                                                          	Color.DarkSeaGreen,
		                                                                          	Color.Lime,
		                                                                          	Color.LightGreen,
		                                                                          	Color.PaleGreen,
		                                                                          	Color.Honeydew,
		                                                                          	Color.Green,
		                                                                          	Color.ForestGreen,
		                                                                          	Color.DarkGreen,
		                                                                          	Color.LimeGreen,
		                                                                          	Color.SeaGreen,
		                                                                          	Color.MediumSeaGreen,
		                                                                          	Color.SpringGreen,
		                                                                          	Color.MintCream,
		                                                                          	Color.MediumSpringGreen,
		                                                                          	Color.MediumAquamarine,
		                                                                          	Color.Aquamarine,
		                                                                          	Color.Turquoise,
		                                                                          	Color.LightSeaGreen,
		                                                                          	Color.MediumTurquoise,
		                                                                          	Color.Aqua,
		                                                                          	Color.Teal,
		                                                                          	Color.LightCyan,
		                                                                          	Color.DarkSlateGray,
		                                                                          	Color.DarkCyan,
		                                                                          	Color.Cyan,
		                                                                          	Color.PaleTurquoise,
		                                                                          	Color.Azure,
		                                                                          	Color.DarkTurquoise,
		                                                                          	Color.CadetBlue,
		                                                                          	Color.PowderBlue,
		                                                                          	Color.LightBlue,
		                                                                          	Color.DeepSkyBlue,
		                                                                          	Color.SkyBlue,
		                                                                          	Color.LightSkyBlue,
		                                                                          	Color.SteelBlue,
		                                                                          	Color.AliceBlue,
		                                                                          	Color.DodgerBlue,
		                                                                          	Color.LightSlateGray,
		                                                                          	Color.SlateGray,
		                                                                          	Color.LightSteelBlue,
		                                                                          	Color.CornflowerBlue,
		                                                                          	Color.RoyalBlue,
		                                                                          	Color.DarkBlue,
		                                                                          	Color.Blue,
		                                                                          	Color.Navy,
		                                                                          	Color.GhostWhite,
		                                                                          	Color.MidnightBlue,
		                                                                          	Color.MediumBlue,
		                                                                          	Color.Lavender,
		                                                                          	Color.SlateBlue,
		                                                                          	Color.DarkSlateBlue,
		                                                                          	Color.MediumSlateBlue,
		                                                                          	Color.MediumPurple,
		                                                                          	Color.BlueViolet,
		                                                                          	Color.Indigo,
		                                                                          	Color.DarkOrchid,
		                                                                          	Color.DarkViolet,
		                                                                          	Color.MediumOrchid
		                                                                          });

		/// <summary>
		/// Static, so changing it relabels the Other entry in every instance; it is only the
		/// default name handed to ColorNameNeeding, which handlers may replace.
		/// </summary>
		public static string StringOther = "Other";
		/// <summary>
		/// A public delegate field, not an event, raised once for every item painted; handlers read
		/// Color and may overwrite ColorName, and whatever ColorName holds afterwards is drawn as
		/// the label.
		/// </summary>
		public System.EventHandler<AdvancedColorComboBoxArgs> ColorNameNeeding;
		private IContainer components = null;

		/// <summary>
		/// Runs synchronously inside painting, so handler code executes once per painted item on
		/// every repaint.
		/// </summary>
		protected virtual void OnColorNameNeeding(AdvancedColorComboBoxArgs args)
		{
			if (ColorNameNeeding != null)
			{
				ColorNameNeeding(this, args);
			}
		}

		/// <summary>
		/// Supplies the first FinalColors.Count items; any index at or past that count is the
		/// Transparent or Other entry. Only Own selects Colors, and every other EColorsType value
		/// yields the common list.
		/// </summary>
		private List<Color> FinalColors
		{
			get
			{
				switch (ColorsType)
				{
					case EColorsType.Own:
						return Colors;
					default:
						return commonColorList;
				}
			}
		}

		private bool _isAllowOtherColor;
		private bool _isAllowTransparentColor;
		private bool _isShowColorWithLetter;
		/// <summary>
		/// Kept by the selection handler and the SelectedColor setter, and it can differ from
		/// SelectedItem: after the colour dialog this field holds the dialog's result while the
		/// Other item keeps its old value.
		/// </summary>
		private Color _selectedColor;
		private Font _showColorFont;
		private Padding _colorItemPadding = Padding.Empty;
		private List<Color> _colors = new List<Color>();
		private EColorsType _colorsType = EColorsType.Own;
		private bool _isDrawKnownNames = true;
		/// <summary>
		/// Starting colour of the Other entry and of the colour dialog; the dialog overwrites it
		/// with its result.
		/// </summary>
		private Color _otherColor = Color.White;
		private Padding _showColorLetterPadding = Padding.Empty;
		private Color _showColorLetterColor = Color.DarkBlue;

		/// <summary>
		/// Items are not filled while UIEnvironment.DesignMode is true; EndInit rebuilds them in
		/// any case once designer-set properties are applied.
		/// </summary>
		public AdvancedColorComboBox()
		{
			InitializeComponent();
			if (!UIEnvironment.DesignMode)
			{
				RefreshColorItems();
			}
		}

		/// <summary>
		/// Palette first, then Transparent, then Other: indices below FinalColors.Count are read as
		/// palette entries and later ones as the extras, so this order must hold. Items.Clear drops
		/// the current selection, and nothing here reselects SelectedColor.
		/// </summary>
		private void RefreshColorItems()
		{
			Items.Clear();
			foreach (var color in FinalColors)
			{
				Items.Add(color);
			}
			// IsAllowTransparentColor is read only here, so changing it has no visible effect
			// until the next rebuild.
			if (IsAllowTransparentColor)
			{
				Items.Add(Color.Transparent);
			}
			if (IsAllowOtherColor)
			{
				// The item stores OtherColor's value at rebuild time; setting OtherColor later
				// doesn't update it, though DrawItem paints the current OtherColor for this row.
				Items.Add(OtherColor);
			}
			Invalidate();
		}

		/// <summary>
		/// Paints one list row or the closed box's face: background first, then the swatch or
		/// letter face, then the optional name, with the label first passed through
		/// ColorNameNeeding.
		/// </summary>
		private void ColorComboBox_DrawItem(object sender, DrawItemEventArgs e)
		{
			// Index -1 is the closed box with nothing selected; returning here leaves even the
			// background unpainted.
			if (e.Index == -1)
			{
				return;
			}
			var g = e.Graphics;
			var bounds = e.Bounds;
			if (e.Index >= 0)
			{
				// Disabled rows get a very light grey fill in place of the background that
				// DrawBackground would draw.
				if ((e.State & DrawItemState.Disabled) == 0)
				{
					e.DrawBackground();
				}
				else
				{
					using (var fillBrush = new SolidBrush(ControlPaint.LightLight(SystemColors.GrayText)))
						g.FillRectangle(fillBrush, bounds);
				}
			}
			// With names shown, the swatch becomes a 20-pixel-wide block at x = 2 so the name fits
			// to its right; without names it spans the whole row.
			if (IsDrawKnownNames)
			{
				bounds.Width = 20;
				bounds.X = 2;
			}
			// Padding is applied after that, e.g. bounds (2, 16, 20, 15) with 2 on every side
			// become (4, 18, 16, 11).
			var islandOffset = ColorItemPadding;
			bounds.Offset(islandOffset.Left, ColorItemPadding.Top);
			bounds.Size = new Size(bounds.Width - ColorItemPadding.Horizontal,
			                       bounds.Height - ColorItemPadding.Vertical);

			// Trace with three colours in Colors and both extras allowed: items are c0, c1, c2,
			// Transparent, Other, so indices 0 to 2 take this branch, index 3 matches Transparent
			// below and index 4 is the Other entry.
			if (e.Index >= 0 && e.Index < FinalColors.Count)
			{
				var c = FinalColors[e.Index];
				// For palette colours c.Name is the known name; for colours built from component
				// values it is a hexadecimal ARGB string.
				var cl = new AdvancedColorComboBoxArgs(c, c.Name);
				OnColorNameNeeding(cl);
				DrawComboItem(c, bounds, e.Bounds, g, cl.ColorName, e.ForeColor, e.State);
			}
			else if ((Color)Items[e.Index] != Color.Transparent)
			{
				// The Other entry is painted with the current OtherColor field rather than the
				// Color stored in the item, and StringOther is offered as its name.
				var cl = new AdvancedColorComboBoxArgs(OtherColor, StringOther);
				OnColorNameNeeding(cl);
				DrawComboItem(OtherColor, bounds, e.Bounds, g, cl.ColorName, e.ForeColor, e.State);
			}
			else
			{
				var cl = new AdvancedColorComboBoxArgs(Color.Transparent, Color.Transparent.Name);
				OnColorNameNeeding(cl);
				DrawComboItem(Color.Transparent, bounds, e.Bounds, g, cl.ColorName, e.ForeColor, e.State);
			}
			// Matches only when HotLight is the only state flag set; it then paints AliceBlue over
			// the swatch area already drawn.
			if (e.State == DrawItemState.HotLight)
			{
				g.FillRectangle(Brushes.AliceBlue, bounds);
			}
		}

		/// <summary>
		/// preparedBounds is the padded swatch rectangle from DrawItem, and originalBounds is the
		/// full item rectangle, used for the letter face and for centring the name vertically.
		/// </summary>
		private void DrawComboItem(Color color, Rectangle preparedBounds, Rectangle originalBounds, Graphics g,
		                           string knownName, Color textColor, DrawItemState itemState)
		{
			g.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
			// ComboBoxEdit marks the closed box's face, so the letter face appears only there;
			// rows in the open list always get the plain swatch.
			if (IsShowColorWithLetter && (itemState & DrawItemState.ComboBoxEdit) != 0)
			{
				var sf = new StringFormat(StringFormat.GenericDefault);
				sf.Alignment = StringAlignment.Center;
				// Far line alignment sets the letter at the bottom of its area, right above the
				// colour bar.
				sf.LineAlignment = StringAlignment.Far;
				var arrowLocation = ShowColorLetterPadding;
				// The face is placed from the control's corner, not from the item: its width adds
				// twice the item's left inset, and its height is three quarters of the item height
				// plus twice its top inset, less top padding. E.g. item bounds (3, 3, 100, 15)
				// with no padding give width 106 and height (15 + 6) * 0.75 = 15.75, truncated to
				// 15.
				var textBounds = new Rectangle(arrowLocation.Left, ShowColorLetterPadding.Top,
				                               originalBounds.Width + (originalBounds.Left) * 2 -
				                               ShowColorLetterPadding.Horizontal,
				                               (int)
				                               ((originalBounds.Height + (originalBounds.Top) * 2 - ShowColorLetterPadding.Top) * 0.75f));
				// The letter falls back to the control's Font when ShowColorFont is null; the name
				// text always uses Font.
				var f = ShowColorFont ?? Font;
				var s = "A";
				using (var b = new SolidBrush(ShowColorLetterColor))
					g.DrawString(s, f, b, textBounds, sf);
				// Reverses the 0.75 factor to get back the full face height; in the example, 15 /
				// 0.75 = 20.
				var height = textBounds.Height/0.75f;
				float t = 0.7f;
				// The bar starts 70 % of the way down the face and fills the remaining 30 % minus
				// bottom padding: with height 20 it starts at y = 14 and is 6 high, as wide as the
				// letter area.
				var rect = new Rectangle(ShowColorLetterPadding.Left, (int) (height*t),
				                         textBounds.Width, (int) (height*(1 - t) - ShowColorLetterPadding.Bottom));
				using (var b = new SolidBrush(color))
					g.FillRectangle(b, rect);
			}
			else
			{
				// Transparent fills nothing visible, so its row shows only the background and the
				// black outline.
				using (var fillBrush = new SolidBrush(color))
					g.FillRectangle(fillBrush, preparedBounds);
				// One pixel smaller because DrawRectangle strokes one pixel wider and taller than
				// the given size, which would otherwise spill past the fill.
				var drawBounds = new Rectangle(preparedBounds.X, preparedBounds.Y, preparedBounds.Width - 1,
				                               preparedBounds.Height - 1);
				g.DrawRectangle(Pens.Black, drawBounds);
			}
			if (IsDrawKnownNames)
			{
				// The name starts 5 pixels right of the swatch and is centred vertically in the
				// full item rectangle using the measured text height.
				var nameTextSize = g.MeasureString(knownName, Font);
				using (var b = new SolidBrush(textColor))
					g.DrawString(knownName, Font, b,
					             preparedBounds.Left + preparedBounds.Width + 5,
					             (originalBounds.Top + (originalBounds.Height - nameTextSize.Height)/2));
			}
		}

		/// <summary>
		/// Keeps _selectedColor in step with the selection; InitializeComponent hooks it to
		/// SelectedIndexChanging.
		/// </summary>
		private void ColorComboBox_SelectedIndexChanging(object sender, EventArgs e)
		{
			var selIdx = SelectedIndex;
			// Only the Transparent and Other entries sit at or past FinalColors.Count, and the
			// dialog opens only for a non-Transparent item whose value differs from the stored
			// colour.
			if (selIdx >= FinalColors.Count)
			{
				if (IsAllowOtherColor && SelectedItem != null && (Color)SelectedItem != Color.Transparent && (Color)SelectedItem != _selectedColor)
				{
					// The dialog opens on the last custom colour, and its result is kept as
					// OtherColor. The SelectedColor setter selects the Other entry with the colour
					// it has already stored, so it opens no dialog.
					using (ColorDialog cpd = new ColorDialog { Color = _otherColor })
					{
						cpd.ShowDialog();
						cpd.FullOpen = true;
						// Both fields take the dialog's colour while the item in Items keeps its
						// old value, so SelectedItem and SelectedColor differ afterwards.
						_otherColor = _selectedColor = cpd.Color;
					}
					return;
				}
			}
			else if (selIdx == -1)
			{
				// Index -1 resets the stored colour to Color.Empty.
				_selectedColor = Color.Empty;
			}
			// This runs after the branches above, except after the colour dialog, so otherwise
			// whenever an item is selected, the stored colour becomes that item's value.
			if (SelectedItem != null)
			{
				_selectedColor = (Color)SelectedItem;
			}
		}

		private void ColorComboBox_MouseEnter(object sender, EventArgs e)
		{
		}

		private void ColorComboBox_MouseLeave(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Insets the letter face and its bar from the control's corner, as laid out in
		/// DrawComboItem; Refresh repaints at once.
		/// </summary>
		[Category("Advanced Appearance")]
		[DefaultValue(typeof (Padding), "0; 0; 0; 0")]
		public Padding ShowColorLetterPadding
		{
			get { return _showColorLetterPadding; }
			set
			{
				_showColorLetterPadding = value;
				Refresh();
			}
		}

		/// <summary>
		/// Affects the letter only; null means the control's Font is used.
		/// </summary>
		[Category("Advanced Appearance")]
		[DefaultValue(null)]
		public Font ShowColorFont
		{
			get { return _showColorFont; }
			set
			{
				_showColorFont = value;
				Refresh();
			}
		}

		/// <summary>
		/// Gets or sets color of the letter drawn above the color bar.
		/// </summary>
		[DefaultValue(typeof (Color), "DarkBlue")]
		[Category("Advanced Appearance")]
		public Color ShowColorLetterColor
		{
			get { return _showColorLetterColor; }
			set
			{
				_showColorLetterColor = value;
				Refresh();
			}
		}

		/// <summary>
		/// Gets or sets value indicating whether color to show contained in display text combobox droppeddown.
		/// </summary>
		[Category("Advanced Appearance")]
		[DefaultValue(false)]
		public bool IsShowColorWithLetter
		{
			get { return _isShowColorWithLetter; }
			set
			{
				_isShowColorWithLetter = value;
				Refresh();
			}
		}

		/// <summary>
		/// Gets or sets installed color if there contained in FinalColors list. 
		/// If it set and color not contaned in list, sets it to "Other" field and set selected item.
		/// </summary>
		[Browsable(true)]
		[Category("Data")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Color SelectedColor
		{
			get
			{
				return _selectedColor;
			}
			set
			{
				_selectedColor = value;
				// Items.Contains uses Color equality, which also compares name and known-colour
				// state, so Color.FromArgb(255, 0, 0) doesn't match Color.Red in the palette and,
				// with IsAllowOtherColor set, becomes the Other entry. With IsAllowOtherColor off,
				// an absent colour is still stored but the selection doesn't move.
				if (Items.Contains(_selectedColor))
				{
					SelectedItem = _selectedColor;
				}
				else if (IsAllowOtherColor)
				{
					// The last item is replaced only when it is the Other entry, past the palette
					// and not Transparent; otherwise the Other entry is appended.
					if (Items.Count > FinalColors.Count && (Color)Items[Items.Count - 1] != Color.Transparent)
						Items.RemoveAt(Items.Count - 1);
					OtherColor = _selectedColor;
					// The Other entry is always appended last, after any Transparent entry, which
					// keeps the order RefreshColorItems builds.
					Items.Add(OtherColor);
					SelectedItem = _selectedColor;
				}
			}
		}

		/// <summary>
		/// Gets or sets custom color. If IsAllowOtherColor is false - no effect.
		/// </summary>
		[Category("Data")]
		[DefaultValue(typeof (Color), "White")]
		public Color OtherColor
		{
			get { return _otherColor; }
			// Only stores the value; the Other row shows it on its next repaint, since DrawItem
			// reads this field.
			set { _otherColor = value; }
		}

		/// <summary>
		/// Gets or sets allow ability to set transparent color, using colordialog.
		/// </summary>
		[DefaultValue(false)]
		[Category("Appearance")]
		public bool IsAllowTransparentColor
		{
			get { return _isAllowTransparentColor; }
			set
			{
				_isAllowTransparentColor = value;
			}
		}

		/// <summary>
		/// Gets or sets value indicating whether draw know color name or empty rectangle.
		/// </summary>
		[DefaultValue(true)]
		[Browsable(true)]
		[Category("Appearance")]
		public bool IsDrawKnownNames
		{
			get { return _isDrawKnownNames; }
			set
			{
				// Read only while painting, and no repaint is requested here, so the layout
				// changes on the next repaint.
				_isDrawKnownNames = value;
			}
		}

		/// <summary>
		/// Gets or sets ability to set custom color when combobox dropped down. 
		/// </summary>
		[Category("Appearance")]
		[Browsable(true)]
		[DefaultValue(false)]
		public bool IsAllowOtherColor
		{
			get { return _isAllowOtherColor; }
			set
			{
				// Takes effect only at the next RefreshColorItems. Until then, the SelectedColor
				// setter may append the Other entry.
				_isAllowOtherColor = value;
			}
		}

		/// <summary>
		/// Gets or sets padding of color shown item.
		/// </summary>
		[Browsable(true)]
		[Category("Appearance")]
		[DefaultValue(typeof (Padding), "0; 0; 0; 0")]
		public Padding ColorItemPadding
		{
			get { return _colorItemPadding; }
			set
			{
				_colorItemPadding = value;
				// Invalidate only queues a repaint, while the letter-face properties call Refresh
				// and repaint immediately.
				Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets color list to show in Combobox control.
		/// </summary>
		[DefaultValue(null)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Category("Data")]
		[Browsable(true)]
		public List<Color> Colors
		{
			// Returns the live list, so adding or removing through it changes FinalColors at once,
			// but Items changes only at the next rebuild.
			get { return _colors; }
			set
			{
				// While ColorsType is Own, assigning null makes the rebuild throw when it
				// enumerates FinalColors.
				_colors = value;
				RefreshColorItems();
			}
		}

		/// <summary>
		/// Gets or sets ability to show common color list.
		/// </summary>
		[Browsable(true)]
		[DefaultValue(EColorsType.Own)]
		[Category("Data")]
		public EColorsType ColorsType
		{
			get { return _colorsType; }
			set
			{
				// Each change rebuilds the items, which also clears the current selection.
				_colorsType = value;
				RefreshColorItems();
			}
		}

		public override void EndInit()
		{
			// Rebuilding before base.EndInit makes the items reflect every property the designer
			// code set, in whatever order it set them, since the allow-flag setters don't rebuild.
			RefreshColorItems();
			base.EndInit();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// OwnerDrawFixed sends every row through ColorComboBox_DrawItem at a single fixed height,
		/// and DropDownList stops typed text, so the selection is always an item or none.
		/// </summary>
		private void InitializeComponent()
		{
			SuspendLayout();
			AccessibleRole = AccessibleRole.ComboBox;
			DrawMode = DrawMode.OwnerDrawFixed;
			DropDownStyle = ComboBoxStyle.DropDownList;
			DrawItem += ColorComboBox_DrawItem;
			SelectedIndexChanging += ColorComboBox_SelectedIndexChanging;
			MouseEnter += ColorComboBox_MouseEnter;
			MouseLeave += ColorComboBox_MouseLeave;
			ResumeLayout(false);
		}
	}
}
