/*
 * Stores the skin settings for a list box as a serializable property bag. It covers item colors
 * and gradient pairs, border colors, fonts and text shadow providers for each item state, grid
 * settings, state images, a background skin and padding. Every setter simply stores the value,
 * with no validation, change event or repaint. Anything that draws from these settings sees a
 * change only when it next reads the property. The ControlType override reports ListBox to the
 * AdvancedSkinControl base.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.Windows.Forms.Design.Behavior;
using System.Windows.Forms;
using Wintellect.PowerCollections;
using NewUIControls.Helpers;
using NewUIControls.Properties;

namespace NewUIControls.SkinComponents
{
  /// <summary>
  /// Binary serialization stores the instance fields, so the defaults below are what a fresh
  /// instance carries until a setter or deserialization replaces them.
  /// </summary>
  [Serializable]
  public class AdvancedSkinListBox : AdvancedSkinControl
  {
    /// <summary>
    /// The background skin is created eagerly, so BackgroundSkin is non-null until a caller assigns
    /// null.
    /// </summary>
    AdvancedSkinPictureEx _backgroundSkin = new AdvancedSkinPictureEx();

    /// <summary>
    /// The grid starts enabled at size 1 for list items and disabled for tree items.
    /// </summary>
    int _gridSize = 1;

    bool _isDrawGrid = true;

    bool _isDrawGridForTree = false;

    Color _gridColor = Color.DarkGray;

    Color _foreColor = Color.Black;

    Color _selectedColor = Color.Red;

    Color _highlightedColor = Color.HotPink;

    Color _pressedColor = Color.DarkRed;

    /// <summary>
    /// DisabledColor is nullable like the normal-state colors below, but unlike them it starts with
    /// a value.
    /// </summary>
    Color? _disabledColor = Color.DeepSkyBlue;

    Color _dragColor = Color.DeepSkyBlue;

    /// <summary>
    /// All five fonts start null and are never filled in here.
    /// </summary>
    Font _font;

    Font _selectedFont;

    Font _highlightedFont;

    Font _pressedFont;

    Font _disabledFont;

    Color _itemsBackgroundColor = Color.White;

    Image _anchoredImage;
    bool _transparentItems = true;
    /// <summary>
    /// Each state has its own TextShadowProvider instance, so editing one state's shadow leaves the
    /// others unchanged.
    /// </summary>
    TextShadowProvider _textShadowProvider =
      new TextShadowProvider();

    TextShadowProvider _textShadowProviderHighlighted =
      new TextShadowProvider();

    TextShadowProvider _textShadowProviderPressed =
      new TextShadowProvider();

    TextShadowProvider _textShadowProviderDisabled =
      new TextShadowProvider();
    
    TextShadowProvider _textShadowProviderSelected =
      new TextShadowProvider();

    /// <summary>
    /// Most states have a start/end gradient pair plus a border color. Edit also has a plain back
    /// color, and its gradient runs the other way, from tinted to white.
    /// </summary>
    Color _selectedStartColor = Color.White;
    Color _selectedEndColor = Color.FromArgb(255, 180, 180);
    Color _highlightedStartColor = Color.White;
    Color _highlightedEndColor = Color.FromArgb(255, 216, 216);
    Color _pressedStartColor = Color.White;
    Color _pressedEndColor = Color.FromArgb(255, 190, 190);
    Color _editBackColor = Color.White;
    Color _editStartColor = Color.FromArgb(255, 190, 190);
    Color _editEndColor = Color.White;
    Color _editBorderColor = Color.FromArgb(255, 170, 170);
    Color _pressedBorderColor = Color.FromArgb(255, 180, 180);
    Color _highlightedBorderColor = Color.FromArgb(255, 200, 200);
    Color _selectedBorderColor = Color.FromArgb(255, 170, 170);
    /// <summary>
    /// The normal-state gradient and border are nullable and start null, unlike the non-nullable
    /// color defaults for the other states.
    /// </summary>
    Color? _normalStartColor;
    Color? _normalEndColor;
    Color? _normalBorderColor;



    /// <summary>
    /// ContentPadding starts null, so callers can tell an unset padding from Padding.Empty.
    /// </summary>
    Padding? _contentPadding;


    /// <summary>
    /// The four state images start null and are stored by reference, with no copy or disposal here.
    /// </summary>
    Image _checkImage;
    Image _checkXImage;
    Image _nodeOpenedImage;
    Image _nodeClosedImage;

    public Image NodeOpenedImage
    {
      get { return _nodeOpenedImage; }
      // This setter, like every one in the class, overwrites the field with no equality check or
      // notification.
      set
      {

        _nodeOpenedImage = value;
      }
    }

    public Image NodeClosedImage
    {
      get { return _nodeClosedImage; }
      set
      {

        _nodeClosedImage = value;
      }
    }

    public Image CheckImage
    {
      get { return _checkImage; }
      set
      {

        _checkImage = value;
      }
    }

    public Image CheckXImage
    {
      get { return _checkXImage; }
      set
      {

        _checkXImage = value;
      }
    }

    public Color? NormalBorderColor
    {
      get { return _normalBorderColor; }
      set
      {

        // Null is accepted and restores the unset state.
        _normalBorderColor = value;
      }
    }

    public Color PressedBorderColor
    {
      get { return _pressedBorderColor; }
      set
      {

        _pressedBorderColor = value;
      }
    }
    public Color HighlightedBorderColor
    {
      get { return _highlightedBorderColor; }
      set
      {

        _highlightedBorderColor = value;
      }
    }
    public Color SelectedBorderColor
    {
      get { return _selectedBorderColor; }
      set
      {

        _selectedBorderColor = value;
      }
    }
    public Color EditBackColor
    {
      get { return _editBackColor; }
      set
      {

        _editBackColor = value;
      }
    }
    public Color EditStartColor
    {
      get { return _editStartColor; }
      set
      {

        _editStartColor = value;
      }
    }
    public Color EditEndColor
    {
      get { return _editEndColor; }
      set
      {

        _editEndColor = value;
      }
    }
    public Color EditBorderColor
    {
      get { return _editBorderColor; }
      set
      {

        _editBorderColor = value;
      }
    }
    /// <summary>
    /// Assigning null replaces the eagerly created skin, so readers must then handle a null
    /// BackgroundSkin.
    /// </summary>
    public AdvancedSkinPictureEx BackgroundSkin
    {
      get
      {
        return _backgroundSkin;
      }
      set
      {
        _backgroundSkin = value;
      }
    }

    public int GridSize
    {
      get { return _gridSize; }
      // Zero and negative sizes are stored as given.
      set
      {

        _gridSize = value;
      }
    }


    /// <summary>
    /// IsDrawGrid and IsDrawGridForTree are independent flags, and neither setter changes the
    /// other.
    /// </summary>
    public bool IsDrawGrid
    {
      get
      {
        return _isDrawGrid;
      }
      set
      {
        _isDrawGrid = value;
      }
    }

    public bool IsDrawGridForTree
    {
      get
      {
        return _isDrawGridForTree;
      }
      set
      {
        _isDrawGridForTree = value;
      }
    }

    public Color GridColor
    {
      get
      {
        return _gridColor;
      }
      set
      {
        _gridColor = value;
      }
    }




    /// <summary>
    /// The default is black. Like the other state colors it is a plain stored value.
    /// </summary>
    public Color ForeColor
    {
      get
      {
        return _foreColor;
      }
      set
      {
        _foreColor = value;
      }
    }




    public Color SelectedColor
    {
      get
      {
        return _selectedColor;
      }
      set
      {
        _selectedColor = value;
      }
    }


    public Color HighlightedColor
    {
      get
      {
        return _highlightedColor;
      }
      set
      {
        _highlightedColor = value;
      }
    }

    public Color PressedColor
    {
      get
      {
        return _pressedColor;
      }
      set
      {
        _pressedColor = value;
      }
    }

    /// <summary>
    /// Assigning null clears the non-null default that DisabledColor starts with.
    /// </summary>
    public Color? DisabledColor
    {
      get
      {
        return _disabledColor;
      }
      set
      {
        _disabledColor = value;
      }
    }

    public Color DragColor
    {
      get
      {
        return _dragColor;
      }
      set
      {
        _dragColor = value;
      }
    }



    public Font Font
    {
      get
      {
        return _font;
      }
      // The reference passed in is stored as is. The caller keeps the same Font object, and
      // nothing here disposes it.
      set
      {
        _font = value;
      }
    }




    public Font SelectedFont
    {
      get
      {
        return _selectedFont;
      }
      set
      {
        _selectedFont = value;
      }
    }

    public Font HighlightedFont
    {
      get
      {
        return _highlightedFont;
      }
      set
      {
        _highlightedFont = value;
      }
    }

    public Font PressedFont
    {
      get
      {
        return _pressedFont;
      }
      set
      {
        _pressedFont = value;
      }
    }

    public Font DisabledFont
    {
      get
      {
        return _disabledFont;
      }
      set
      {
        _disabledFont = value;
      }
    }


    /// <summary>
    /// Items start on a white background, and TransparentItems starts true.
    /// </summary>
    public Color ItemsBackgroundColor
    {
      get
      {
        return _itemsBackgroundColor;
      }
      set
      {
        _itemsBackgroundColor = value;
      }
    }



    public Image AnchoredImage
    {
      get
      {
        return _anchoredImage;
      }
      // The image reference is stored without copying.
      set
      {
        _anchoredImage = value;
      }
    }
    public bool TransparentItems
    {
      get
      {
        return _transparentItems;
      }
      set
      {
        _transparentItems = value;
      }
    }
    public TextShadowProvider TextShadowProvider
    {
      get { return _textShadowProvider; }
      // Null replaces the provider created at construction, and the other four shadow setters
      // behave the same way.
      set
      {
        _textShadowProvider = value;
        
      }
    }
    public TextShadowProvider TextShadowProviderHighlighted
    {
      get { return _textShadowProviderHighlighted; }
      set
      {
        _textShadowProviderHighlighted = value;
        
      }
    }

    public TextShadowProvider TextShadowProviderPressed
    {
      get { return _textShadowProviderPressed; }
      set
      {
        _textShadowProviderPressed = value;
        
      }
    }

    public TextShadowProvider TextShadowProviderDisabled
    {
      get { return _textShadowProviderDisabled; }
      set
      {
        _textShadowProviderDisabled = value;
        
      }
    }

    public TextShadowProvider TextShadowProviderSelected
    {
      get { return _textShadowProviderSelected; }
      set
      {
        _textShadowProviderSelected = value;
        
      }
    }

    public Color SelectedStartColor
    {
      get { return _selectedStartColor; }
      set
      {

        _selectedStartColor = value;
      }
    }
    public Color SelectedEndColor
    {
      get { return _selectedEndColor; }
      set
      {

        _selectedEndColor = value;
      }
    }
    public Color HighlightedStartColor
    {
      get { return _highlightedStartColor; }
      set
      {

        _highlightedStartColor = value;
      }
    }
    public Color HighlightedEndColor
    {
      get { return _highlightedEndColor; }
      set
      {

        _highlightedEndColor = value;
      }
    }
    public Color PressedStartColor
    {
      get { return _pressedStartColor; }
      set
      {

        _pressedStartColor = value;
      }
    }
    public Color PressedEndColor
    {
      get { return _pressedEndColor; }
      set
      {

        _pressedEndColor = value;
      }
    }

    /// <summary>
    /// NormalStartColor and NormalEndColor start null, and assigning null returns them to unset.
    /// </summary>
    public Color? NormalStartColor
    {
      get { return _normalStartColor; }
      set
      {

        _normalStartColor = value;
      }
    }

    public Color? NormalEndColor
    {
      get { return _normalEndColor; }
      set
      {

        _normalEndColor = value;
      }
    }

    public Padding? ContentPadding
    {
      get { return _contentPadding; }
      set
      {

        _contentPadding = value;
      }
    }

    /// <summary>
    /// This is a three-state flag that starts null, distinct from both true and false.
    /// </summary>
    bool? _isSupportSimpleOptimization;

    public bool? IsSupportSimpleOptimization
    {
      get { return _isSupportSimpleOptimization; }
      set
      {

        _isSupportSimpleOptimization = value;
      }
    }


    /// <summary>
    /// The base class reads this to learn which control kind these settings describe.
    /// </summary>
    protected override ESkinControlType ControlType
    {
      get
      {
        return ESkinControlType.ListBox;
      }
    }
  }
}
