/*
 * Designer-visible settings of the list box, each backed by a private field of the partial class.
 * Most appearance setters store the value and then call ForceRedraw, and several redraw only when
 * the feature they tune is switched on (grid, check boxes, row numbers, opaque items). Info-text
 * settings are applied through lblInfo and InfoTextHide/InfoTextRefresh. IsAllowMoveUp and
 * IsAllowMoveDown walk the effective selection to decide whether the whole group may move, and
 * ItemAllowMoving handlers may override that decision. Items exposes the live item list, while
 * AllItems gives a read-only enumeration of _allItemsList.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Design;
using System.Collections.Generic;
using System.ComponentModel.Design;

using System.Diagnostics.CodeAnalysis;

using System.Linq;
using NewHelpers;
using NewUIControls.Design;
using NewUIControls.Helpers;
using JetBrains.Annotations;

namespace NewUIControls
{
    public partial class AdvancedListBox : AdvancedPanel
    {
		#region Your properties
		/// <summary>
		/// The setter only stores the flag; nothing is redrawn or restarted here, so the change
		/// takes effect wherever the field is next read.
		/// </summary>
		[Browsable(true)][DefaultValue(false)][Category("Performance")][Description("Unstable for now.")]
		public bool IsWorkingAsynchronously
		{
			get { return _isWorkingAsynchronously; }
			set { _isWorkingAsynchronously = value; }
		}

		[Browsable(true)][DefaultValue(true)][Category("Advanced Appearance")]
		public bool IsSupportSimpleOptimization
		{
			get { return _isSupportSimpleOptimization; }
			set { _isSupportSimpleOptimization = value; }
		}

		[Browsable(true)][DefaultValue(true)][Category("Behavior")]
		public bool TabStopShowFrame
		{
			get { return _tabStopFrame; }
			set { _tabStopFrame = value; }
		}

		[Browsable(true)][DefaultValue("({0})")][Category("Advanced Appearance")]
		public string RowsFormat
		{
			get { return _rowsFormat; }
			set { _rowsFormat = value; }
		}

		/// <summary>
		/// Unlike most appearance setters in this class, this one repaints through Invalidate
		/// rather than ForceRedraw.
		/// </summary>
		[Browsable(true)][DefaultValue(false)][Category("Advanced Appearance")]
		public bool IsBusy
		{
			get { return _isBusy; }
			set 
			{ 
				_isBusy = value; 
				Invalidate(); 
			}
		}

		[Browsable(true)][DefaultValue((string) null)][Category("Advanced Appearance")]
		public Image BusyImage
		{
			get { return _busyImage; }
			set { _busyImage = value; }
		}

		[Browsable(true)][DefaultValue((string) null)][Category("Behavior")]
		public ContextMenuStrip EmptyContextMenuStrip
		{
			get { return _emptyContextMenuStrip; }
			set { _emptyContextMenuStrip = value; }
		}

		/// <summary>
		/// Zero is accepted and only negative sizes throw. The redraw is skipped while IsDrawGrid
		/// is false because the size has no visible effect then.
		/// </summary>
		[Browsable(true)][DefaultValue(1)][Category("Grid")]
		public int GridSize
		{
			get { return _gridSize; }
			set
			{
				if (value < 0)
				{
					throw new ArgumentOutOfRangeException("GridSize", "GridSize can be equal or greater than 0");
				}
				_gridSize = value;
				if (IsDrawGrid) ForceRedraw();
			}
		}

		/// <summary>
		/// This setter always redraws, whether the grid is being turned on or off.
		/// </summary>
		[Browsable(true)][DefaultValue(true)][Category("Grid")] 
		public bool IsDrawGrid
		{
			get { return _isDrawGrid; }
			set 
			{ 
				_isDrawGrid = value;
				ForceRedraw();
			}
		}

		/// <summary>
		/// As with GridSize, the repaint happens only when the grid is actually drawn.
		/// </summary>
		[Browsable(true)][DefaultValue(typeof(Color), "DarkGray")][Category("Grid")]
		public Color GridColor
		{
			get { return _gridColor; }
			set 
			{ 
				_gridColor = value;
				if (IsDrawGrid) ForceRedraw();
			}
		}

		[Browsable(true)][DefaultValue(true)][Category("Behavior")]
		public bool IsAllowKeyboard
		{
			get { return _isAllowKeyboard; }
            set { _isAllowKeyboard = value; }
		}

		/// <summary>
		/// This property has no field of its own. It forwards to IsDefault on whatever
		/// TextShadowProvider is current, so assigning a different provider changes what it
		/// reports. It is hidden from serialization because the provider's content is serialized
		/// instead, and RefreshProperties.All makes the property grid re-read the provider's values
		/// after a change.
		/// </summary>
		[Browsable(true)][DefaultValue(true)][Category("Additional Appearance")][RefreshProperties(RefreshProperties.All)][DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool TextShadowProviderDisabled
		{
			get { return _textShadowProvider.IsDefault; }
            set { _textShadowProvider.IsDefault = value; }
		}

		/// <summary>
		/// With Content visibility the designer writes out the provider's own properties instead of
		/// assigning a new provider object.
		/// </summary>
		[Browsable(true)][DefaultValue (typeof (TextShadowProvider), "Provider is empty")][Category("Additional Appearance")][DesignerSerializationVisibility (DesignerSerializationVisibility.Content)]
		public TextShadowProvider TextShadowProvider
		{
			get { return _textShadowProvider; }
			set { _textShadowProvider = value; }
		}

		[Browsable(true)][DefaultValue(false)][Category("Behavior")]
		public bool IsAllowTreeView
		{
			get { return _isAllowTreeView; }
            set { _isAllowTreeView = value; }
		}

		[Browsable(true)][DefaultValue(false)][Category("Behavior")]
		public bool IsAllowDropOtherItems
		{
			get { return _isAllowDropOtherItems; }
			set { _isAllowDropOtherItems = value; }
		}

		[Browsable(true)][DefaultValue(true)][Category("Behavior")]
		public bool ImageLeftAligned
		{
			get { return _imageLeftAligned; }
			set 
			{ 
				_imageLeftAligned = value;
				ForceRedraw();
			}
		}

		/// <summary>
		/// Null is the default. The value is only stored before the redraw, so its meaning is
		/// decided by the painting code.
		/// </summary>
		[Browsable(true)][DefaultValue((string) null)][Category("Behavior")]
		public int? ItemImageWidth
		{
			get { return _itemImageWidth; }
			set 
			{ 
				_itemImageWidth = value;
				ForceRedraw();
			}
		}

		[Browsable(true)][DefaultValue((string) null)][Category("Behavior")]
		public int? ItemSecondImageWidth
		{
			get { return _itemSecondImageWidth; }
			set 
			{ 
				_itemSecondImageWidth = value;
				ForceRedraw();
			}
		}

		/// <summary>
		/// Values below 1 are ignored without an error, so setting 0 or -5 keeps the previous
		/// interval (500 by default). An accepted value is also copied into the timer's Interval,
		/// which means the next wait uses it.
		/// </summary>
		[Browsable(true)][DefaultValue(500)][Category("Behavior")][Description("Time in milliseconds of how long wait before last event ItemsModified before send this")]
		public int ItemsModifiedWaitTime
		{
			get { return _itemsModifiedWaitTime; }
			set 
			{ 
				if (value < 1) return;
				_itemsModifiedWaitTime = value;
				_timerItemsModifiedAtTime.Interval = value;
			}
		}

		[Browsable(true)][DefaultValue(false)][Category("Behavior")]
		public bool IsShowCheckBoxes
		{
			get { return _isShowCheckBoxes; }
			set 
			{ 
				_isShowCheckBoxes = value;
				ForceRedraw();
			}
		}

		/// <summary>
		/// The redraw happens only while check boxes are shown, because alignment has no visible
		/// effect otherwise.
		/// </summary>
		[Browsable(true)][DefaultValue(true)][Category("Additional Appearance")]
		public bool IsCheckBoxesLeftAligned
		{
			get { return _isCheckBoxesLeftAligned; }
			set 
			{ 
				_isCheckBoxesLeftAligned = value;
                if (IsShowCheckBoxes) ForceRedraw();
			}
		}

		[Browsable(true)][DefaultValue(false)][Category("Behavior")]
		public bool ShowRowsNumbers
		{
			get { return _isShowRowNumbers; }
			set 
			{ 
				_isShowRowNumbers = value;
				ForceRedraw();
			}
		}

		/// <summary>
		/// Like the Description says, the redraw is skipped unless ShowRowsNumbers is on.
		/// </summary>
		[Browsable(true)][DefaultValue(false)][Category("Behavior")][Description("Works only if ShowRowsNumbers = True")]
		public bool ShowRowsNumbersAsRelative
		{
			get { return _isShowRowNumbersAsRelative; }
			set 
			{ 
				_isShowRowNumbersAsRelative = value;
                if (ShowRowsNumbers) ForceRedraw();
			}
		}

		/// <summary>
		/// Only stored; the selection already in place is not changed or trimmed when the mode
		/// changes.
		/// </summary>
		[Browsable(true)][DefaultValue(SelectionMode.One)][Category("Behavior")]
		public SelectionMode SelectionMode
		{
			get { return _selectionMode; }
			set { _selectionMode = value; }
		}

		[Browsable(true)][DefaultValue(false)][Category("Behavior")]
		public bool IsAllowMoving
		{
			get { return _isAllowMoving; }
            set { _isAllowMoving = value; }
		}

		/// <summary>
		/// The private setter leaves the rest of the class in control of this state. The early
		/// return on an unchanged value keeps repeated "false" assignments from resetting the
		/// cursor again. Leaving moving mode restores the default cursor and sets
		/// ManualScrollDirection to 0.
		/// </summary>
		[Browsable(false)]
		public bool IsMovingItems
		{
			get { return _isMovingItems; }
			private set
			{
				if (_isMovingItems == value) return;
	           	_isMovingItems = value;
	           	if (!value) 
		           	{
		           		Cursor = Cursors.Default; 
		           		ManualScrollDirection = 0; 
		           	}
			}
		}

		/// <summary>
		/// The result is true only when every item in the effective selection passes, and the loop
		/// stops at the first one that fails. An empty selection returns false before the event is
		/// raised, which is why items[0] exists further down.
		/// </summary>
		[Browsable(false)]
		public bool IsAllowMoveUp
		{
			get
			{
				var items = GetEffectiveSelectedItems();
				if (items.Count == 0) return false;
				bool result = true;
				foreach (var item in items)
				{
					bool innerResult = true;
					if (!item.IsMoveable) innerResult = false;
					// In tree mode the target is the directly previous item, which is swapped for
					// the previous same-level item when the level change it would cause is not
					// allowed. Example: item B at level 1 follows A at level 0 and
					// B.IsAllowMoveUpLevel is false, so GetPrevSameLevelItem is used. If that
					// returns null, the move is refused.
					if (innerResult && IsAllowTreeView)
					{
						var realTarget = item.GetPrevItem();
						var tempLevel = item.Level;
						
						// If do not allow to move curent item up and prev item has lower level then get prev item with this / appropriate level
						if (!item.IsAllowMoveUpLevel && realTarget != null && realTarget.Level < tempLevel) realTarget = item.GetPrevSameLevelItem();
						// If do not allow to move curent item down and prev item has greater level then get prev item with this / appropriate level
						if (realTarget != null && !item.IsAllowMoveDownLevel && realTarget.Level > tempLevel) realTarget = item.GetPrevSameLevelItem();
						
						innerResult = realTarget != null && realTarget.IsMoveable;
					} else if (innerResult)
					{
						var target = item.GetPrevSameLevelItem();
						innerResult = target != null && target.IsMoveable;	
					}
					
					if (!innerResult) 
					{
						result = false;
						break;
					}
				}

				// The event is raised even when the computed result is false. The args carry the
				// computed result and only the first selected item. When OnItemAllowMoving returns
				// true and a handler set IsAllow, that value replaces the result; otherwise the
				// computed result stands.
				var args = new AdvancedListBoxIsAllowMovingEventArgs(result, items[0], EListBoxMovingDirection.Up); 
				if (OnItemAllowMoving(args))
				{
					if (args.IsAllow != null) return args.IsAllow.Value;
				}

				return result;
			}
		}

		/// <summary>
		/// This mirrors IsAllowMoveUp: every effective selected item must pass, the loop stops at
		/// the first failure, and an empty selection returns false.
		/// </summary>
		[Browsable(false)]
		public bool IsAllowMoveDown
		{
			get
			{
				var items = GetEffectiveSelectedItems();
				if (items.Count == 0) return false;
				bool result = true;
				foreach (var item in items)
				{
					bool innerResult = true;
					if (!item.IsMoveable) innerResult = false;
					if (innerResult && IsAllowTreeView)
					{
						var realTarget = item.GetNextItem();

						if (realTarget != null)
						{
							// If next item is a child of curent item, or curent item can't move up a level and next item has lower level then get next item with this level
							if (item.IsExpandable && item.CanExpand && ReferenceEquals(realTarget.Parent, item) || !item.IsAllowMoveUpLevel && item.Level > realTarget.Level)
							{
								realTarget = item.GetNextSameLevelItem();	
							}
						}
                         
						// A non-root item that may move up a level passes whatever the target is.
						// Example: the last child at level 2 with IsAllowMoveUpLevel true still
						// gets true even though no sibling follows it.
						if (item.Level != 0 && item.IsAllowMoveUpLevel)
						{
							innerResult = true;
						}
						else if (realTarget != null) innerResult = realTarget.IsMoveable;
						else innerResult = false;
						
					} else if (innerResult)
					{
						var target = item.GetNextSameLevelItem();
						innerResult = target != null && target.IsMoveable;
					}
					
					if (!innerResult) 
					{
						result = false;
						break;
					}
				}

				// As for moving up, a handler that sets IsAllow on a handled event overrides the
				// computed result; only items[0] is passed along.
				var args = new AdvancedListBoxIsAllowMovingEventArgs(result, items[0], EListBoxMovingDirection.Down); 
				if (OnItemAllowMoving(args))
				{
					if (args.IsAllow != null) return args.IsAllow.Value;
				}

				return result;
			}
		}

		[Browsable(true)][DefaultValue(false)][Category("Additional Appearance")][Description("Can slows down performance of painting")]
		public bool IsTransparentItems
		{
			get { return _isTransparentItems; }
			set 
			{ 
				_isTransparentItems = value;
				ForceRedraw();
			}
		}

		/// <summary>
		/// The value is also copied into DrawBackground, and then the control repaints through
		/// Invalidate.
		/// </summary>
		[Browsable(true)][DefaultValue(true)][Category("Background Parameters")]
		public bool IsShowBackground
		{
			get { return _isShowBackground; }
			set 
			{ 
				_isShowBackground = value;
				DrawBackground = _isShowBackground;
				Invalidate();
			}
		}

        [Browsable(true)][DefaultValue((Image) null)][Category("Additional Appearance")]
		public Image AnchoredImage
		{
            get { return _anchoredImage; }
            set 
            {
                _anchoredImage = value;
                ForceRedraw();
            }
		}

		/// <summary>
		/// Only stored, with no redraw; the color shows on the next paint that uses it.
		/// </summary>
		[Browsable(true)][DefaultValue(typeof(Color), "DeepSkyBlue")][Category("Additional Appearance")]
		public Color DragColor
		{
			get { return _dragColor; }
			set { _dragColor = value; }
		}

		/// <summary>
		/// Unlike the PressedBorder/Start/End colors below, changing this color forces a redraw.
		/// </summary>
		[Browsable(true)][DefaultValue(typeof(Color), "DarkRed")][Category("Additional Appearance")]
		public Color PressedColor
		{
			get { return _pressedColor; }
			set 
			{ 
				_pressedColor = value;
                ForceRedraw();
			}
		}

        /// <summary>
        /// Null is the default, and the setter does not redraw.
        /// </summary>
        [Browsable(true)][DefaultValue((string) null)][Category("Additional Appearance")]
        public Color? DisabledColor
		{
            get { return _disabledColor; }
            set { _disabledColor = value; }
		}

		[Browsable(true)][DefaultValue(typeof(Color), "HotPink")][Category("Additional Appearance")]
		public Color HighlightedColor
		{
			get { return _highlightedColor; }
			set 
			{ 
				_highlightedColor = value;
				ForceRedraw();
			}
		}

		[Browsable(true)][DefaultValue(typeof(Color), "255; 180; 180")][Category("Additional Appearance")]
		public Color SelectedStartColor
		{
			get { return _selectedStartColor; }
			set 
			{ 
				_selectedStartColor = value;
				ForceRedraw();
			}
		}

		/// <summary>
		/// The pressed and edit colors in this group are only stored, so on-screen items keep their
		/// old look until something else repaints them.
		/// </summary>
		[Browsable(true)][DefaultValue(typeof(Color), "255; 180; 180")][Category("Additional Appearance")]
		public Color PressedBorderColor
		{
			get { return _pressedBorderColor; }
			set { _pressedBorderColor = value; }
		}

		[Browsable(true)][DefaultValue(typeof(Color), "255; 190; 190")][Category("Additional Appearance")]
		public Color PressedStartColor
		{
			get { return _pressedStartColor; }
			set { _pressedStartColor = value; }
		}

		[Browsable(true)][DefaultValue(typeof(Color), "White")][Category("Additional Appearance")]
		public Color PressedEndColor
		{
			get { return _pressedEndColor; }
			set { _pressedEndColor = value; }
		}

		[Browsable(true)][DefaultValue(typeof(Color), "255; 180; 180")][Category("Additional Appearance")]
		public Color EditStartColor
		{
			get { return _editStartColor; }
			set { _editStartColor = value; }
		}

		[Browsable(true)][DefaultValue(typeof(Color), "White")][Category("Additional Appearance")]
		public Color EditEndColor
		{
			get { return _editEndColor; }
			set { _editEndColor =value; }
		}

		[Browsable(true)][DefaultValue(typeof(Color), "255; 170; 170")][Category("Additional Appearance")]
		public Color EditBorderColor
		{
			get { return _editBorderColor; }
			set { _editBorderColor =value; }
		}

		/// <summary>
		/// The redraw is skipped while IsTransparentItems is true, presumably because this color is
		/// not painted then.
		/// </summary>
		[Browsable(true)][DefaultValue(typeof(Color), "White")][Category("Additional Appearance")]
		public Color ItemsBackgroundColor
		{
			get	{ return _itemsBackgroundColor;	}
			set
			{
				_itemsBackgroundColor = value;
				if (!IsTransparentItems) ForceRedraw();
			}
		}

		[Browsable(true)][DefaultValue(typeof(Color), "White")][Category("Additional Appearance")]
		public Color SelectedEndColor
		{
			get { return _selectedEndColor; }
			set 
			{ 
				_selectedEndColor = value;
				ForceRedraw();
			}
		}

		[Browsable(true)][DefaultValue(typeof(Color), "255; 170; 170")][Category("Additional Appearance")]
		public Color SelectedBorderColor
		{
			get { return _selectedBorderColor; }
			set
			{
				_selectedBorderColor = value;
				ForceRedraw();
			}
		}

		[Browsable(true)][DefaultValue(typeof(Color), "Red")][Category("Additional Appearance")]
		public Color SelectedColor
		{
			get { return _selectedColor; }
			set 
			{ 
				_selectedColor = value;
				ForceRedraw();
			}
		}

		[Browsable(true)][DefaultValue((string) null)][Category("Additional Appearance")]
		public Font HighlightedFont
		{
			get { return _highlightedFont; }
			set 
			{
				_highlightedFont = value;
				ForceRedraw();
			}
		}

		/// <summary>
		/// Only stored, unlike HighlightedFont, SelectedFont and DisabledFont, which force a
		/// redraw.
		/// </summary>
		[Browsable(true)][DefaultValue((string) null)][Category("Additional Appearance")]
		public Font PressedFont
		{
			get { return _pressedFont; }
			set { _pressedFont = value; }
		}

		[Browsable(true)][DefaultValue((string) null)][Category("Additional Appearance")]
		public Font SelectedFont
		{
			get { return _selectedFont; }
			set 
			{
				_selectedFont = value;
				ForceRedraw();
			}
		}

		[Browsable(true)][DefaultValue((string) null)][Category("Additional Appearance")]
        public Font DisabledFont
		{
			get { return _disabledFont; }
			set 
			{
				_disabledFont = value;
				ForceRedraw();
			}
		}

		[Browsable(true)][DefaultValue(typeof(Color), "255; 200; 200")][Category("Additional Appearance")]
		public Color HighlightedBorderColor
		{
			get { return _highlightedBorderColor; }
			set 
			{
				_highlightedBorderColor = value;
				ForceRedraw();
			}
		}

		[Browsable(true)][DefaultValue(typeof(Color), "255; 216; 216")][Category("Additional Appearance")]
		public Color HighlightedStartColor
		{
			get { return _highlightedStartColor; }
			set 
			{
				_highlightedStartColor = value;
				ForceRedraw();
			}
		}

		[Browsable(true)][DefaultValue(typeof(Color), "White")][Category("Additional Appearance")]
		public Color HighlightedEndColor
		{
			get { return _highlightedEndColor; }
			set 
			{
				_highlightedEndColor = value;
				ForceRedraw();
			}
		}

		/// <summary>
		/// The three Normal* colors are nullable, with null as their default. Each setter redraws
		/// at once.
		/// </summary>
		[Browsable(true)][DefaultValue((string) null)][Category("Additional Appearance")]
		public Color? NormalStartColor
		{
			get { return _normalStartColor; }
			set 
			{
				_normalStartColor = value;
				ForceRedraw();
			}
		}

		[Browsable(true)][DefaultValue((string) null)][Category("Additional Appearance")]
		public Color? NormalBorderColor
		{
			get { return _normalBorderColor; }
			set  
			{
				_normalBorderColor = value;
				ForceRedraw();
			}
		}

		[Browsable(true)][DefaultValue((string) null)][Category("Additional Appearance")]
		public Color? NormalEndColor
		{
			get { return _normalEndColor; }
			set 
			{
				_normalEndColor = value;
				ForceRedraw();
			}
		}

		/// <summary>
		/// The scroller steps follow the row height: a small step is one row and a large step is
		/// five rows. With the default 20 this gives 20 and 100. UpdateAppearance is called here
		/// instead of ForceRedraw.
		/// </summary>
		[Browsable(true)][DefaultValue(20)][Category("Additional Appearance")]
		public int ItemHeight
		{
			get { return _itemHeight; }
			set
			{
				_itemHeight = value;
				_scroller.SmallChange = _itemHeight;
				_scroller.LargeChange = _itemHeight * 5;
				UpdateAppearance();
			}
		}

		[Browsable(true)][DefaultValue(StringAlignment.Center)][Category("Additional Appearance")]
		public StringAlignment ItemsVerticalAlignment
		{
			get { return _itemsVerticalAlignment; }
			set 
			{ 
				_itemsVerticalAlignment = value;
				ForceRedraw();
			}
		}

		[Browsable(true)][DefaultValue(StringAlignment.Near)][Category("Additional Appearance")]
		public StringAlignment ItemsHorizontalAlignment
		{
			get { return _itemsHorizontalAlignment; }
			set
			{
				_itemsHorizontalAlignment = value;
				ForceRedraw();
			}
		}
		
		[Browsable(true)][DefaultValue(typeof(Padding), "3; 1; 3; 1")][Category("Additional Appearance")]
		public Padding ItemPadding
		{
			get { return _itemPadding; }
			set
			{
				_itemPadding = value;
				ForceRedraw();
			}
		}

		/// <summary>
		/// The chained assignment passes the same RightToLeft value to lblInfo and to the edit box,
		/// so all three stay in step before the redraw.
		/// </summary>
		[Browsable(true)][DefaultValue(false)][Category("Additional Appearance")]
		public RightToLeft IsRightToLeft
		{
			get { return _isRightToLeft; }
			set 
			{ 
				_isRightToLeft = value;
				lblInfo.IsRightToLeft = _editBox.RightToLeft = IsRightToLeft;
				ForceRedraw();
			}
		}

		[Browsable(true)][DefaultValue(false)][Category("Additional Appearance")]
		public bool ItemAllowSecondImage
		{
			get { return _itemAllowSecondImage; }
			set 
			{ 
				_itemAllowSecondImage = value;
				ForceRedraw();
			}
		}

        /// <summary>
        /// The skin settings have no field of their own and read and write lblInfo directly. They
        /// refresh with (false, false), whereas alignment and padding pass (false, true), and the
        /// texts and behavior pass (true, true).
        /// </summary>
        [Browsable(true)][DefaultValue(true)][Category("Skin Properties")]
        public bool IsSkinAllowedInfoText
        {
            get { return lblInfo.IsSkinAllowed; }
            set 
            { 
                lblInfo.IsSkinAllowed = value;
                InfoTextRefresh(false, false);
            }
        }

        /// <summary>
        /// The info text is hidden first, and then InfoTextRefresh(true, true) runs, so the new
        /// behavior is applied from a hidden state.
        /// </summary>
        [Browsable(true)][DefaultValue(EInfoBehavior.Auto)][Category("Info Text")]
		public EInfoBehavior InfoTextBehavior
		{
			get { return _infoTextBehavior; }
			set 
			{ 
				_infoTextBehavior = value;
                InfoTextHide();
                InfoTextRefresh(true, true);
			}
		}

        [Browsable(true)][DefaultValue("")][Category("Skin Properties")]
        public string CustomSkinControlTypeInfoText
        {
            get { return lblInfo.CustomSkinControlType; }
            set 
            { 
                lblInfo.CustomSkinControlType = value;
                InfoTextRefresh(false, false);
            }
        }

        [Browsable(true)][DefaultValue(ESkinControlType.Label)][Category("Skin Properties")]
        public ESkinControlType SkinControlTypeInfoText
        {
            get { return lblInfo.SkinControlType; }
            set 
            { 
                lblInfo.SkinControlType = value;
                InfoTextRefresh(false, false);
            }
        }

        [Browsable(true)][DefaultValue(ContentAlignment.MiddleCenter)][Category("Info Text")]
        public ContentAlignment InfoTextAlign
        {
            get { return _infoTextAlign; }
            set
            {
                _infoTextAlign = value;
                InfoTextRefresh(false, true);
            }
        }

        /// <summary>
        /// Like InfoTextAlign, a change is applied through InfoTextRefresh(false, true) rather than
        /// a full list redraw.
        /// </summary>
        [Browsable(true)][DefaultValue(typeof (Padding), "3, 3, 3, 3")][Category("Info Text")]
        public Padding InfoTextPadding
        {
            get { return _infoTextPadding; }
            set
            {
                _infoTextPadding = value;
                InfoTextRefresh(false, true);
            }
        }

		/// <summary>
		/// Marked Localizable and edited with the multiline string editor in the designer. Setting
		/// it refreshes the info text with (true, true).
		/// </summary>
		[Browsable(true)][DefaultValue("")][Category("Info Text")]
		[Localizable(true)][Editor(typeof(MultilineStringEditor), typeof(UITypeEditor))]
		public string TextEmptyList
		{
			get	{ return _textEmptyList;}
			set 
            { 
                _textEmptyList = value;
                InfoTextRefresh(true, true);
            }
		}

        [Browsable(true)][DefaultValue((string) null)][Category("Info Text")]
		[Localizable(true)][Editor(typeof(MultilineStringEditor), typeof(UITypeEditor))]
		public string TextInfoMessage
		{
			get	{ return _textInfoMessage;}
			set 
            { 
                _textInfoMessage = value;
                InfoTextRefresh(true, true);
            }
		}
		
		/// <summary>
		/// Only the flag is stored here. Per the Description, enabling it costs performance during
		/// mass modifications.
		/// </summary>
		[Browsable(true)][DefaultValue(false)][Category("Behavior")][Description("Enable raising of events: ItemModified, ItemModifiedAtTime. Can influe on performance of massive modifications")]
		public bool RaiseItemModifiedEvents
		{
			get	{ return _raiseItemModifiedEvents;}
			set { _raiseItemModifiedEvents = value; }
		}
		
		/// <summary>
		/// The ContextMenuShowing and ItemMouseHover flags are only stored; they take effect when
		/// the related mouse or menu handling next checks them.
		/// </summary>
		[Browsable(true)][DefaultValue(false)][Category("Behavior")]
		public bool RaiseContextMenuShowingEvent
		{
			get	{ return _raiseContextMenuShowingEvent;}
			set { _raiseContextMenuShowingEvent= value; }
		}

		[Browsable(true)][DefaultValue(false)][Category("Behavior")]
		public bool RaiseItemMouseHoverEvent
		{
			get	{ return _raiseItemMouseHoverEvent;}
			set { _raiseItemMouseHoverEvent = value; }
		}
		
		/// <summary>
		/// The draw-event flags force a redraw so visible items are painted again under the new
		/// setting right away.
		/// </summary>
		[Browsable(true)][DefaultValue(false)][Category("Behavior")]
		public bool RaiseItemDrawEvent
		{
			get { return _raiseItemDrawEvent; }
			set 
			{
				_raiseItemDrawEvent = value;
				ForceRedraw();
			}
		}
		
		[Browsable(true)][DefaultValue(false)][Category("Behavior")]
		public bool RaiseItemPostDrawEvent
		{
			get	{ return _raiseItemPostDrawEvent; }
			set 
			{
				_raiseItemPostDrawEvent = value;
				ForceRedraw();
			}
		}

		[Browsable(true)][DefaultValue(false)][Category("Behavior")]
		public bool RaiseItemPreDrawEvent
		{
			get	{ return _raiseItemPreDrawEvent; }
			set 
			{
				_raiseItemPreDrawEvent = value;
				ForceRedraw();
			}
		}
		
		/// <summary>
		/// There is no setter, so callers change the contents of this same BindingList. Content
		/// serialization makes the designer add items to it rather than replace it.
		/// </summary>
		[Browsable(true)][Category("Data")][NotNull][DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public BindingList <AdvancedListItem> Items 
        {
        	get{ return _items;}
        }

		/// <summary>
		/// Hidden from the designer and exposed only as IEnumerable, so callers can enumerate
		/// _allItemsList but cannot add to it through this property.
		/// </summary>
		[Browsable(false)][Category("Data")][NotNull][DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IEnumerable <AdvancedListItem> AllItems
        {
        	get{ return _allItemsList;}
        }
		
        #endregion
    }
}
