/*
 * Holds the list box's state: item views derived from the item list, appearance and edit-box
 * settings, scroll and visible-row arithmetic, and drag-and-drop checks. The selected, checked and
 * count views are rebuilt from _allItemsList on every read through the static predicates, so
 * nothing is cached. Visible rows are found from _scroller.Value and ItemHeight, and a flat
 * visible index is mapped onto _items by counting each top-level item plus its visible
 * descendants. During a drag, IsAllowDrag sorts the data into a DraggedType and records
 * DraggedData and DraggedString. CheckDragArgs, CheckValidityOfDragging and OnDragOver then read
 * those values, and OnDragOver also times hovering over a collapsed node so it can expand it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;

using NewHelpers;

using Wintellect.PowerCollections;
using JetBrains.Annotations;

namespace NewUIControls
{
    public partial class AdvancedListBox : AdvancedPanel
    {
        /// <summary>
        /// Hidden from the designer and never serialized. The getter returns the _allItemsList
        /// instance itself, so edits made through it change the control's items directly.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Category("Data")]
        [NotNull]
        public BindingList<AdvancedListItem> AllItemsList
        {
            get { return _allItemsList; }
        }

        [Browsable(false)]
        [NotNull]
        public ReadOnlyCollection<AdvancedListItem> CheckedItems
        {
            // Each read builds a new filtered list and wraps it read-only, so the result is a
            // snapshot that does not follow later check changes.
            get { return CheckedItemsList.AsReadOnly(); }
        }

        protected List<AdvancedListItem> CheckedItemsList
        {
            get
            {
                // Copies the sequence filtered by IsCheckedPredicate into a new list, so every
                // access walks the whole item list.
                return new List<AdvancedListItem>(Algorithms.FindWhere(_allItemsList, IsCheckedPredicate));
            }
        }

        [Browsable(false)]
        [NotNull]
        public ReadOnlyCollection<AdvancedListItem> SelectedItems
        {
            get { return SelectedItemsList.AsReadOnly(); }
        }

        protected List<AdvancedListItem> SelectedItemsList
        {
            get
            {
                // Same filtering as CheckedItemsList, but with IsSelectedPredicate; the order
                // follows _allItemsList.
                return new List<AdvancedListItem>(Algorithms.FindWhere(_allItemsList, IsSelectedPredicate));
            }
        }

        [Browsable(false)]
        public int SelectedItemsCount
        {
            // Counts matches without allocating a list, which is cheaper than SelectedItems.Count.
            get { return Algorithms.CountWhere(_allItemsList, IsSelectedPredicate); }
        }

        [Browsable(false)]
        public bool SelectedItemsExist
        {
            // Stops at the first selected item, so it is the cheapest way to ask whether any item
            // is selected.
            get { return Algorithms.Exists(_allItemsList, IsSelectedPredicate); }
        }

        [Browsable(false), NotNull]
        internal ReadOnlyCollection<int> SelectedIndexes
        {
            // Exposed only inside the assembly, as a read-only copy of the computed index list.
            get { return SelectedIndexesList.AsReadOnly(); }
        }

        [NotNull]
        private List<int> SelectedIndexesList
        {
            get
            {
                List<int> result = new List<int>();

                foreach (var item in SelectedItems)
                {
                    // Each selected item is mapped to its visible index. The order follows
                    // _allItemsList, not the screen, so the result is not necessarily sorted.
                    result.Add(GetItemVisibleIndex(item));
                }

                return result;
            }
        }

        [Obsolete("Use SelectedItem instead this property")]
        [Browsable(false)]
        public int SelectedIndex
        {
            get
            {
                var selectedIndexes = SelectedIndexes;

                // Returns -1 when nothing is selected. With several selected items it returns the
                // index of the first one in _allItemsList order, which need not be the smallest
                // visible index.
                return selectedIndexes.Count > 0 ? selectedIndexes[0] : -1;
            }
        }

        [Browsable(false)]
        [CanBeNull]
        public AdvancedListItem SelectedItem
        {
            // Takes the first selected item in _allItemsList order; unlike SelectedItemFirst, it
            // ignores tree position.
            get { return Algorithms.FindFirstWhere(_allItemsList, IsSelectedPredicate); }
        }

        [Browsable(false)]
        [CanBeNull]
        public AdvancedListItem SelectedItemFirst
        {
            get
            {
                // A selection that is empty or has one item is resolved before any tree logic
                // runs.
                List<AdvancedListItem> selectedItems = SelectedItemsList;
                if (selectedItems.Count == 0)
                    return null;
                if (selectedItems.Count == 1)
                    return selectedItems[0];

                // In tree mode the item with the smallest TreeIndex wins. The comparison is
                // strict, so ties keep the earlier item: TreeIndex values 5, 2, 2 return the first
                // item with 2. Outside tree mode the first item in list order is returned.
                if (IsAllowTreeView)
                {
                    // сортируем и выбираем самый верхний
                    int minInt = Int32.MaxValue;
                    AdvancedListItem itemWithMinInt = null;
                    foreach (AdvancedListItem item in selectedItems)
                    {
                        int treeIndex = item.TreeIndex;
                        if (treeIndex < minInt)
                        {
                            itemWithMinInt = item;
                            minInt = treeIndex;
                        }
                    }
                    return itemWithMinInt;
                }
                else
                {
                    return selectedItems[0];
                }
            }
        }

        [Browsable(false)]
        [CanBeNull]
        public AdvancedListItem SelectedItemLast
        {
            get
            {
                List<AdvancedListItem> selectedItems = SelectedItemsList;
                if (selectedItems.Count == 0)
                    return null;
                if (selectedItems.Count == 1)
                    return selectedItems[0];

                if (IsAllowTreeView)
                {
                    // Mirror of SelectedItemFirst: the largest TreeIndex wins, and the strict
                    // comparison keeps the earlier item on ties. Outside tree mode the last item
                    // in list order is returned.
                    int maxInt = -1;
                    AdvancedListItem itemWithMaxInt = null;
                    foreach (AdvancedListItem item in selectedItems)
                    {
                        int treeIndex = item.TreeIndex;
                        if (treeIndex > maxInt)
                        {
                            itemWithMaxInt = item;
                            maxInt = treeIndex;
                        }
                    }
                    return itemWithMaxInt;
                }
                else
                {
                    return selectedItems[selectedItems.Count - 1];
                }
            }
        }

        [Category("Additional Appearance")]
        [Browsable(true)]
        [NotifyParentProperty(true)]
        [DefaultValue(typeof(Padding), "3, 3, 3, 3")]
        public Padding ContentPadding
        {
            // The setter redraws on every assignment, even when the padding is unchanged. The
            // padding shrinks VirtualWindowWidth and VirtualWindowHeight and sets
            // ClientBorderOffset.
            get { return _contentPadding; }
            set
            {
                _contentPadding = value;
                ForceRedraw();
            }
        }

        [Category("Additional Appearance")]
        [Browsable(true)]
        [DefaultValue(false)]
        public bool ShowScrollBarAlways
        {
            get { return _showScrollBarAlways; }
            set
            {
                // The flag is stored before ScrollEnabled is assigned to itself. Re-running that
                // setter applies the new mode to the scroller's visibility and enabled state, and
                // the redraw happens only when the flag actually changed.
                bool forceDraw = _showScrollBarAlways != value;
                _showScrollBarAlways = value;
                ScrollEnabled = ScrollEnabled;
                if (forceDraw)
                    ForceRedraw();
            }
        }

        #region Custom Groups' properties

        [Category("Additional Appearance")]
        [Browsable(true)]
        [DefaultValue(StringTrimming.EllipsisCharacter)]
        public StringTrimming ItemTextTrimming
        {
            get { return _itemTextTrimming; }
            set
            {
                // Redraws only when the trimming mode changes.
                bool forceDraw = _itemTextTrimming != value;
                _itemTextTrimming = value;
                if (forceDraw)
                    ForceRedraw();
            }
        }

        [Category("Additional Appearance")]
        [Browsable(true)]
        [NotifyParentProperty(true)]
        [DefaultValue(typeof(Padding), "0, 0, 0, 0")]
        public Padding ItemTextPadding
        {
            get { return _itemTextPadding; }
            set
            {
                // Like ContentPadding, this always redraws, even when the value is unchanged.
                _itemTextPadding = value;
                ForceRedraw();
            }
        }

        [Category("Additional Appearance")]
        [Browsable(true)]
        [DefaultValue(false)]
        public bool ItemTextNoWrap
        {
            get { return _itemTextNoWrap; }
            set
            {
                // Redraws only when the no-wrap flag changes.
                bool forceDraw = _itemTextNoWrap != value;
                _itemTextNoWrap = value;
                if (forceDraw)
                    ForceRedraw();
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(typeof(Point), "0,0")]
        public Point VirtualControlOffset
        {
            // Only the vertical offset exists: X always reads as 0, and any X passed to the setter
            // is ignored.
            get { return new Point(0, VirtualVerticalOffset); }
            set { VirtualVerticalOffset = value.Y; }
        }

        [Category("Behavior")]
        [Browsable(true)]
        [Description("String with allowed dragged extensions. Split items by ';'. e.g.: '.doc;.xls'")]
        [DefaultValue("")]
        public string DragAllowedFileExtensions
        {
            // The getter joins the stored extensions with ';'. The setter splits on ';' and drops
            // empty entries, so ".doc;;.xls;" stores two entries. IsAllowDrag compares these
            // entries against the lowercased extension of the dragged path, including its dot, so
            // they must be written that way to match. A null value fails inside Split and is
            // rethrown as ArgumentOutOfRangeException.
            get { return String.Join(";", _dragAllowedFileExtensions.ToArray()); }
            set
            {
                try
                {
                    _dragAllowedFileExtensions = new List<string>(value.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries));
                }
                catch (Exception ex)
                {
                    throw new ArgumentOutOfRangeException("value", "Not valid formatting" + ex.Message);
                }
            }
        }

        #endregion // Custom Groups' properties

        #region Custom Editbox Properties

        [Category("Edit Box")]
        [Browsable(true)]
        [DefaultValue(false)]
        public bool IsAllowEdit
        {
            get
            {
                // A plain flag with no side effects in this property.
                return _isAllowEdit;
            }
            set
            {
                _isAllowEdit = value;
            }
        }

        [Browsable(false)]
        [CanBeNull]
        public AdvancedListItem EditableItem
        {
            get
            {
                return _editableItem;
            }
            private set
            {
                // Only code inside the class can set this, and IsEditMode is derived from it.
                _editableItem = value;
            }
        }

        [Browsable(false)]
        public bool IsEditMode
        {
            get
            {
                // Editing is on exactly while an item is held as EditableItem.
                return _editableItem != null;
            }
        }

        public bool IsJustAfterEdit
        {
            get
            {
                // True for _editingEndDuration after _editingLastEndTime, measured with the local
                // clock DateTime.Now.
                return DateTime.Now.Subtract(_editingLastEndTime) < _editingEndDuration;
            }
        }

        [Category("Edit Box")]
        [Browsable(true)]
        [DefaultValue(typeof(Color), "White")]
        public Color EditBackColor
        {
            get
            {
                // The edit colours and maximum length have no field of their own; the value lives
                // only in _editBox.
                return _editBox.BackColor;
            }
            set
            {
                _editBox.BackColor = value;
            }
        }

        [Category("Edit Box")]
        [Browsable(true)]
        [DefaultValue(typeof(Color), "Black")]
        public Color EditForeColor
        {
            get
            {
                return _editBox.ForeColor;
            }
            set
            {
                _editBox.ForeColor = value;
            }
        }

        [Category("Edit Box")]
        [Browsable(true)]
        [DefaultValue(100)]
        public int EditMaxLength
        {
            get
            {
                return _editBox.MaxLength;
            }
            set
            {
                _editBox.MaxLength = value;
            }
        }

        #endregion // Custom Editbox Properties

        #region Tree Properties

        [Category("Nodes&Childs")]
        [Browsable(true)]
        [DefaultValue(typeof(Color), "DimGray")]
        public Color LinesColor
        {
            get { return _linesColor; }
            // Redraws on every assignment.
            set { _linesColor = value;  ForceRedraw(); }
        }

        [Category("Nodes&Childs")]
        [Browsable(true)]
        [DefaultValue(10)]
        public int Indent
        {
            get
            {
                return _indent;
            }
            set
            {
                // Only stores the value; unlike the appearance properties, it does not redraw.
                _indent = value;
            }
        }

        [Category("Nodes&Childs")]
        [Browsable(true)]
        [DefaultValue(null)]
        [CanBeNull]
        public Image NodeOpened
        {
            // The image is kept by the opened-node renderer, whose FinalSize also gives
            // TreeNodeControlWidth.
            get { return _nodeOpenedRenderer.SkinImage; }
            set { _nodeOpenedRenderer.SkinImage = value; }
        }
     
        [Category("Nodes&Childs")]
        [Browsable(true)]
        [DefaultValue(null)]
        [CanBeNull]
        public Image NodeClosed
        {
            get { return _nodeClosedRenderer.SkinImage; }
            set { _nodeClosedRenderer.SkinImage = value; }
        }

        [Category("Nodes&Childs")]
        [Browsable(true)]
        [DefaultValue(true)]
        public bool DrawTreeLines
        {
            get { return _drawTreeLines; }
            set
            {
                _drawTreeLines = value;
                // Uses Invalidate rather than ForceRedraw, on every assignment.
                Invalidate();
            }
        }

        [NotNull]
        protected virtual Image DefaultCheckXImage
        {
            // Virtual, so a derived list can supply its own check-box images.
            get { return Properties.Resources.CheckboxX; }
        }

        [NotNull]
        protected virtual Image DefaultCheckImage
        {
            get { return Properties.Resources.Checkbox; }
        }

        #endregion // Tree Properties

        private int TreeNodeControlWidth
        {
            get
            {
                // Only the opened-node renderer's width is used, even for closed nodes.
                return _nodeOpenedRenderer.FinalSize.Width;
            }
        }

        private bool IsItemsExist
        {
            get
            {
                // Checks _items, the collection that is walked for visible layout, not
                // _allItemsList.
                return _items.Count > 0;
            }
        }

        [CanBeNull]
        private AdvancedListItem LastKeyboardItem
        {
            get { return _lastKeyboardItem; }
            set { _lastKeyboardItem = value; }
        }

        [CanBeNull]
        internal AdvancedListItem LastActiveItem
        {
            get { return _lastActiveItem; }
            set
            {
                // Setting the active item also moves the keyboard item to it. Setting
                // LastKeyboardItem alone leaves LastActiveItem unchanged.
                _lastActiveItem = value;
                LastKeyboardItem = value;
            }
        }

        #region Manual scrolling

        protected bool IsScrolling
        {
            // Any non-zero direction counts as manual scrolling.
            get { return ManualScrollDirection != 0; }
        }

        private int ManualScrollDirection
        {
            get
            {
                return _manualScrollDirection;
            }
            set
            {
                // Only -1, 0 and 1 are accepted. A non-zero value starts _movingTimer and 0 stops
                // it, so through this setter the timer runs exactly while a direction is set.
                if (value < -1 || value > 1)
                    throw new ArgumentOutOfRangeException("ManualScrollDirection", "Should be: -1, 0, 1");

                _manualScrollDirection = value;

                if (_manualScrollDirection != 0)
                    _movingTimer.Start();
                else
                    _movingTimer.Stop();
            }
        }

        #endregion

        [Browsable(false)]
        [NotNull]
        public HitListBoxArea ListBoxHitArea
        {
            get { return _listBoxHitArea; }
            protected set
            {
                _listBoxHitArea = value;
            }
        }

        [Browsable(false)]
        public int VirtualWindowWidth
        {
            get
            {
                // Subtracts the scroller width only while the scroller is visible, then the
                // horizontal padding. For example, Width 200, a visible scroller of 17 and padding
                // 3/3 give 200 - 17 - 6 = 177.
                return (ScrollVisible ? Width - _scroller.Width : Width) - _contentPadding.Horizontal;
            }
        }

        [Browsable(false)]
        public int VirtualWindowHeight
        {
            // The scroller does not reduce the height, so only the vertical padding is removed:
            // Height 100 with padding 3/3 gives 94.
            get { return Height - _contentPadding.Vertical; }
        }

        private static int FullLeft
        {
            get { return 0; }
        }

        protected static int VirtualLeft
        {
            get { return 0; }
        }

        protected int VirtualItemsTop
        {
            get
            {
                // With scrolling off, items start at 0 even if the scroller still holds a value;
                // otherwise an offset of 45 places the items top at -45.
                if (!ScrollEnabled)
                    return 0;
                return -VirtualVerticalOffset;
            }
        }

        protected Point ClientBorderOffset
        {
            // The top-left corner of the content area inside the padding.
            get { return new Point(_contentPadding.Left, _contentPadding.Top); }
        }

        #region Scrolling

        [Browsable(false)]
        public bool ScrollVisible
        {
            get { return _scroller.Visible; }
        }

        protected bool ScrollEnabled
        {
            get { return _scrollEnabled; }
            set
            {
                bool newVisible;

                // In always-show mode the scroller stays visible. Disabling scrolling resets
                // TrackersCount to 1, and the scroller is enabled only when both the control and
                // scrolling are enabled.
                if (ShowScrollBarAlways)
                {
                    if (!value) // reset range of scroller
                        _scroller.TrackersCount = 1;
                    _scroller.Enabled = Enabled ? value : false;
                    newVisible = true;
                }
                else
                {
                    // Otherwise visibility follows the requested value and the enabled state
                    // follows the control.
                    _scroller.Enabled = Enabled;
                    newVisible = value;
                }

                // The changing and changed notifications bracket the Visible assignment, and they
                // fire only when the visibility really flips.
                bool changing = _scroller.Visible != newVisible;
                if (changing)
                    OnScrollVisibleChanging();

                _scroller.Visible = newVisible;

                if (changing)
                    OnScrollVisibleChanged();

                // Disabling scrolling resets the offset to 0 before _scrollEnabled is updated.
                if (!value)
                    VirtualVerticalOffset = 0;

                _scrollEnabled = value;
            }
        }

        #endregion // Scrolling

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [CanBeNull]
        [Browsable(false)]
        public IDataObject DraggedData
        {
            get
            {
                // IsAllowDrag sets this to the drag data when the drag type is accepted and to
                // null otherwise.
                return _draggedData;
            }
            protected set
            {
                _draggedData = value;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [NotNull]
        public string DraggedString
        {
            get
            {
                return _draggedString;
            }
            protected set
            {
                // Holds the first dragged item's text or the first file's name; IsAllowDrag clears
                // it when the drag is rejected.
                _draggedString = value;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public EListDraggedType DraggedType
        {
            get
            {
                return _draggedType;
            }
            protected set
            {
                _draggedType = value;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int AllItemsCount
        {
            get
            {
                // Counts every item in _allItemsList, hidden ones included; compare
                // AllVisibleItemsCount.
                return _allItemsList.Count;
            }
        }

        #region Position of items

        [Browsable(false)]
        public int AllVisibleItemsCount
        {
            get
            {
                // Each top-level item counts as one row plus its visible descendants. For example,
                // three top-level items, one of them showing four descendants, give 4 + 3 = 7.
                // Null entries add no descendants but are still counted through _items.Count.
                int count = 0;

                foreach (var item in _items)
                {
                    if (item != null)
                        count += item.GetVisibleSubItemsCountFullyRecursive();
                }
                count += _items.Count;
                return count;
            }
        }

        public int CollectionHeight
        {
            // The total scrollable height: seven visible rows at an item height of 20 give 140.
            get { return _itemHeight * AllVisibleItemsCount; }
        }

        public int FullVirtualWindowTop
        {
            // Reads the scroller value directly, whether or not scrolling is enabled.
            get { return VirtualVerticalOffset; }
        }

        protected int VirtualVerticalOffset
        {
            get { return _scroller.Value; }
            set
            {
                // Avoids writing the same value back to the scroller.
                if (_scroller.Value == value)
                    return;

                _scroller.Value = value;
            }
        }

        protected Point FirstItemVirtualPosition
        {
            // Converts the first visible row's full position into virtual coordinates.
            get { return PointToVirtualFromFull(FirstVisibleItemFullPosition); }
        }

        protected Point FirstVisibleItemFullPosition
        {
            get
            {
                // FirstVisibleIndex is -1 when there are no items and scrolling is off.
                return GetVisibleItemFullPosition(FirstVisibleIndex);
            }
        }

        [Browsable(false)]
        [CanBeNull]
        public AdvancedListItem FirstVisibleItem
        {
            get
            {
                // This row may be partly scrolled out of view; FirstVisibleFullyItem gives the
                // first row shown whole.
                return GetItemByFullVisibleIndex(FirstVisibleIndex);
            }
        }

        [Browsable(false)]
        [CanBeNull]
        public AdvancedListItem FirstVisibleFullyItem
        {
            get
            {
                return GetItemByFullVisibleIndex(FirstVisibleFullyIndex);
            }
        }

        private int FirstVisibleIndex
        {
            get
            {
                // Without scrolling, the first row is 0, or -1 when there are no items.
                if (!ScrollEnabled)
                {
                    if (!IsItemsExist)
                        return -1;
                    return 0;
                }
                // Floors the offset divided by the row height: a value of 45 with ItemHeight 20
                // gives 2.25, which becomes row 2, partly hidden.
                return (int)Math.Floor(_scroller.Value / (decimal)ItemHeight);
            }
        }

        private int FirstVisibleFullyIndex
        {
            get
            {
                if (!ScrollEnabled)
                {
                    if (!IsItemsExist)
                        return -1;
                    return 0;
                }
                // Ceiling instead of floor: the same 45 / 20 gives row 3, the first row shown
                // whole. At exactly 40 both give 2.
                return (int)Math.Ceiling(_scroller.Value / (decimal)ItemHeight);
            }
        }

        [Browsable(false)]
        [CanBeNull]
        public AdvancedListItem LastVisibleItem
        {
            get
            {
                AdvancedListItem tempItem = null;
                int i = 0;
                int tmpIndex = VisibleItemsCountTheoretically;
                // Walks forward from FirstVisibleItem through GetNextVisibleItem for at most
                // VisibleItemsCountTheoretically steps and keeps the last item reached. It stops
                // early at the end of the list and returns null when there is no first item.
                for (AdvancedListItem item = FirstVisibleItem; i < tmpIndex && item != null; item = item.GetNextVisibleItem(), i++)
                {
                    tempItem = item;
                }
                return tempItem;
            }
        }

        [CanBeNull]
        private AdvancedListItem GetItemByFullVisibleIndex(int itemIndex)
        {
            // -1, the "no items" marker from the index properties, maps straight to null.
            if (itemIndex == -1)
                return null;

            int counter = 0;
            // Each top-level item takes one slot, followed by a block of its visible descendants.
            // With A, showing two children, followed by B: index 0 is A; index 2 gives counter 1,
            // and 1 + 2 > 2 leads to A.GetVisibleItem(1); index 3 moves the counter to 3 and
            // returns B. An index past the end returns null.
            foreach (AdvancedListItem item in _items)
            {
                if (counter == itemIndex)
                    return item;
                ++counter;
                var visibleSubItemsCount = item.GetVisibleSubItemsCountFullyRecursive();
                if (visibleSubItemsCount > 0)
                {
                    if (counter + visibleSubItemsCount > itemIndex)
                    {
                        int visibleSubIndex = itemIndex - counter;
                        return item.GetVisibleItem(visibleSubIndex);
                    }
                    counter += visibleSubItemsCount;
                }
            }
            return null;
        }

        private int LastTheoreticallyVisibleIndex
        {
            get
            {
                if (!IsItemsExist)
                    return -1;
                // The result can run past the last real row. For example, first row 2 with 5 rows
                // fitting gives 6, whatever the item count.
                return FirstVisibleIndex + VisibleItemsCountTheoretically - 1;
            }
        }

        private int LastTheoreticallyVisibleFullyIndex
        {
            get
            {
                if (!IsItemsExist)
                    return -1;
                // Same as above, but counting only rows shown whole.
                return FirstVisibleFullyIndex + VisibleFullyItemsCountTheoretically - 1;
            }
        }

        private int VisibleTheoreticallyItemsHeight
        {
            // don't use it
            get { return VisibleItemsCountTheoretically * ItemHeight; }
        }

        private int VisibleItemsCountTheoretically
        {
            get
            {
                // Ceiling counts a partly shown bottom row: a window of 94 with ItemHeight 20
                // gives 4.7, so 5.
                int a = (int)Math.Ceiling((VirtualWindowHeight / (double)ItemHeight));
                return a;
            }
        }

        private int VisibleFullyItemsCountTheoretically
        {
            get
            {
                // Floor counts only rows shown whole: the same 94 / 20 gives 4.
                int a = (int)Math.Floor((VirtualWindowHeight / (double)ItemHeight));
                return a;
            }
        }

        #endregion // Position of items

        #region Selected and Checked predicates

        private static bool IsSelectedPredicate(AdvancedListItem item)
        {
            // Static predicates, passed as delegates to the PowerCollections Algorithms calls
            // above.
            return item.Selected;
        }

        private static bool IsCheckedPredicate(AdvancedListItem item)
        {
            return item.Checked;
        }

        #endregion // Selected and
        private bool IsAllowDrag(IDataObject data)
        {
            EListDraggedType type = EListDraggedType.None;
            // Item drags count as Items when the first dragged item belongs to this list.
            // Otherwise they are OtherItems if IsAllowDropOtherItems is set, and rejected if not.
            // Only the first item's owner and text are examined.
            if (data.GetDataPresent(typeof(ReadOnlyCollection<AdvancedListItem>)))
            {
                type = EListDraggedType.Items;
                var oldCollection = (ReadOnlyCollection<AdvancedListItem>)data.GetData(typeof(ReadOnlyCollection<AdvancedListItem>));

                if (!oldCollection[0].IsParentListBoxExist || oldCollection[0].ParentListBox != this)
                {
                    if (IsAllowDropOtherItems)
                    {
                        type = EListDraggedType.OtherItems;
                    }
                    else
                    {
                        type = EListDraggedType.None;
                    }
                }
                DraggedString = oldCollection[0].Text;
            }
            else if (data.GetDataPresent(DragDataFormatFile))
            {
                // Only the first path is checked. Its extension, lowercased, must appear in the
                // allowed-extension list; the file name is recorded even if the check fails. Any
                // other data format leaves the type as None.
                var paths = ((string[])data.GetData(DragDataFormatFile)); // список выбранных файлов

                string path = paths[0];

                if (_dragAllowedFileExtensions.Contains(System.IO.Path.GetExtension(path.ToLower())))
                {
                    type = EListDraggedType.File;
                }
                DraggedString = (System.IO.Path.GetFileName(path));
            }

            // The recorded type and data are what CheckDragArgs and OnDragOver use later;
            // DraggedData is kept only for an accepted type.
            DraggedType = type;
            DraggedData = type != EListDraggedType.None ? data : null;

            ForceRedraw();

            if (type != EListDraggedType.None)
            {
                return true;
            }
            // A rejected drag clears the text set above, so no drag label remains.
            DraggedString = string.Empty;
            return false;
        }

        private bool CheckDragArgs(DragEventArgs args, bool isCheckData)
        {
            var returnValue = false;

            // When isCheckData is false, the data is not examined again and the DraggedType
            // already recorded is used.
            if ((!isCheckData) || IsAllowDrag(args.Data))
            {
                if (DraggedType != EListDraggedType.None) // Можно ли перетащить на объект
                {
                    if (DraggedType == EListDraggedType.Items || DraggedType == EListDraggedType.OtherItems)
                    {
                        // In WinForms, KeyState bit 8 is the Ctrl key, so item drags copy while
                        // Ctrl is held and move otherwise. File drags always copy.
                        args.Effect = ((args.KeyState & 8) != 0) ? DragDropEffects.Copy : DragDropEffects.Move;
                    }
                    else
                    {
                        args.Effect = DragDropEffects.Copy;
                    }
                    returnValue = true;
                }
                else
                {
                    args.Effect = DragDropEffects.None;
                }
            }
            else
                args.Effect = DragDropEffects.None;
            return returnValue;
        }

        private bool CheckValidityOfDragging(DragEventArgs drgevent, HitListBoxArea hitArea)
        {
            // Reached only for item drag types, so DraggedData holds the item collection.
            var items = (ReadOnlyCollection<AdvancedListItem>)DraggedData.GetData(typeof(ReadOnlyCollection<AdvancedListItem>));

            AdvancedListItem overItem = null;
            // The drop target is the hovered item, or the last visible item over empty space.
            // Other areas leave no target and skip the self and descendant checks.
            if (hitArea.MouseArea == EHitListBoxArea.Item)
            {
                overItem = hitArea.Item;
            }
            else if (hitArea.MouseArea == EHitListBoxArea.EmptyPlace)
            {
                overItem = LastVisibleItem;
            }

            if (overItem != null)
            {
                //If it contains 'over Item', it will be none, because cant drop on itself
                if (items.Contains(overItem))
                {
                    drgevent.Effect = DragDropEffects.None;
                }
                else
                {
                    //If it Has this item in inner items , then cant drop (No rule to up node below own childs)
                    foreach (AdvancedListItem item in items)
                    {
                        if (item.CanExpand)
                        {
                            // Each expandable dragged item is initialized before HasAsChild is
                            // asked whether the target lies beneath it; the first match ends the
                            // loop.
                            item.Initialize();
                            if (item.HasAsChild(overItem))
                            {
                                drgevent.Effect = DragDropEffects.None;
                                break;
                            }
                        }
                    }
                }
            }
            if (items.Count == 0)
            {
                drgevent.Effect = DragDropEffects.None;
            }

            if (!IsAllowDropOtherItems)
            {
                if (!items[0].IsParentListBoxExist || items[0].ParentListBox != this)
                {
                    drgevent.Effect = DragDropEffects.None;
                }
            }

            var args =
                new AdvancedListBoxIsAllowDraggingItemsEventArgs(drgevent.Effect, new List<AdvancedListItem>(items),
                                                       hitArea);
            // The handler receives the effect computed so far, a copy of the dragged items and the
            // hit area.
            OnItemAllowDraggingItems(args);

            if (args.IsAllow != null)
            {
                // A false IsAllow forces None and stores the trimmed reason; a null IsAllow leaves
                // the effect alone.
                if (!args.IsAllow.Value)
                {
                    drgevent.Effect = DragDropEffects.None;
                    _currentDragBlockedReason = args.BlockedReason.Trim();
                }
            }

            if (args.ProposedEffects != null)
            {
                // A proposed effect is applied after the IsAllow check and replaces the effect
                // unless it is Scroll. A handler that both vetoes and proposes therefore ends up
                // with the proposed effect.
                if (args.ProposedEffects.Value != DragDropEffects.Scroll)
                {
                    drgevent.Effect = args.ProposedEffects.Value;
                }
            }

            return drgevent.Effect != DragDropEffects.None;
        }
        
        #region OnMovingEvents

        protected override void OnDragLeave(EventArgs e)
        {
            // Tells the shell drag-image helper that the cursor left the control.
            IDropTargetHelper _helper = new DragDropHelper();
            _helper.DragLeave();

            // File drags clear IsMovingItems and drags from another list reset the drag data;
            // drags of this list's own items keep their recorded state.
            switch (DraggedType)
            {
                case EListDraggedType.File:
                    {
                        // сбрасываем
                        IsMovingItems = false;
                        break;
                    }
                case EListDraggedType.OtherItems:
                    {
                        ResetDragData();
                        break;
                    }
            }

            // The effect is cleared and the control redrawn before base raises DragLeave, so
            // subscribers see the cleared state.
            _currentDragEffects = DragDropEffects.None;
            ForceRedraw();

            base.OnDragLeave(e);
        }

        protected override void OnDragOver(DragEventArgs drgevent)
        {
            // base runs first, so DragOver subscribers act before this method and their Effect is
            // overwritten by the assignments below.
            base.OnDragOver(drgevent);

            if (CheckDragArgs(drgevent, false))
            {
                HitListBoxArea area = GetHitTestArea();

                // Only item rows and empty space can take a drop; every other hit area gets None.
                if (area.MouseArea != EHitListBoxArea.EmptyPlace && area.MouseArea != EHitListBoxArea.Item)
                {
                    drgevent.Effect = DragDropEffects.None;
                }
                else
                {
                    // checks if can Drag items
                    if (DraggedType == EListDraggedType.Items || DraggedType == EListDraggedType.OtherItems)
                    {
                        CheckValidityOfDragging(drgevent, area);
                    }
                    else if (DraggedType == EListDraggedType.File)
                    {
                        var filenames = ((string[])DraggedData.GetData(DragDataFormatFile));

                        // The handler is consulted only for a single file. With several files the
                        // Copy effect from CheckDragArgs stands, and the handler can only veto,
                        // never allow.
                        if (filenames.Length == 1)
                        {
                            // only allow one file for now
                            var args = new AdvancedListBoxIsAllowDraggingFileEventArgs(filenames[0]
                                                                              , area);
                            OnItemAllowDraggingFile(args);
                            if (args.IsAllow != null)
                            {
                                if (!args.IsAllow.Value)
                                {
                                    drgevent.Effect = DragDropEffects.None;
                                }
                            }
                        }
                    }
                }

                //Task: if drag on other expandable item,  after few seconds item must be opened
                if (!area.Equals(ListBoxHitArea))
                {
                    // When the hovered area changes, auto-scrolling is checked and any pending
                    // hover-to-expand timing is cancelled.
                    ProcessScrollingIfGripedItemIsLast(area);

                    _movingHoverShouldCount = false;
                }
                else if ((area.MouseArea == EHitListBoxArea.Item) && (area.Item.IsExpandable) && (!area.Item.IsExpanded))
                {
                    // The first pass over a collapsed expandable item records a start time and the
                    // screen mouse position. Later passes expand the item once the cursor has
                    // stayed inside a MouseHoverSize rectangle centred on that point for
                    // MouseHoverTime. For example, a 4x4 size around (100,100) gives a rectangle
                    // starting at (98,98). Leaving the rectangle cancels the timing, and the next
                    // pass restarts it.
                    if (_movingHoverShouldCount)
                    {
                        Size moveTolerance = SystemInformation.MouseHoverSize;
                        Rectangle moveRect = new Rectangle(_movingHoverLastPoint, moveTolerance);
                        moveRect.Offset(-(moveTolerance.Width / 2), -(moveTolerance.Height / 2));

                        if (moveRect.Contains(Control.MousePosition))
                        {
                            TimeSpan time = DateTime.Now.Subtract(_movingHoverStartTime);
                            if (time.TotalMilliseconds >= SystemInformation.MouseHoverTime)
                            {
                                area.Item.Expand();
                                _movingHoverShouldCount = false;
                            }
                        }
                        else
                        {
                            _movingHoverShouldCount = false;
                        }
                    }
                    else
                    {
                        _movingHoverShouldCount = true;
                        _movingHoverStartTime = DateTime.Now;
                        _movingHoverLastPoint = Control.MousePosition;
                    }
                }

                // The stored area, and the redraw with it, change only when
                // CompareHitAreasForDragOver reports a difference. The Equals test above compares
                // against this stored area.
                if (!CompareHitAreasForDragOver(area, ListBoxHitArea))
                {
                    ListBoxHitArea = area;
                    ForceRedraw();
                }
            }

            // Runs even when the drag was refused: the shell helper gets the screen cursor
            // position and the final effect, which is also kept in _currentDragEffects.
            Point p = Cursor.Position;
            var ptt = new NewHelpers.Win32Point { x = p.X, y = p.Y };
            IDropTargetHelper _helper = new DragDropHelper();
            _helper.DragOver(ref ptt, (int)drgevent.Effect);
            _currentDragEffects = drgevent.Effect;
        }

        private bool CompareHitAreasForDragOver(HitListBoxArea first, HitListBoxArea second)
        {
            // Areas that the != operator reports as different are never treated as the same.
            if (first != second)
                return false;

            if (first.MouseArea != EHitListBoxArea.Item)
                return true;

            // Within one item row, the mouse Y is split into bands of height ceil(ItemHeight / 6).
            // With ItemHeight 20 the step is 4, so Y 9 falls in band 2 and Y 13 in band 3.
            // Crossing a band counts as a change and triggers a redraw.
            double defaultStep = Math.Ceiling(ItemHeight / 6d);

            int firstStep = (int)Math.Floor(first.MouseLocation.Y / defaultStep);
            int secondStep = (int)Math.Floor(second.MouseLocation.Y / defaultStep);

            return firstStep == secondStep;
        }

        #endregion // OnMovingEvents
    }
}
