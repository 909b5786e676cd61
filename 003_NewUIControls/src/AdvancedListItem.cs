using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.ObjectModel;
using System.Drawing.Drawing2D;
using NewHelpers;
using Wintellect.PowerCollections;

namespace NewUIControls
{
    /// <summary>
    /// Tree node for the list control. Most optional settings live in a sparse dictionary keyed by
    /// EALIMembers, so an item that overrides nothing carries no per-setting storage. Sub items are
    /// created lazily by Initialize, and Changed is suppressed while IsInit is true.
    /// </summary>
    [Serializable]
    public class AdvancedListItem : ISupportInitialize
    {
        /// <summary>
        /// Counter used to give each item a unique index inside one session (application instance).
        /// </summary>
        static int IndexCounter = 0;
        /// <summary>
        /// The unique index of this item inside one session (application instance).
        /// </summary>
        internal int _globalIndex;

        /// <summary>
        /// The global index is the unique index of this item inside one session (application instance).
        /// </summary>
        public int GlobalIndex
        {
            get { return _globalIndex; }
        }

        /// <summary>
        /// Created on first write by SetMemberValue or GetOrCreateMemberValue. While it is null
        /// every getter returns its declared default, so a null dictionary and an empty one read
        /// the same.
        /// </summary>
        Dictionary<EALIMembers, object> _members;

        string _text = string.Empty;
        /// <summary>
        /// Starts true, so CanExpand relies only on real sub items. Set it to false together with
        /// HasChildsQuick to show an expander before the children are loaded by the Initializing
        /// handler.
        /// </summary>
        bool _isInitialized = true;
        bool _hasChildsQuick = false;

        char _firstChar;
        object _value;
        Image _image;
        bool _selected = false;
        bool _isAnchored = false;
        bool _isInit = false;
        bool _isSafeInit = false;
        [NonSerialized]
        AdvancedListBox _parentListBox;
        [NonSerialized]
        AdvancedListItem _parent;
        [NonSerialized]
        List<AdvancedListItem> _subItems;
        bool _isExpanded;
        [NonSerialized]
        ContextMenuStrip _contextMenuStrip;
        bool _editingByParent;

        #region Constructors

        /// <summary>
        /// Every constructor chains to the parameterless one, so each item takes a new GlobalIndex
        /// exactly once, whatever overload is used.
        /// </summary>
        public AdvancedListItem(string text, object value, bool isSelected)
            : this()
        {
            // The field is written directly so that no Changed event is raised from a constructor.
            // UpdateFirstChar must still run, or FirstChar keeps '\0'.
            _text = text;
            UpdateFirstChar();
            _value = value;
            _selected = isSelected;
        }

        /// <summary>
        /// ToString is called on the argument before the body runs, so a null textObject throws
        /// NullReferenceException at once.
        /// </summary>
        public AdvancedListItem(object textObject, object value)
            : this(textObject.ToString(), value, false)
        {
        }

        /// <summary>
        /// Value is used both as the display source and as the stored value. A null value throws
        /// while the chained call is being built.
        /// </summary>
        public AdvancedListItem(object value, bool isSelected)
            : this(value.ToString(), value, isSelected)
        {
        }

        public AdvancedListItem(object value)
            : this(value.ToString(), value, false)
        {
        }

        public AdvancedListItem(string text)
            : this()
        {
            _text = text;
            UpdateFirstChar();
        }

        public AdvancedListItem()
        {
            // Pre-increment, so the first item gets 1 and 0 never appears as a GlobalIndex. The
            // counter is static and is not synchronized, so items created on several threads at
            // once can get the same index.
            _globalIndex = ++IndexCounter;
        }

        /// <summary>
        /// Disposes only the images this item owns. SecondImageOwner and SecondImage read _members,
        /// so the _members null check has to come after them only for the Clear call.
        /// </summary>
        ~AdvancedListItem()
        {
            if ((_image != null) && ImageOwner)
                _image.Dispose();
            if ((SecondImage != null) && SecondImageOwner)
                SecondImage.Dispose();
            if (_members != null)
                _members.Clear();
        }

        #endregion

        #region Init-PP

        /// <summary>
        /// Gets or sets if initialized the item.
        /// </summary>
        [DefaultValue(true)]
        public bool IsInitialized
        {
            get { return _isInitialized; }
            set { _isInitialized = value; }
        }

        /// <summary>
        /// Gets or sets is has childs. Used to increase performance, when initialization is pending.
        /// </summary>
        [DefaultValue(false)]
        public bool HasChildsQuick
        {
            get { return _hasChildsQuick; }
            set { _hasChildsQuick = value; }
        }

        /// <summary>
        /// Gets or sets if the item is checked.
        /// </summary>
        [DefaultValue(false)]
        public bool Checked
        {
            // No value stored means unchecked, because default(bool) is false.
            get { return ReturnMemberValue<bool>(EALIMembers.Checked); }
            set
            {
                // Handlers can veto the change. When they do, nothing is stored and neither
                // CheckedChanged nor Changed is raised.
                CancelEventArgs args = new CancelEventArgs();
                OnCheckedChanging(args);
                if (!args.Cancel)
                {
                    // Checked and CheckedChanged fire even when the new value equals the old one,
                    // because there is no equality check here.
                    SetMemberValue(EALIMembers.Checked, (object)value);
                    OnCheckedChanged();
                    OnChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets if checking allowed.
        /// </summary>
        [DefaultValue(true)]
        public bool CheckEnabled
        {
            get
            {
                // The default true is passed explicitly so that the getter agrees with
                // DefaultValue(true) while nothing is stored.
                return ReturnMemberValue<bool>(EALIMembers.CheckEnabled, true);
            }
            set
            {
                SetMemberValue(EALIMembers.CheckEnabled, (object)value);
                OnChanged();
            }
        }

        /// <summary>
        /// Gets or sets if image left aligned.
        /// </summary>
        [DefaultValue(null)]
        public bool? ImageLeftAligned
        {
            get { return ReturnMemberValue<bool?>(EALIMembers.ImageLeftAlign); }
            set { SetMemberValue(EALIMembers.ImageLeftAlign, (object)value); OnChanged(); }
        }

        /// <summary>
        /// Gets or sets the image.
        /// </summary>
        [DefaultValue(null)]
        public Image Image
        {
            get { return _image; }
            // The previous image is disposed before it is replaced when this item owns it.
            // Assigning the same instance again therefore disposes the image that is then kept.
            set { if ((_image != null) && ImageOwner) _image.Dispose(); _image = value; OnChanged(); }
        }

        /// <summary>
        /// Gets or sets the second image.
        /// </summary>
        [DefaultValue(null)]
        public Image SecondImage
        {
            get { return ReturnMemberValue<Image>(EALIMembers.SecondImage); }
            set
            {
                // The stored instance is read directly, so the ownership check applies to the
                // image being replaced, not to the new one.
                Image image = ReturnMemberValue<Image>(EALIMembers.SecondImage);
                if ((image != null) && SecondImageOwner)
                    image.Dispose();
                SetMemberValue(EALIMembers.SecondImage, value);
                OnChanged();
            }
        }

        /// <summary>
        /// Gets or sets if the main image should be disposed after item disposing.
        /// </summary>
        [DefaultValue(true)]
        public bool ImageOwner
        {
            // Owners by default. An image shared between items must have this set to false on
            // every item but one, or it is disposed more than once.
            get { return ReturnMemberValue<bool>(EALIMembers.ImageOwner, true); }
            set { SetMemberValue(EALIMembers.ImageOwner, (object)value); OnChanged(); }
        }

        /// <summary>
        /// Gets or sets if the second image should be disposed after item disposing.
        /// </summary>
        [DefaultValue(true)]
        public bool SecondImageOwner
        {
            get { return ReturnMemberValue<bool>(EALIMembers.SecondImageOwner, true); }
            set { SetMemberValue(EALIMembers.SecondImageOwner, (object)value); OnChanged(); }
        }

        /// <summary>
        /// Gets or sets the image width.
        /// </summary>
        [DefaultValue(null)]
        public int? ImageWidth
        {
            get { return ReturnMemberValue<int?>(EALIMembers.ImageWidth); }
            set { SetMemberValue(EALIMembers.ImageWidth, (object)value); OnChanged(); }
        }

        /// <summary>
        /// Gets or sets the second image width.
        /// </summary>
        [DefaultValue(null)]
        public int? SecondImageWidth
        {
            get { return ReturnMemberValue<int?>(EALIMembers.SecondImageWidth); }
            set { SetMemberValue(EALIMembers.SecondImageWidth, (object)value); OnChanged(); }
        }
        
        #endregion

        #region Settings-PP

        /// <summary>
        /// Gets or sets the item's context menu strip.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(null)]
        [Browsable(false)]
        public ContextMenuStrip ContextMenuStrip
        {
            get { return _contextMenuStrip; }
            set { _contextMenuStrip = value; }
        }

        #region Item behaviors

        /// <summary>
        /// Gets or sets if item is anchored.
        /// </summary>
        [DefaultValue(false)]
        public bool IsAnchored
        {
            get { return _isAnchored; }
            // The early return keeps redundant sets from raising Changed. Most other setters here
            // raise Changed on every assignment.
            set { if (_isAnchored == value) return; _isAnchored = value; OnChanged(); }
        }

        /// <summary>
        /// Gets or sets if the item is movable.
        /// </summary>
        [DefaultValue(true)]
        public bool IsMoveable
        {
            get { return ReturnMemberValue<bool>(EALIMembers.IsMoveable, true); }
            set { SetMemberValue(EALIMembers.IsMoveable, (object)value); OnChanged(); }
        }

        /// <summary>
        /// Gets or sets if moving to "left" allowed.
        /// </summary>
        [DefaultValue(true)]
        public bool IsAllowMoveUpLevel
        {
            get { return ReturnMemberValue<bool>(EALIMembers.IsAllowMoveUpLevel, true); }
            set { SetMemberValue(EALIMembers.IsAllowMoveUpLevel, (object)value); OnChanged(); }
        }

        /// <summary>
        /// Gets or sets if moving to "right" allowed.
        /// </summary>
        [DefaultValue(true)]
        public bool IsAllowMoveDownLevel
        {
            get { return ReturnMemberValue<bool>(EALIMembers.IsAllowMoveDownLevel, true); }
            set { SetMemberValue(EALIMembers.IsAllowMoveDownLevel, (object)value); OnChanged(); }
        }

        /// <summary>
        /// Gets or sets is item can be drag.
        /// </summary>
        [DefaultValue(true)]
        public bool IsDrageable
        {
            get { return ReturnMemberValue<bool>(EALIMembers.IsDrageable, true); }
            set { SetMemberValue(EALIMembers.IsDrageable, (object)value); OnChanged(); }
        }

        /// <summary>
        /// Gets or sets is item can be selected.
        /// </summary>
        [DefaultValue(true)]
        public bool IsSelectable
        {
            get { return ReturnMemberValue<bool>(EALIMembers.IsSelectable, true); }
            set { SetMemberValue(EALIMembers.IsSelectable, (object)value); OnChanged(); }
        }

        /// <summary>
        /// Gets or sets if shadows should be used when drawing.
        /// </summary>
        [DefaultValue(null)]
        public bool? IsUseShadow
        {
            get { return ReturnMemberValue<bool?>(EALIMembers.IsUseShadow); }
            set { SetMemberValue(EALIMembers.IsUseShadow, (object)value); OnChanged(); }
        }
        #endregion 
        #region Relations

        /// <summary>
        /// Gets the parent listbox.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public AdvancedListBox ParentListBox
        {
            get { return _parentListBox; }
            // Internal only. The list box sets this when the item is subscribed, and the
            // navigation code relies on it.
            internal set { _parentListBox = value; }
        }

        /// <summary>
        /// Gets if parent listbox exist.
        /// </summary>
        [Browsable(false)]
        public bool IsParentListBoxExist
        {
            get { return (_parentListBox != null); }
        }

        internal bool IsParentExist
        {
            get { return (_parent != null); }
        }

        /// <summary>
        /// Gets the parent item.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public AdvancedListItem Parent
        {
            get { return _parent; }
            internal set { _parent = value; }
        }
        #endregion
        #region Paddings

        /// <summary>
        /// Gets or sets item padding. If null - inherited.
        /// </summary>
        [Browsable(true)]
        [DefaultValue(null)]
        [NotifyParentProperty(true)]
        public Padding? Padding
        {
            get { return ReturnMemberValue<Padding?>(EALIMembers.Padding); }
            set { SetMemberValue(EALIMembers.Padding, (object)value); OnChanged(); }
        }

        /// <summary>
        /// Gets or sets item text padding. If null - inherited.
        /// </summary>
        [Browsable(true)]
        [DefaultValue(null)]
        [NotifyParentProperty(true)]
        public Padding? TextPadding
        {
            get { return ReturnMemberValue<Padding?>(EALIMembers.TextPadding); }
            set { SetMemberValue(EALIMembers.TextPadding, (object)value); OnChanged(); }
        }
        #endregion
        #region Text
        /// <summary>
        /// Get or sets whether item text in raw to left. If null - inherited.
        /// </summary>
        [Browsable(true)]
        [DefaultValue(null)]
        [NotifyParentProperty(true)]
        public bool? RightToLeft
        {
            get { return ReturnMemberValue<bool?>(EALIMembers.RightToLeft); }
            set { SetMemberValue(EALIMembers.RightToLeft, (object)value); OnChanged(); }
        }
        /// <summary>
        /// Gets or sets the horizontal alignment. If null - inherited.
        /// </summary>
        [DefaultValue(null)]
        public StringAlignment? HorizontalAlignment
        {
            get { return ReturnMemberValue<StringAlignment?>(EALIMembers.AlignHor); }
            set { SetMemberValue(EALIMembers.AlignHor, (object)value); OnChanged(); }
        }

        /// <summary>
        /// Gets or sets the vertical alignment. If null - inherited.
        /// </summary>
        [DefaultValue(null)]
        public StringAlignment? VerticalAlignment
        {
            get { return ReturnMemberValue<StringAlignment?>(EALIMembers.AlighVert); }
            set { SetMemberValue(EALIMembers.AlighVert, (object)value); OnChanged(); }
        }

        /// <summary>
        /// Gets or sets the expandable flag.
        /// </summary>
        [Browsable(true)]
        [DefaultValue(false)]
        public bool IsExpandable
        {
            // Stored as a plain flag. CanExpand, not this property, decides whether the item can
            // actually open.
            get { return ReturnMemberValue<bool>(EALIMembers.IsExpand); }
            set { SetMemberValue(EALIMembers.IsExpand, (object)value); OnChanged(); }
        }

        /// <summary>
        /// Gets or sets the editing ability flag.
        /// </summary>
        [DefaultValue(true)]
        [Browsable(true)]
        public bool IsEditable
        {
            get { return ReturnMemberValue<bool>(EALIMembers.IsEditable, true); }
            set { SetMemberValue(EALIMembers.IsEditable, (object)value); OnChanged(); }
        }
        protected internal char FirstChar
        {
            get { return _firstChar; }
        }

        /// <summary>
        /// Gets if the item is expanded (only if it can expand).
        /// </summary>
        [DefaultValue(false)]
        [Browsable(false)]
        public bool IsExpanded
        {
            // A stored true reads as false while CanExpand is false, so removing the last child
            // hides the expanded state without clearing it.
            get { return (this.CanExpand && _isExpanded); }
            internal set { _isExpanded = value; }
        }

        /// <summary>
        /// Flag. Used for draw RowNumber. If true draws, if false not draw. 
        /// </summary>
        [Browsable(true)]
        [DefaultValue(true)]
        public bool IsShowRowNumber
        {
            get { return ReturnMemberValue<bool>(EALIMembers.IsShowRowNumber, true); }
            set { SetMemberValue(EALIMembers.IsShowRowNumber, (object)value); OnChanged(); }
        }

        /// <summary>
        /// Gets or sets reject collapsing.
        /// </summary>
        [DefaultValue(true)]
        public bool CanCollapse
        {
            get
            {
                // Collapsing is allowed unless it is explicitly turned off.
                return ReturnMemberValue<bool>(EALIMembers.CanCollapse, true);
            }
            set
            {
                SetMemberValue(EALIMembers.CanCollapse, (object)value);
                // Forces the stored flag on when collapsing is forbidden. It takes effect only
                // once CanExpand is true.
                if (value == false)
                    this.IsExpanded = true;
                OnChanged();
            }
        }

        /// <summary>
        /// Gets or sets should wrap text. If null - inherited.
        /// </summary>
        [DefaultValue(false)]
        public bool? TextNoWrap
        {
            get { return ReturnMemberValue<bool?>(EALIMembers.TextNoWrap); }
            set { SetMemberValue(EALIMembers.TextNoWrap, (object)value); OnChanged(); }
        }

        /// <summary>
        /// Gets or sets texting trimming. If null - inherited.
        /// </summary>
        [DefaultValue(null)]
        public StringTrimming? TextTrimming
        {
            get { return ReturnMemberValue<StringTrimming?>(EALIMembers.TextTrimming); }
            set { SetMemberValue(EALIMembers.TextTrimming, (object)value); OnChanged(); }
        }

        #endregion

        [Browsable(false)]
        public bool CanExpand
        {
            // Either real sub items exist, or the item is still uninitialized and claims children
            // through HasChildsQuick. Reading this does not trigger Initialize.
            get { return ((_subItems != null) && (_subItems.Count > 0)) || ((this.IsInitialized == false) && this.HasChildsQuick);}
        }

        /// <summary>
        /// Gets number of sub items (Not fully recursive).
        /// </summary>
        [Browsable(false)]
        public int SubItemsCount
        {
            // The _subItems check avoids Initialize, so counting a never-touched item does not
            // raise Initializing. Once the list exists, SubItemsInternal may still run Initialize.
            get { return (_subItems != null) ? SubItemsInternal.Count : 0; }
        }

        [Browsable(false)]
        internal List<AdvancedListItem> SubItemsInternal
        {
            get
            {
                // Every access through here can run lazy initialization and raise Initializing,
                // unless the parent list box is in its own init phase.
                this.Initialize();
                return _subItems;
            }
        }
        
        internal bool EditingByParent
        {
            get { return _editingByParent; }
            set { _editingByParent = value; }
        }

        /// <summary>
        /// Gets acess to item's subitems (read-only).
        /// </summary>
        [Browsable(false)]
        public ReadOnlyCollection<AdvancedListItem> SubItems
        {
            // A new read-only wrapper is created on every call. It reflects later changes to the
            // list, but enumerating it while the list changes throws.
            get { return SubItemsInternal.AsReadOnly(); }
        }

        /// <summary>
        /// Gets the initialization flag.
        /// </summary>
        [Browsable(false)]
        public bool IsInit
        {
            // True during either kind of init. OnChanged checks this to stay silent.
            get { return _isInit || _isSafeInit; }
        }

        /// <summary>
        /// Gets or sets if second images is allowed and used.
        /// </summary>
        [DefaultValue(null)]
        public bool? AllowSecondImage
        {
            get { return ReturnMemberValue<bool?>(EALIMembers.AllowSecImage); }
            set { SetMemberValue(EALIMembers.AllowSecImage, (object)value); OnChanged(); }
        }

        /// <summary>
        /// If set to true uses custom based BASE drawing options.
        /// </summary>
        [DefaultValue(null)]
        public bool? IsSupportCustomDraw
        {
            get { return ReturnMemberValue<bool?>(EALIMembers.IsSupCustomDraw); }
            set { SetMemberValue(EALIMembers.IsSupCustomDraw, (object)value); OnChanged(); }
        }

        /// <summary>
        /// Gets or sets if post drawing is supported.
        /// </summary>
        [DefaultValue(null)]
        public bool? IsSupportPostDraw
        {
            get { return ReturnMemberValue<bool?>(EALIMembers.IsSupPostDraw); }
            set { SetMemberValue(EALIMembers.IsSupPostDraw, (object)value); OnChanged(); }
        }

        /// <summary>
        /// Gets or sets the item's text.
        /// </summary>
        [DefaultValue("")]
        public string Text
        {
            get { return _text; }
            // A null Text is allowed, and FirstChar then becomes '\0'.
            set { _text = value; UpdateFirstChar(); OnChanged(); }
        }

        /// <summary>
        /// Gets or sets the item's value.
        /// </summary>
        [DefaultValue(null)]
        public object Value
        {
            get { return _value; }
            set { _value = value; OnChanged(); }
        }

        /// <summary>
        /// Custom object for your extensions and purposes.
        /// </summary>
        [DefaultValue(null)]
        public object Tag
        {
            get { return ReturnMemberValue<object>(EALIMembers.Tag, null); }
            set { SetMemberValue(EALIMembers.Tag, value); OnChanged(); }
        }        

        #region Color
        /// <summary>
        /// Gets or sets selected color.
        /// </summary>
        [DefaultValue(null)]
        public Color? SelectedColor
        {
            get { return ReturnMemberValue<Color?>(EALIMembers.ColSel); }
            set { SetMemberValue(EALIMembers.ColSel, (object)value); OnChanged(); }
        }

        /// <summary>
        /// Gets or sets selected start color for gradient.
        /// </summary>
        [DefaultValue(null)]
        public Color? SelectedStartColor
        {
            get { return ReturnMemberValue<Color?>(EALIMembers.ColSelS); }
            set { SetMemberValue(EALIMembers.ColSelS, (object)value); OnChanged(); }
        }

        /// <summary>
        /// Gets or sets selected end color for gradient.
        /// </summary>
        [DefaultValue(null)]
        public Color? SelectedEndColor
        {
            get { return ReturnMemberValue<Color?>(EALIMembers.ColSelE); }
            set { SetMemberValue(EALIMembers.ColSelE, (object)value); OnChanged(); }
        }

        /// <summary>
        /// Gets or sets selected border color.
        /// </summary>
        [DefaultValue(null)]
        public Color? SelectedBorderColor
        {
            get { return ReturnMemberValue<Color?>(EALIMembers.ColSelB); }
            set { SetMemberValue(EALIMembers.ColSelB, (object)value); OnChanged(); }
        }

        /// <summary>
        /// Gets or sets if checkboxes should be shown near items.
        /// </summary>
        [DefaultValue(null)]
        public bool? ShowCheckBox
        {
            get { return ReturnMemberValue<bool?>(EALIMembers.ShowCheckBox); }
            set { SetMemberValue(EALIMembers.ShowCheckBox, (object)value); OnChanged(); }
        }

        /// <summary>
        /// Gets or sets font.
        /// </summary>
        [DefaultValue(null)]
        public Font Font
        {
            get { return ReturnMemberValue<Font>(EALIMembers.Font); }
            set { SetMemberValue(EALIMembers.Font, (object)value); OnChanged(); }
        }

        /// <summary>
        /// Gets or sets selected font.
        /// </summary>
        [DefaultValue(null)]
        public Font SelectedFont
        {
            get { return ReturnMemberValue<Font>(EALIMembers.FontSel); }
            set { SetMemberValue(EALIMembers.FontSel, (object)value); OnChanged(); }
        }

        /// <summary>
        /// Gets or sets pressed font.
        /// </summary>
        [DefaultValue(null)]
        public Font PressedFont
        {
            get { return ReturnMemberValue<Font>(EALIMembers.FontPres); }
            set { SetMemberValue(EALIMembers.FontPres, (object)value); OnChanged(); }
        }

        /// <summary>
        /// Gets or sets highlighted font.
        /// </summary>
        [DefaultValue(null)]
        public Font HighlightedFont
        {
            get { return ReturnMemberValue<Font>(EALIMembers.FontHigh); }
            set { SetMemberValue(EALIMembers.FontHigh, (object)value); OnChanged(); }
        }

        /// <summary>
        /// Gets or sets disabled font.
        /// </summary>
        [DefaultValue(null)]
        public Font DisabledFont
        {
            get { return ReturnMemberValue<Font>(EALIMembers.FontDis); }
            set { SetMemberValue(EALIMembers.FontDis, (object)value); OnChanged(); }
        }

        /// <summary>
        /// Gets or sets normal color (for text).
        /// </summary>
        [DefaultValue(null)]
        public Color? ForeColor
        {
            get { return ReturnMemberValue<Color?>(EALIMembers.Col); }
            set { SetMemberValue(EALIMembers.Col, (object)value); OnChanged(); }
        }

        /// <summary>
        /// Gets or sets pressed item font color.
        /// </summary>
        [DefaultValue(null)]
        public Color? PressedColor
        {
            get { return ReturnMemberValue<Color?>(EALIMembers.ColPres); }
            set { SetMemberValue(EALIMembers.ColPres, (object)value); OnChanged(); }
        }
        /// <summary>
        /// Gets or sets pressed item start gradient color.
        /// </summary>
        [DefaultValue(null)]
        public Color? PressedStartColor
        {
            get { return ReturnMemberValue<Color?>(EALIMembers.ColPresS); }
            set { SetMemberValue(EALIMembers.ColPresS, (object)value); OnChanged(); }
        }
        /// <summary>
        /// Gets or sets pressed item end gradient color.
        /// </summary>
        [DefaultValue(null)]
        public Color? PressedEndColor
        {
            get { return ReturnMemberValue<Color?>(EALIMembers.ColPresE); }
            set { SetMemberValue(EALIMembers.ColPresE, (object)value); OnChanged(); }
        }
        /// <summary>
        /// Gets or sets pressed item border color.
        /// </summary>
        [DefaultValue(null)]
        public Color? PressedBorderColor
        {
            get { return ReturnMemberValue<Color?>(EALIMembers.ColPresB); }
            set { SetMemberValue(EALIMembers.ColPresB, (object)value); OnChanged(); }
        }
        /// <summary>
        /// Gets or sets "under mouse" item color.
        /// </summary>
        [DefaultValue(null)]
        public Color? HighlightedColor
        {
            get { return ReturnMemberValue<Color?>(EALIMembers.ColHigh); }
            set { SetMemberValue(EALIMembers.ColHigh, (object)value); OnChanged(); }
        }

        /// <summary>
        /// Gets or sets "under mouse" item start color for gradient
        /// </summary>
        [DefaultValue(null)]
        public Color? HighlightedStartColor
        {
            get { return ReturnMemberValue<Color?>(EALIMembers.ColHighS); }
            set { SetMemberValue(EALIMembers.ColHighS, (object)value); OnChanged(); }
        }
        /// <summary>
        /// Gets or sets "under mouse" item end color for gradient.
        /// </summary>
        [DefaultValue(null)]
        public Color? HighlightedEndColor
        {
            get { return ReturnMemberValue<Color?>(EALIMembers.ColHighE); }
            set { SetMemberValue(EALIMembers.ColHighE, (object)value); OnChanged(); }
        }
        /// <summary>
        /// Gets or sets "under mouse" item border color.
        /// </summary>
        [DefaultValue(null)]
        public Color? HighlightedBorderColor
        {
            get { return ReturnMemberValue<Color?>(EALIMembers.ColHighB); }
            set { SetMemberValue(EALIMembers.ColHighB, (object)value); OnChanged(); }
        }
        /// <summary>
        /// Gets or sets item normal start color for gradient.
        /// </summary>
        [DefaultValue(null)]
        public Color? NormalStartColor
        {
            get { return ReturnMemberValue<Color?>(EALIMembers.ColNormS); }
            set { SetMemberValue(EALIMembers.ColNormS, (object)value); OnChanged(); }
        }
        /// <summary>
        /// Gets or sets item normal end color for gradient.
        /// </summary>
        [DefaultValue(null)]
        public Color? NormalEndColor
        {
            get { return ReturnMemberValue<Color?>(EALIMembers.ColNormE); }
            set { SetMemberValue(EALIMembers.ColNormE, (object)value); OnChanged(); }
        }
        /// <summary>
        /// Gets or sets item editing start color for gradient.
        /// </summary>
        [DefaultValue(null)]
        public Color? EditStartColor
        {
            get { return ReturnMemberValue<Color?>(EALIMembers.ColEditS); }
            set { SetMemberValue(EALIMembers.ColEditS, (object)value); OnChanged(); }
        }
        /// <summary>
        /// Gets or sets item editing end color for gradient.
        /// </summary>
        [DefaultValue(null)]
        public Color? EditEndColor
        {
            get { return ReturnMemberValue<Color?>(EALIMembers.ColEditE); }
            set { SetMemberValue(EALIMembers.ColEditE, (object)value); OnChanged(); }
        }
        /// <summary>
        /// Gets or sets item normal border.
        /// </summary>
        [DefaultValue(null)]
        public Color? NormalBorderColor
        {
            get { return ReturnMemberValue<Color?>(EALIMembers.ColNormB); }
            set { SetMemberValue(EALIMembers.ColNormB, (object)value); OnChanged(); }
        }
        /// <summary>
        /// Gets or sets disabled for this item color.
        /// </summary>
        [DefaultValue(null)]
        public Color? DisabledColor
        {
            get { return ReturnMemberValue<Color?>(EALIMembers.ColDis); }
            set { SetMemberValue(EALIMembers.ColDis, (object)value); OnChanged(); }
        }
        #endregion
        #endregion

        /// <summary>
        /// Gets or sets if the item is selected.
        /// </summary>
        [DefaultValue(false)]
        public bool Selected
        {
            get { return _selected; }
            set
            {
                // A non-selectable item ignores both selecting and deselecting, before any event
                // is raised.
                if (!IsSelectable)
                    return;
                CancelEventArgs args = new CancelEventArgs();
                OnSelectedChanging(args);
                if (!args.Cancel)
                {
                    // In One mode the previous selection is cleared by writing its field directly
                    // inside safe init, so it raises no SelectedChanged or Changed events of its
                    // own.
                    if (value && (_parentListBox != null))
                    {
                        // In None mode the method returns after SelectedChanging has already
                        // fired, so handlers can see a change that never happens.
                        if (_parentListBox.SelectionMode == SelectionMode.None)
                            return;
                        if (_parentListBox.SelectionMode == SelectionMode.One)
                        {
                            if (_parentListBox.SelectedItemsExist && !_parentListBox.SelectedItem.Equals(this))
                            {
                                _parentListBox.BeginSafeInit();
                                _parentListBox.SelectedItem._selected = false;
                                _parentListBox.EndSafeInit();
                            }
                        }
                    }
                    _selected = value;
                    // LastActiveItem is not updated while the parent is editing the item, so
                    // programmatic selection during editing does not move the active item.
                    if (!EditingByParent && value && (_parentListBox != null))
                    {
                        _parentListBox.LastActiveItem = this;
                    }
                    OnSelectedChanged();
                    OnChanged();
                }
            }
        }

        public int Level
        {
            get
            {
                int result = 0;
                if (IsParentExist)
                {
                    // Recursive. Top-level items are 0, their children 1, and so on.
                    result = _parent.Level + 1;
                }
                return result;
            }
        }

        [Browsable(false)]
        internal int RelativeVisibleIndex
        {
            get
            {
                int result = 0;
                if (IsParentExist)
                {
                    // Counts visible rows before this item among its siblings. Each earlier
                    // sibling contributes 1 plus its visible descendants. Example: siblings A
                    // (expanded, 2 visible children) and B put C at 0+(2+1)+(0+1)=4.
                    int relativeIndex = this.RelativeIndex;
                    if (relativeIndex == -1)
                    {
                        // Thrown when the Parent link and the parent's list disagree.
                        throw new WarningException("Possible wrong behavior. Usually if AdvancedListItem has Parent, Parent should have this AdvancedListItem in it's SubItems");
                    }
                    for (int i = 0; i < relativeIndex; i++)
                    {
                        result += Parent.SubItemsInternal[i].GetVisibleSubItemsCountFullyRecursive();
                        result++;
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Gets index relative to Parent or if not exist [if possible] to ParentListBox.
        /// </summary>
        [Browsable(false)]
        public int RelativeIndex
        {
            get
            {
                int result = 0;
                if (IsParentExist)
                {
                    // Parent first, then the list box's top-level list. An orphan item with no
                    // list box returns 0.
                    result = Parent.IndexOfSubItem(this);
                    if (result == -1)
                    {
                        throw new WarningException("Possible wrong behavior. Usually if AdvancedListItem has ParentListBox and hasn't Parent, it means that this item is top and accordingly exist in ParentListBox._items.");
                    }
                }
                else if (IsParentListBoxExist)
                {
                    result = ParentListBox._items.IndexOf(this);
                    if (result == -1)
                    {
                        throw new WarningException("Possible wrong behavior. Usually if AdvancedListItem has ParentListBox and hasn't Parent, it means that this item is top and accordingly exist in ParentListBox._items.");
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Gets index-like position in tree depending on other VISIBLE items ONLY. Not fully recurosive.
        /// Be careful, it's a O(N^2) operation and is quite slow. 
        /// </summary>
        [Browsable(false)]
        public int TreeVisibleIndex
        {
            get
            {
                int result = 0;
                if (IsParentExist)
                {
                    // Position = the parent's row + 1 + the visible rows before this item under
                    // the same parent. The recursion up the chain plus the sibling scans give the
                    // quadratic cost.
                    result = this.RelativeVisibleIndex + Parent.TreeVisibleIndex + 1;
                }
                else if (IsParentListBoxExist)
                {
                    int Index = ParentListBox._items.IndexOf(this);
                    for (int i = 0; i < Index; i++)
                    {
                        result += ParentListBox._items[i].GetVisibleSubItemsCountFullyRecursive();
                        result++;
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Gets index-like position in tree depending on other ALL items ONLY. Fully recurosive.
        /// Be careful, it's a O(N^2) operation and is quite slow.
        /// </summary>
        [Browsable(false)]
        public int TreeIndex
        {
            get
            {
                int result = 0;
                if (IsParentExist)
                {
                    // Same as TreeVisibleIndex, but it counts every descendant whether or not it
                    // is expanded.
                    result = Parent.TreeIndex;
                    result++;
                    int Index = Parent.IndexOfSubItem(this);
                    for (int i = 0; i < Index; i++)
                    {
                        int allSubItems = Parent.SubItemsInternal[i].GetAllSubItemsCountFullyRecursive();
                        result += allSubItems;
                        result++;
                    }
                }
                else if (IsParentListBoxExist)
                {
                    int Index = ParentListBox._items.IndexOf(this);
                    for (int i = 0; i < Index; i++)
                    {
                        int allSubItems = ParentListBox._items[i].GetAllSubItemsCountFullyRecursive();
                        result += allSubItems;
                        result++;
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Flag shows is current item visible or not.
        /// </summary>
        [Browsable(false)]
        public bool IsVisible
        {
            get
            {
                if (IsParentExist)
                {
                    // An item is shown only if every ancestor is expanded. An item without a list
                    // box is never visible.
                    if (!_parent.IsExpanded)
                        return false;
                    return _parent.IsVisible;
                }
                if (!IsParentListBoxExist)
                    return false;
                return true;
            }
        }

        /// <summary>
        /// Finds the first sub item by value.
        /// </summary>
        /// <param name="value">The supposed item value.</param>
        /// <returns>Found item or null</returns>
        public AdvancedListItem FindByValue(object value)
        {
            // Searches direct children only, not deeper levels.
            if (!this.CanExpand)
                return null;

            List<AdvancedListItem> foundItems = this.SubItemsInternal.FindAll(
                delegate(AdvancedListItem currentItem)
                {
                    // Compares references with ==. A boxed value type never matches a separately
                    // boxed equal value.
                    return (currentItem.Value == value);
                });
            if (foundItems.Count == 0)
                return null;
            return foundItems[0];
        }

        /// <summary>
        /// Gets the next visible item.
        /// </summary>
        /// <returns>Null if not exist.</returns>
        public AdvancedListItem GetNextVisibleItem()
        {
            // Depth-first order: first child if open, otherwise the next sibling, otherwise the
            // nearest ancestor's next sibling.
            if (this.IsExpanded && this.SubItemsCount > 0)
            {
                return SubItemsInternal[0];
            }
            AdvancedListItem result = GetNextSameLevelVisibleItem();
            if (result != null)
            {
                return result;
            }
            else
            {
                AdvancedListItem Items = this;
                while ((result == null) && Items.IsParentExist)
                {
                    result = Items.Parent.GetNextSameLevelVisibleItem();
                    Items = Items.Parent;
                }
            }
            return result;
        }
        public AdvancedListItem GetNextItem()
        {
            // Unlike the visible variant, this descends into children whether or not the item is
            // expanded.
            if (CanExpand)
            {
                return SubItems[0];
            }

            AdvancedListItem result = GetNextSameLevelItem();
            if (result != null)
            {
                return result;
            }
            else
            {
                AdvancedListItem Items = this;
                while ((result == null) && Items.IsParentExist)
                {
                    result = Items.Parent.GetNextSameLevelItem();
                    Items = Items.Parent;
                }
            }
            return result;
        }
        /// <summary>
        /// Gets the prev item or its parent (if current item is first on its level).
        /// </summary>
        /// <returns>Null if not exist.</returns>
        public AdvancedListItem GetPrevItem()
        {
            AdvancedListItem result = GetPrevSameLevelItem();
            if (result == null)
            {
                if (IsParentExist)
                    return Parent;
                else
                    return null;
            }
            // Goes one level into the last child only, not all the way down to the deepest last
            // descendant.
            if (result.CanExpand)
            {
                result = result.SubItems[result.SubItems.Count-1];
                return result;
            }
            return result;
        }
        /// <summary>
        /// Gets the prev visible item.
        /// </summary>
        /// <returns></returns>
        public AdvancedListItem GetPrevVisibleItem()
        {
            AdvancedListItem result = GetPrevSameLevelVisibleItem();
            if (result == null)
            {
                if (IsParentExist)
                {
                    if (Parent.IsVisible)
                    {
                        return Parent;
                    }
                    else
                    {
                        return Parent.GetPrevVisibleItem();
                    }
                }
                else
                {
                    return null;
                }
            }
            // Descends to the deepest last expanded descendant, which is the row drawn just above
            // this one.
            while (result.IsExpanded)
            {
                result = result.SubItemsInternal[result.SubItemsInternal.Count - 1];
            }
            return result;
        }
        /// <summary>
        /// Gets the next same level visible item.
        /// </summary>
        /// <returns>Null if not exist.</returns>
        public AdvancedListItem GetNextSameLevelVisibleItem()
        {
            if (IsParentExist)
            {
                // Siblings of a hidden branch are treated as having no visible neighbours.
                if (Parent.IsVisible)
                {
                    List<AdvancedListItem> items = this.Parent.SubItemsInternal;
                    int index = items.IndexOf(this);
                    index++;
                    if (index < items.Count)
                    {
                        return items[index];
                    }
                }
                return null;
            }
            else
                if (IsParentListBoxExist)
                {
                    int index = ParentListBox._items.IndexOf(this);
                    index++;
                    if (index < ParentListBox._items.Count)
                    {
                        return ParentListBox._items[index];
                    }
                    return null;
                }
                else
                    return null;
        }
        public AdvancedListItem GetPrevSameLevelVisibleItem()
        {
            if (IsParentExist)
            {
                if (Parent.IsVisible)
                {
                    List<AdvancedListItem> items = this.Parent.SubItemsInternal;
                    int index = items.IndexOf(this);
                    index--;
                    if (index >= 0)
                    {
                        return items[index];
                    }
                }
                return null;
            }
            else
                if (IsParentListBoxExist)
                {
                    int index = ParentListBox._items.IndexOf(this);
                    index--;
                    if (index >= 0)
                    {
                        return ParentListBox._items[index];
                    }
                    return null;
                }
                else
                    return null;
        }

        /// <summary>
        /// Gets the next same level item.
        /// </summary>
        /// <returns>Null if not exist.</returns>
        internal AdvancedListItem GetNextSameLevelItem()
        {
            if (IsParentExist)
            {
                if (Parent.CanExpand)
                {
                    int index = Parent.SubItemsInternal.IndexOf(this);
                    index++;
                    if (index < Parent.SubItemsCount)
                    {
                        return Parent.SubItemsInternal[index];
                    }
                }
                return null;
            }
            else
                if (IsParentListBoxExist)
                {
                    int index = ParentListBox._items.IndexOf(this);
                    index++;
                    if (index < ParentListBox._items.Count)
                    {
                        return ParentListBox._items[index];
                    }
                    return null;
                }
                else
                    return null;
        }

        internal AdvancedListItem GetPrevSameLevelItem()
        {
            if (IsParentExist)
            {
                if (Parent.CanExpand)
                {
                    int index = Parent.SubItemsInternal.IndexOf(this);
                    index--;
                    if (index >= 0)
                    {
                        return Parent.SubItemsInternal[index];
                    }
                }
                return null;
            }
            else
                if (IsParentListBoxExist)
                {
                    int index = ParentListBox._items.IndexOf(this);
                    index--;
                    if (index >= 0)
                    {
                        return ParentListBox._items[index];
                    }
                    return null;
                }
                else
                    return null;
        }
        /// <summary>
        /// Just IsVisible . Exist for more comfortable using.
        /// </summary>
        /// <param name="subItem"></param>
        /// <returns></returns>
        protected static bool PredicateIsVisible(AdvancedListItem subItem)
        {
            return subItem.IsVisible;
        }

        /// <summary>
        /// Adds item to sub items [and to listbox].
        /// </summary>
        /// <param name="newItem">The new item for updation.</param>
        public void AddSubItem(AdvancedListItem newItem)
        {
            this.AddSubItemsRange(new AdvancedListItem[] { newItem });
        }

        public void AddSubItemsRange(IEnumerable<AdvancedListItem> newItems)
        {
            // The items are added to the list first, so CheckOldRelations and AddToParentListBox
            // see this item as their parent. newItems is enumerated twice, so a one-shot sequence
            // would be initialized empty.
            this.SubItemsInternal.AddRange(newItems);
            foreach (AdvancedListItem NewItem in newItems)
            {
                InitializeNewItem(NewItem);
            }
        }

        private void InitializeNewItem(AdvancedListItem newItem)
        {
            // BeginInit suppresses Changed on the new item while its links are rewired.
            newItem.BeginInit();
            CheckOldRelations(newItem);
            // The previous parent's list is not updated here. Moving an item without removing it
            // first leaves it in two lists.
            newItem._parent = this;
            if (this.IsParentListBoxExist)
            {
                AddToParentListBox(newItem);
            }
            newItem.EndInit();
        }

        private void AddToParentListBox(AdvancedListItem item)
        {
            // Registers the whole subtree with the list box, parent first and then children.
            this.ParentListBox.AddSubItem(item);
            if (item.CanExpand)
            {
                foreach (AdvancedListItem SubItem in item.SubItemsInternal)
                {
                    AddToParentListBox(SubItem);
                }
            }
        }
        
        private void CheckOldRelations(AdvancedListItem item)
        {
            if (this.IsParentListBoxExist)
            {
                if (item.ParentListBox != null)
                {
                    if (item.ParentListBox != this.ParentListBox)
                    {
                        // An item from another list box is unsubscribed but is not subscribed to
                        // this one.
                        item.ParentListBox.UnSubscribeItem(item);
                    }
                }
                else
                {
                    this.ParentListBox.SubscribeItem(item);
                }
            }
            // Recurses over the item's already loaded children only, so lazy loading is not
            // triggered.
            if (item._subItems != null)
            {
                foreach (AdvancedListItem SubItem in item._subItems)
                {
                    CheckOldRelations(SubItem);
                }
            }
        }
        /// <summary>
        /// Soft removing. Only from parent item, not from parent listbox.
        /// </summary>
        /// <param name="item">The item which is necessary for removing</param>
        /// <returns>true on success</returns>
        internal bool RemoveSubItemSoft(AdvancedListItem item)
        {
            // The parent link is cleared even if the item is not in this list.
            item._parent = null;
            return this.SubItemsInternal.Remove(item);
        }

        /// <summary>
        /// Removes one item (head only).
        /// </summary>
        /// <param name="item">The item which is necessary for removing</param>
        /// <returns>true on success</returns>
        public bool RemoveSubItem(AdvancedListItem item)
        {
            bool result = false;
            // The Contains check makes removing a non-child a no-op that returns false.
            if ((this.CanExpand) && (this.SubItemsInternal.Contains(item)))
            {
                RemoveSubItemSoft(item);
                if (!this.IsParentListBoxExist)
                    result = true;
                else
                    result = ParentListBox.RemoveSubItemWithChilds(item);
            }
            return result;
        }

        /// <summary>
        /// Removes sub items (head only).
        /// </summary>
        /// <param name="items">The items which are necessary for removing</param>
        /// <returns>true on success</returns>
        public bool RemoveSubItems(IEnumerable<AdvancedListItem> items)
        {
            // Returns false if any single removal fails. The rest are still attempted.
            bool result = true;
            this.BeginInit();
            foreach (AdvancedListItem item in items)
            {
                if (!RemoveSubItem(item))
                    result = false;
            }
            this.EndInit();
            return result;
        }
        /// <summary>
        /// Removes the sub item at the specified index.
        /// </summary>
        /// <param name="index">The index of the sub item.</param>
        public void RemoveSubItemAt(int index)
        {
            if (CanExpand)
                RemoveSubItem(SubItems[index]);
        }
        /// <summary>
        /// Clears sub items (head only).
        /// </summary>
        public void SubItemsClear()
        {
            if (this.CanExpand)
            {
                // A snapshot of the sub items is enumerated, so removing items does not disturb
                // the enumeration. The final Clear empties whatever is left.
                this.RemoveSubItems(new List<AdvancedListItem>(SubItemsInternal));
                this.SubItemsInternal.Clear();
            }
        }
        /// <summary>
        /// Bridge to this.SubItems[index] or null.
        /// </summary>
        /// <param name="index"></param>
        public AdvancedListItem GetSubItem(int index)
        {
            if (CanExpand)
            {
                return this.SubItemsInternal[index];
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Checks if the sub items contains supposed item.
        /// </summary>
        /// <param name="item">Supposed item.</param>
        /// <returns>true on success</returns>
        public bool ContainsSubItem(AdvancedListItem item)
        {
            return ((this.CanExpand) && (this.SubItemsInternal.Contains(item)));
        }
        public int IndexOfSubItem(AdvancedListItem item)
        {
            return this.SubItemsInternal.IndexOf(item);
        }
        public void InsertSubItem(int index, AdvancedListItem item)
        {
                // No CanExpand check, so this also works on an empty item.
                this.SubItemsInternal.Insert(index, item);
                InitializeNewItem(item);
        }

        public void InsertSubItemsRange(int index, IEnumerable<AdvancedListItem> newItems)
        {
            this.SubItemsInternal.InsertRange(index, newItems);
            foreach (AdvancedListItem NewItem in newItems)
            {
                InitializeNewItem(NewItem);
            }
        }

        /// <summary>
        /// Recursively gets all subitems count.
        /// </summary>
        /// <returns>Subitems count.</returns>
        public int GetAllSubItemsCountFullyRecursive()
        {
            int result = 0;
            if (this.CanExpand)
            {
                // Counts all descendants, excluding this item. Example: 2 children with 3
                // grandchildren in total gives 5.
                result = this.SubItemsCount;
                foreach (AdvancedListItem SubItem in this.SubItemsInternal)
                {
                    result += SubItem.GetAllSubItemsCountFullyRecursive();
                }
            }
            return result;
        }

        /// <summary>
        /// Recursively gets all subitems.
        /// </summary>
        /// <returns>Subitems.</returns>
        public List<AdvancedListItem> GetAllSubItemsFullyRecursive()
        {
            if (this.CanExpand)
            {
                // Returns null for a leaf, not an empty list. Order: direct children first, then
                // each child's subtree.
                List<AdvancedListItem> result = this.SubItemsInternal;
                List<AdvancedListItem> subItems = new List<AdvancedListItem>(result);
                foreach (AdvancedListItem SubItem in result)
                {
                    List<AdvancedListItem> temp = SubItem.GetAllSubItemsFullyRecursive();
                    if (temp != null)
                    {
                        subItems.AddRange(temp);
                    }
                }
                return subItems;
            }
            return null;
        }
     
        /// <summary>
        /// Recursively gets count of subitems satisfy the given requirements.
        /// </summary>
        /// <param name="match">The delegate that defines the conditions an item must satisfy to be counted.</param>
        /// <returns>Count.</returns>
        public int GetAllSubItemsCountFullyRecursive(Predicate<AdvancedListItem> match)
        {

            int result = 0;
            if (this.CanExpand)
            {
                List<AdvancedListItem> items = this.SubItemsInternal;
                // Matches are counted per level, then the recursion adds deeper matches.
                result = Algorithms.CountWhere(items, match);
                foreach (AdvancedListItem SubItem in items)
                {
                    result += SubItem.GetAllSubItemsCountFullyRecursive(match);
                }
            }
            return result;
        }

        /// <summary>
        /// Recursively gets all visible subitems count (if parents and current items are visible and expanded).
        /// </summary>
        /// <returns>Subitems count.</returns>
        public int GetVisibleSubItemsCountFullyRecursive()
        {
            int result = 0;
            // Children of a collapsed item are not counted even if they are expanded themselves.
            if (this.IsExpanded)
            {
                result += this.SubItemsCount;
                foreach (AdvancedListItem SubItem in this.SubItemsInternal)
                {
                    result += SubItem.GetVisibleSubItemsCountFullyRecursive();
                }
            }
            return result;
        }

        internal AdvancedListItem GetVisibleItem(int relationIndex)
        {
            int NewCounter = 0;
            // relationIndex is 0-based over the visible rows below this item. Example: child A
            // with 2 visible rows, then B. Index 0 is A, indexes 1 and 2 are A's rows, index 3 is
            // B.
            foreach (AdvancedListItem Child in GetVisibleSubItems())
            {
                if (NewCounter == relationIndex)
                    return Child;

                NewCounter++;
                int ChildSubCount = Child.GetVisibleSubItemsCountFullyRecursive();
                if (ChildSubCount > 0)
                {
                    if (NewCounter + ChildSubCount > relationIndex)
                    {
                        int newRelationIndex = relationIndex - NewCounter;
                        return Child.GetVisibleItem(newRelationIndex);
                    }
                    else
                        NewCounter += ChildSubCount;
                }
            }
            return null;
        }

        /// <summary>
        /// Return visible sub items only. If current item is not visible and/or not expanded return empty.
        /// </summary>
        /// <returns>Empty for non-expanded item.</returns>
        public ReadOnlyCollection<AdvancedListItem> GetVisibleSubItems()
        {
            if (this.IsVisible && this.IsExpanded)
            {
                return this.SubItems;
            }
            return (new List<AdvancedListItem>()).AsReadOnly();
        }

        /// <summary>
        /// Updates _firstChar;
        /// </summary>
        private void UpdateFirstChar()
        {
            // Lowercased invariantly so that type-ahead matching does not depend on the current
            // culture.
            if (!string.IsNullOrEmpty(Text))
                _firstChar = char.ToLower(Text[0], CultureInfo.InvariantCulture);
            else
                _firstChar = '\0';
        }

        /// <summary>
        /// Makes action recoursively for each subitem.
        /// </summary>
        /// <param name="action">The action on each subitem.</param>
        public void ForEachSubItemRecoursively(Action<AdvancedListItem> action)
        {
            // Pre-order traversal. The action must not change the list being enumerated.
            if (this.CanExpand)
            {
                foreach (AdvancedListItem SubItem in this.SubItemsInternal)
                {
                    action(SubItem);
                    SubItem.ForEachSubItemRecoursively(action);
                }
            }
        }

        #region Methods
        /// <summary>
        /// Makes expanding if allowed.
        /// </summary>
        public void Expand()
        {
            AdvancedListNodeStateCancelEventArgs canceblArgs = new AdvancedListNodeStateCancelEventArgs(this, ENodeOperationType.Expanding);
            OnExpandStateChanging(canceblArgs);
            if (!canceblArgs.Cancel)
            {
                // Setting the flag on a leaf has no visible effect until children appear.
                this.IsExpanded = true;
                OnExpandStateChanged(new AdvancedListNodeStateEventArgs(this, ENodeOperationType.Expanding));
            }
        }
        /// <summary>
        /// Makes collapsing if allowed.
        /// </summary>
        public void Collapse()
        {
            if (this.CanCollapse)
            {
                AdvancedListNodeStateCancelEventArgs canceblArgs = new AdvancedListNodeStateCancelEventArgs(this, ENodeOperationType.Collapsing);
                OnExpandStateChanging(canceblArgs);
                if (!canceblArgs.Cancel)
                {
                    this.IsExpanded = false;
                    OnExpandStateChanged(new AdvancedListNodeStateEventArgs(this, ENodeOperationType.Collapsing));
                    // Selections inside the collapsed branch are cleared. If nothing is left
                    // selected, this item takes the selection so the control is never left without
                    // one.
                    if (IsParentListBoxExist)
                    {
                        ParentListBox.BeginSafeInit();
                        this.ForEachSubItemRecoursively(delegate(AdvancedListItem Item)
                            {
                                if (Item.Selected)
                                    Item.Selected = false;
                            }
                            );
                        if (ParentListBox.SelectedItemsCount == 0)
                        {
                            this.Selected = true;
                        }
                        ParentListBox.EndSafeInit();
                    }
                }
            }
        }
        /// <summary>
        /// In one operation Collapse/Expand.
        /// </summary>
        public void Toggle()
        {
            if (this.IsExpanded)
            {
                this.Collapse();
            }
            else
            {
                this.Expand();
            }
        }
        /// <summary>
        /// Initialize processing
        /// </summary>
        public void Initialize()
        {
            if (_subItems == null)
                _subItems = new List<AdvancedListItem>(0);
            // Loading runs once, and not while the list box is in its own init phase.
            // IsInitialized is set before OnInitializing, so adding children inside the handler
            // does not re-enter it.
            if ((!IsInitialized) && ((ParentListBox == null) || (!ParentListBox.IsInit)))
            {
                this.BeginSafeInit();
                IsInitialized = true;
                OnInitializing();
                this.EndSafeInit();
            }
        }
        /// <summary>
        /// Invokes a item select operation
        /// </summary>
        public void Select()
        {
            Select(false, false);
        }
        /// <summary>
        /// Invokes a item select operation
        /// </summary>
        /// <param name="ensureVisible">If the item should be visible</param>
        public void Select(bool ensureVisible)
        {
            Select(false, ensureVisible);
        }
        /// <summary>
        /// Invokes a item select operation
        /// </summary>
        /// <param name="resetOldSelection">If reset old selected items</param>
        /// <param name="ensureVisible">If the item should be visible</param>
        public void Select(bool resetOldSelection, bool ensureVisible)
        {
            // Safe init brackets the selection changes so the list box does not react to each
            // intermediate step.
            if (IsParentListBoxExist)
                ParentListBox.BeginSafeInit();
            if (resetOldSelection)
            {
                if (IsParentListBoxExist)
                    ParentListBox.ClearSelection();
                else
                    if (CanExpand)
                    {
                        this.ForEachSubItemRecoursively(delegate(AdvancedListItem Item)
                        {
                            if (Item.Selected)
                                Item.Selected = false;
                        }
                        );
                    }
            }
            if (this.Selected == false)
                this.Selected = true;
            if (IsParentListBoxExist)
                ParentListBox.EndSafeInit();
            if (ensureVisible)
            {
                this.EnsureVisible();
            }
        }
        /// <summary>
        /// Invokes repainting.
        /// </summary>
        public void Invalidate()
        {
            OnChanged();
        }
        /// <summary>
        /// Makes the item visible (auto expanding-possible and auto scroll).
        /// </summary>
        public void EnsureVisible()
        {
            if (IsParentListBoxExist)
                ParentListBox.EnsureVisible(this);
            else
                EnsureExpandedAllParents();
        }
        /// <summary>
        /// Item's secondary internal method. Expands all parents of the item.
        /// </summary>
        /// <returns></returns>
        internal bool EnsureExpandedAllParents()
        {
            if (this.IsVisible)
            {
                return true;
            }
            else if (IsParentExist)
            {
                // Writes the flag directly, with no Expanding events. It always returns false
                // after the change even though the item is now visible.
                Parent.IsExpanded = true;
                Parent.EnsureExpandedAllParents();
            }
            return false;
        }
        /// <summary>
        /// Sets image according to own aligning and size ideal.
        /// </summary>
        /// <param name="image"></param>
        public void SetImage(Image image)
        {
            this.Image = GetZoomedImage(image);
        }
        /// <summary>
        /// Sets second image according to own aligning and size ideal.
        /// </summary>
        /// <param name="image"></param>
        public void SetImageSecond(Image image)
        {
            this.SecondImage = GetZoomedImage(image);
        }
        Image GetZoomedImage(Image image)
        {
            if (IsParentListBoxExist)
            {
                Padding padding = (this.Padding != null) ? (Padding)this.Padding : ParentListBox.ItemPadding;
                // The image is fitted into a square whose side is the row height minus the
                // vertical padding. Example: ItemHeight 24 and padding 2+2 give 20x20.
                int availableHeight = ParentListBox.ItemHeight - padding.Vertical;
                if ((availableHeight < image.Width) || (availableHeight < image.Height))
                {
                    SizeF newSize = AdvancedListBox.GetZoomedSize(image.Size, new Size(availableHeight, availableHeight));
                    // Returns a new bitmap, and the image that was passed in is not disposed. With
                    // ImageOwner true, the item disposes the copy.
                    Bitmap newImage = new Bitmap((int)newSize.Width, (int)newSize.Height);
                    using (Graphics g = Graphics.FromImage(newImage))
                    {
                        QualityManager.PrepareGraphics(g);
                        g.DrawImage(image, new RectangleF(PointF.Empty, newSize));
                    }
                    return newImage;
                }
            }
            return image;
        }

        #region Inits
        public void BeginInit()
        {
            _isInit = true;
        }

        public void EndInit()
        {
            _isInit = false;
        }
        /// <summary>
        /// Used just not to affect on Initialized flag.
        /// </summary>
        public void BeginSafeInit()
        {
            _isSafeInit = true;
        }
        /// <summary>
        /// Used just not to affect on Initialized flag.
        /// </summary>
        public void EndSafeInit()
        {
            _isSafeInit = false;
        }
        #endregion
        #endregion

        #region Events
        internal event EventHandler SelectedChanged;
        internal event EventHandler<CancelEventArgs> SelectedChanging;
        internal event EventHandler CheckedChanged;
        internal event EventHandler<CancelEventArgs> CheckedChanging;
        protected virtual void OnCheckedChanging(CancelEventArgs args)
        {
            if (CheckedChanging != null)
                CheckedChanging(this, args);
        }
        protected virtual void OnCheckedChanged()
        {
            if (CheckedChanged != null)
                CheckedChanged(this, EventArgs.Empty);
        }
        protected virtual void OnSelectedChanging(CancelEventArgs e)
        {
            if (SelectedChanging != null)
            {
                SelectedChanging(this, e);
            }
        }
        protected virtual void OnSelectedChanged()
        {
            if (SelectedChanged != null)
            {
                SelectedChanged(this, EventArgs.Empty);
            }
        }
        internal event EventHandler<AdvancedListNodeStateEventArgs> ExpandStateChanged;
        internal event EventHandler<AdvancedListNodeStateCancelEventArgs> ExpandStateChanging;
        protected void OnExpandStateChanging(AdvancedListNodeStateCancelEventArgs args)
        {
            if (ExpandStateChanging != null)
                ExpandStateChanging(this, args);
        }
        protected void OnExpandStateChanged(AdvancedListNodeStateEventArgs args)
        {
            if (ExpandStateChanged != null)
                ExpandStateChanged(this, args);
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        internal event EventHandler Changed;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        internal event EventHandler Initializing;
        protected virtual void OnInitializing()
        {
            if (Initializing != null)
                Initializing(this, EventArgs.Empty);
        }
        protected virtual void OnChanged()
        {
            // Changed is suppressed during both init kinds.
            if ((!IsInit) && (Changed != null))
            {
                Changed(this, EventArgs.Empty);
            }
        }
        #endregion

        /// <summary>
        /// Gets or creates and returns if not exists. To save storage memory.
        /// </summary>
        /// <typeparam name="T">Certain type of the member.</typeparam>
        /// <param name="name">The name of the member.</param>
        /// <returns>The value or a default value.</returns>
        internal T GetOrCreateMemberValue<T>(EALIMembers name) 
        {
            T result;
            if (CheckMemberValueExist(name))
                result = (T)_members[name];
            else
            {
                result = default(T);
                if (_members == null)
                    _members = new Dictionary<EALIMembers, object>();
                // Stores the default value, so the key exists afterwards and later reads return
                // the stored default.
                _members.Add(name, result);
            }
            return result;
        }

        internal T ReturnMemberValue<T>(EALIMembers name)
        {//T defaultValue instead of default(T) if used in get accesssors to avoid denormalization
            return ReturnMemberValue(name, default(T));
        }

        internal T ReturnMemberValue<T>(EALIMembers name, T defaultValue)
        {//T defaultValue instead of default(T) if used in get accesssors to avoid denormalization
            T result;
            if (CheckMemberValueExist(name))
                result = (T)_members[name];
            else
                result = defaultValue;
            return result;
        }
        internal void SetMemberValue(EALIMembers name, object value)
        {
            if (CheckMemberValueExist(name))
                _members[name] = value;
            else
            {
                if (_members == null)
                    _members = new Dictionary<EALIMembers, object>();
                _members.Add(name, value);
            }
        }
        internal T GetMemberValue<T>(EALIMembers name)
        {
            if (CheckMemberValueExist(name))
                return (T)_members[name];
            // Unlike ReturnMemberValue, a missing key is an error here.
            throw new IndexOutOfRangeException("Dictionary _members doesn't have value with key: " + name);
        }
        internal bool CheckMemberValueExist(EALIMembers name)
        {
            if (_members == null) return false;
            return _members.ContainsKey(name);
        }
        #region Debug
        /// <summary>
        /// Returns item's text.
        /// </summary>
        /// <returns>Item's text.</returns>
        public override string ToString()
        {
            return Text;
        }
        /// <summary>
        /// Checks if the specified item is a parent for the current item.
        /// </summary>
        /// <param name="supposedParentItem">The item to determine if it's a parent for the current item.</param>
        /// <returns>true if the specified item is a parent for the current item, otherwise false.</returns>
        public bool HasAsParent(AdvancedListItem supposedParentItem)
        {
            bool result = false;
            // Only ancestors that currently have children count. Walks up until it finds a match
            // or reaches the root.
            if (supposedParentItem.CanExpand && this.IsParentExist)
            {
                if (this.Parent == supposedParentItem)
                {
                    result = true;
                }
                else
                {
                    return Parent.HasAsParent(supposedParentItem);
                }
            }
            return result;
        }
        /// <summary>
        /// Checks if the specified item is a child of the current item.
        /// </summary>
        /// <param name="supposedChildItem">The item to determine if it's a child of the current item.</param>
        /// <returns>true if the specified item is a child of the current item, otherwise false.</returns>
        public bool HasAsChild(AdvancedListItem supposedChildItem)
        {
            bool result = false;
            if (this.CanExpand)
            {
                if (this.ContainsSubItem(supposedChildItem))
                {
                    return true;
                }
                // Depth-first search of the whole subtree, regardless of the expanded state.
                foreach (AdvancedListItem subItem in this.SubItems)
                {
                    if (subItem.HasAsChild(supposedChildItem))
                    {
                        result = true;
                        break;
                    }
                }
            }
            return result;
        }
        #endregion

    }
}
