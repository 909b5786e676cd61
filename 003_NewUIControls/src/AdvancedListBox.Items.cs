/*
 * Implements the item-management half of a scrollable, skinnable list box whose items can nest as
 * a tree. Root items live in the bindable `_items` collection. Every registered item, nested or
 * not, is also kept in a flat `_allItemsList`, guarded by a set of global indexes. ListChanged and
 * AddingNew handlers on both collections keep the two in step, subscribe each item's events to
 * this control, and trigger redraws. Move, remove and sort operations wrap their changes in
 * BeginSafeInit/EndSafeInit. Change notifications end in SendItemModified, which raises an
 * immediate event plus a timer-delayed one.
 */
#region - Using Directives -

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using NewUIControls.Design;
using NewUIControls.Helpers;
using NewHelpers;
using NewHelpers.Logging;
using NewUIControls.Properties;
using NewUIControls.SkinRenderers;
using Wintellect.PowerCollections;
using JetBrains.Annotations;

#endregion

namespace NewUIControls
{
    public partial class AdvancedListBox : AdvancedPanel
    {
        #region - AdvancedListBoxMovingArgsRegion -

        #region - Private Functions -

        /// <summary>
        /// Applies a prepared move. Unless IsSkipDelete is set, the destination and every moving
        /// item must already belong to this list box. The effective items are detached from their
        /// current place, then inserted relative to DestinationItem. ItemsMoved is raised whether
        /// or not the insertion succeeded.
        /// </summary>
        public void PerformMovingArgs(AdvancedListBoxMovingEventArgs args)
        {
            // The ownership check is bypassed when IsSkipDelete is true, so items from another
            // source can be inserted without first being removed here.
            if (!args.IsSkipDelete &&
                !(args.DestinationItem.ParentListBox == this && args.MovingItems.TrueForAll(item => item.ParentListBox == this)))
            {
                throw new ArgumentOutOfRangeException("args", "Method cannot work with items, not embedded with this ListBox or it's items");
            }
            AdvancedListBoxMovedEventArgs movedEventArgs;

            if (!args.IsSkipDelete)
            {
                // Each of the four placement states detaches the effective items the same way
                // before insertion: a child is removed from its parent, and a root item is removed
                // from Items. Any other state leaves the items where they are.
                switch (args.DestinationState)
                {
                    case EListBoxMovingState.Before: args.EffectiveItems.ForEach(item => { if (item.IsParentExist) item.Parent.RemoveSubItemSoft(item); else Items.Remove(item); }); break;
                    case EListBoxMovingState.After: args.EffectiveItems.ForEach(item => { if (item.IsParentExist) item.Parent.RemoveSubItemSoft(item); else Items.Remove(item); }); break;
                    case EListBoxMovingState.InsideFirst: args.EffectiveItems.ForEach(item => { if (item.IsParentExist) item.Parent.RemoveSubItemSoft(item); else Items.Remove(item); }); break;
                    case EListBoxMovingState.InsideLast: args.EffectiveItems.ForEach(item => { if (item.IsParentExist) item.Parent.RemoveSubItemSoft(item); else Items.Remove(item); }); break;
                    default: break;
                }
            }

            // Scrolling to the moved items happens only when InsertAdvancedListItems reports
            // success.
            if (InsertAdvancedListItems(args.EffectiveItems, args.DestinationItem, args.DestinationState))
            {
                EnsureVisible(args.EffectiveItems);
            }

            // The event carries both the originally requested MovingItems and the EffectiveItems
            // that were actually moved.
            movedEventArgs = new AdvancedListBoxMovedEventArgs(args.MovingActionType, args.DestinationItem, args.MovingItems, args.EffectiveItems, args.Direction, args.DestinationState);
            OnItemsMoved(movedEventArgs);
        }

        #endregion

        #endregion

        #region - MovingTimerOnTick -

        /// <summary>
        /// Each tick of `_movingTimer` (100 ms, set in InitializeControl) scrolls one small step in
        /// ManualScrollDirection. SmallChange equals ScrollerValuesPerItem.
        /// </summary>
        void MovingTimerOnTick(object sender, EventArgs e)
        {
            _scroller.PerformSmallChange(ManualScrollDirection);
        }

        #endregion

        #region - GetCurrentShadowProvider -

        /// <summary>
        /// Chooses the text shadow for an item state. A user-set provider that is not default wins
        /// outright. Otherwise disabled beats pressed, pressed beats highlighted, and highlighted
        /// beats selected. Example: an enabled item in state Pressed|Selected gets
        /// `_defaultTextShadowProviderPressed`. If that provider were null, it falls back to
        /// `_defaultTextShadowProvider`. The result may be null.
        /// </summary>
        [CanBeNull]
        TextShadowProvider GetCurrentShadowProvider(EListItemState state)
        {
            TextShadowProvider shadowProvider = null;
            if (_textShadowProvider != null && !_textShadowProvider.IsDefault)
            {
                shadowProvider = _textShadowProvider;
            }
            else
            {
                if (!Enabled)
                {
                    shadowProvider = _defaultTextShadowProviderDisabled;
                }
                else if ((state & EListItemState.Pressed) != 0)
                {
                    shadowProvider = _defaultTextShadowProviderPressed;
                }
                else if ((state & EListItemState.Highlighted) != 0)
                {
                    shadowProvider = _defaultTextShadowProviderHighlighted;
                }
                else if ((state & EListItemState.Selected) != 0)
                {
                    shadowProvider = _defaultTextShadowProviderSelected;
                }

                if (shadowProvider == null && _defaultTextShadowProvider != null)
                {
                    shadowProvider = _defaultTextShadowProvider;
                }
            }
            return shadowProvider;
        }

        #endregion

        #region - TextShadowProviderOnPropertyChanged -

        /// <summary>
        /// Any property change on a shadow provider repaints the whole control, since shadows are
        /// drawn with the item text.
        /// </summary>
        void TextShadowProviderOnPropertyChanged(object sender, EventArgs e)
        {
            ForceRedraw();
        }

        #endregion

        #region - SortByText -

        /// <summary>
        /// Orders root items by Text using string.CompareTo, which compares with the current
        /// culture.
        /// </summary>
        public void SortByText()
        {
            Sort((itemOne, itemTwo) => itemOne.Text.CompareTo(itemTwo.Text));
        }

        #endregion

        #region - SortByTag -

        /// <summary>
        /// Comparer&lt;object&gt;.Default orders a null Tag before any non-null one. It throws if a
        /// non-null Tag does not implement IComparable.
        /// </summary>
        public void SortByTag()
        {
            Sort((itemOne, itemTwo) => Comparer<object>.Default.Compare(itemOne.Tag, itemTwo.Tag));
        }

        #endregion

        #region - SortByValue -

        public void SortByValue()
        {
            Sort((itemOne, itemTwo) => Comparer<object>.Default.Compare(itemOne.Value, itemTwo.Value));
        }

        #endregion

        #region - Sort -

        /// <summary>
        /// Sorts only the root collection with the given comparison. List.Sort is not stable, so
        /// items that compare equal may change relative order.
        /// </summary>
        public void Sort(Comparison<AdvancedListItem> comparedDelegate)
        {
            BeginSafeInit();
            try
            {
                // The root items are sorted and become the new root Items collection. Nested
                // sub-items stay under their parents.
                var tempList = new List<AdvancedListItem>(_items);
                // The sort runs on a copy, so `_items` is never seen half-sorted.
                tempList.Sort(comparedDelegate);

                // Handlers are detached from the old collection before it is replaced, so the
                // discarded list no longer feeds this control.
                Items.AddingNew -= ItemsOnAddingNew;
                Items.ListChanged -= ItemsOnListChanged;

                // Constructing a BindingList raises no ListChanged. The flat list and index set
                // are left as they are, and they still hold the same items.
                // InitializeItemsCollection then reattaches the handlers to the new list.
                _items = new BindingList<AdvancedListItem>(tempList);
                InitializeItemsCollection();

            }
            finally
            {
                EndSafeInit();
            }
            // Repaint is requested after EndSafeInit, once the new order is in place.
            Invalidate();
        }

        #endregion

        #region - AllItemsRegion -

        #region - Internal Functions -

        /// <summary>
        /// Registers a nested item in the flat list. Returns true only when it was appended, and
        /// false when its global index was already present.
        /// </summary>
        internal bool AddSubItem(AdvancedListItem subItem)
        {
            // Set.Add returns true when the index is already tracked, so the item is appended to
            // the flat list only the first time its global index is recorded.
            if (!_allItemsIndexes.Add(subItem.GlobalIndex))
            {
                _allItemsList.Add(subItem);
                return true;
            }
            return false;
        }

        internal bool RemoveSubItemWithChilds(AdvancedListItem subItem)
        {
            return RemoveSubItemWithChilds(subItem, true);
        }
        
        /// <summary>
        /// Pass false for redrawAfter when removing in a batch, so the caller can redraw once at
        /// the end. Returns false, with no side effects, when the item's index is not registered.
        /// </summary>
        internal bool RemoveSubItemWithChilds(AdvancedListItem subItem, bool redrawAfter)
        {
            if (!_allItemsIndexes.Contains(subItem.GlobalIndex))
            {
                return false;
            }

            BeginSafeInit();
            try
            {
                // start remove item recoursively
                RemoveSubItemRecoursively(subItem);
            }
            finally
            {
                EndSafeInit();
            }

            if (redrawAfter)
            {
                ForceRedrawAndAppearance();
            }
            return true;
        }

        #endregion

        #region - Private Functions -

        /// <summary>
        /// Unregisters an item and all its descendants from the flat list and index set. It does
        /// not touch the parent's SubItems or the root `_items` collection.
        /// </summary>
        private void RemoveSubItemRecoursively(AdvancedListItem subItem)
        {
            // The index guard also ends recursion for any descendant that was already
            // unregistered.
            if (!_allItemsIndexes.Contains(subItem.GlobalIndex))
                return;

            // UnSubscribeItem clears Parent and ParentListBox before the item leaves the flat
            // list.
            UnSubscribeItem(subItem);
            _allItemsList.Remove(subItem);
            _allItemsIndexes.Remove(subItem.GlobalIndex);
            // Children are visited only when CanExpand is true.
            if (subItem.CanExpand)
            {
                foreach (AdvancedListItem child in subItem.SubItems)
                {
                    RemoveSubItemRecoursively(child);
                }
            }
        }

        #endregion

        #endregion

        #region - RemoveItemRegion -

        /// <summary>
        /// Removes the items returned by GetEffectiveItems for the current selection, rather than
        /// the raw selection that RemoveSelectedItems uses.
        /// </summary>
        public void RemoveSelectedEffectiveItems()
        {
            if (SelectedItemsExist)
            {
                RemoveItems(GetEffectiveItems(SelectedItemsList));
            }
        }

        public void RemoveSelectedItems()
        {
            if (SelectedItemsExist)
            {
                RemoveItems(SelectedItems);
            }
        }

        [Obsolete("Use RemoveSelectedItems insted")]
        public void RemoveSelectedItem()
        {
            if (SelectedItemsExist)
            {
                RemoveItems(SelectedItems);
            }
        }

        /// <summary>
        /// Single-item form that wraps the item in a one-element array.
        /// </summary>
        public void RemoveItem(AdvancedListItem removedItem)
        {
            RemoveItems(new[] { removedItem });
        }

        /// <summary>
        /// Removes each item, together with its descendants, from this list box inside one SafeInit
        /// block. A null item or an item owned by another list box throws midway. Items processed
        /// before it stay removed.
        /// </summary>
        public void RemoveItems(IEnumerable<AdvancedListItem> removedItems)
        {
            BeginSafeInit();
            try
            {
                foreach (AdvancedListItem item in removedItems)
                {
                    if (item == null)
                    {
                        throw new NullReferenceException("parameter 'removedItem' can't be null");
                    }
                    // An item is accepted only if it is attached to this exact list box.
                    if (!item.IsParentListBoxExist || item.ParentListBox != this)
                    {
                        EndSafeInit();
                        throw new ArgumentException("removed Item should be attached to current AdvancedListBox");
                    }

                    // A child is removed through its parent. A root item is unregistered with its
                    // descendants here, without an immediate redraw.
                    if (item.IsParentExist)
                    {
                        item.Parent.RemoveSubItem(item);
                    }
                    else
                    {
                        RemoveSubItemWithChilds(item, false);
                    }
                    // For a child item this Remove finds nothing in the root list and has no
                    // effect. For a root item it raises ItemDeleted, which redraws.
                    _items.Remove(item);
                }
            }
            finally
            {
                EndSafeInit();
            }
        }

        [Obsolete]
        public void RemoveIndex(int index)
        {
            // An out-of-range index is ignored silently, with no exception.
            if (index < 0 ||
                index >= _items.Count)
            {
                return;
            }

            RemoveItem(_items[index]);
        }

        #endregion

        #region - GetZoomedItemImage -

        /// <summary>
        /// Scales the image to fit a square of side ItemHeight minus the vertical item padding.
        /// With the defaults this is 20 - (1 + 1) = 18. It returns a new Bitmap the caller owns. If
        /// anything throws, it returns the same image that was passed in.
        /// </summary>
        [NotNull]
        public Image GetZoomedItemImage(Image image)
        {
            try
            {
                int maxSize = ItemHeight - ItemPadding.Vertical;
                var resizeSize = (SizeF)GetZoomedSize(image.Size, new Size(maxSize, maxSize));
                // Fractional sizes are truncated to whole pixels.
                var bit = new Bitmap((int)resizeSize.Width, (int)resizeSize.Height);
                using (Graphics g = Graphics.FromImage(bit))
                {
                    QualityManager.PrepareGraphics(g);
                    g.DrawImage(image, new RectangleF(PointF.Empty, resizeSize));
                }
                return bit;
            }
            catch
            {
                return image;
            }
        }

        #endregion

        #region - Fields -

        #region - Misc -

        int _itemHeight = 20;
        Padding _itemPadding = new Padding(3, 1, 3, 1);
        Padding _itemTextPadding = new Padding(0, 0, 0, 0);
        int _indent = 10;
        int _itemsModifiedWaitTime = 500;
        bool _isCheckBoxesLeftAligned = true;
        bool _imageLeftAligned = true;
        StringTrimming _itemTextTrimming = StringTrimming.EllipsisCharacter;
        bool _isSupportSimpleOptimization = true;
        bool _tabStopFrame = true;
        StringAlignment _itemsVerticalAlignment = StringAlignment.Center;
        ContentAlignment _backgroundIconAlign = ContentAlignment.BottomRight;

        Padding _contentPadding = new Padding(3);
        bool _isAllowKeyboard = true;
        bool _drawTreeLines = true;
        SelectionMode _selectionMode = SelectionMode.One;

        protected readonly AdvancedStatesImageRenderer _nodeOpenedRenderer = new AdvancedStatesImageRenderer();
        protected readonly AdvancedStatesImageRenderer _nodeClosedRenderer = new AdvancedStatesImageRenderer();
        protected readonly AdvancedStatesImageRenderer _checkRenderer = new AdvancedStatesImageRenderer();
        protected readonly AdvancedStatesImageRenderer _checkXRenderer = new AdvancedStatesImageRenderer();

        List<string> _dragAllowedFileExtensions = new List<string>();
        string _draggedString = string.Empty;

        #endregion

        #region - InfoText -

        /// <summary>
        /// Format string with one placeholder, e.g. 5 yields "(5)".
        /// </summary>
        string _rowsFormat = "({0})";

        #endregion

        #region - Colors -

        Color _linesColor = Color.DimGray;
        Color _itemsBackgroundColor = Color.White;
        bool _isShowBackground = true;

        Color _selectedColor = Color.Red;
        Color _highlightedColor = Color.HotPink;
        Color _pressedColor = Color.DarkRed;
        Color _dragColor = Color.DeepSkyBlue;

        int _gridSize = 1;
        bool _isDrawGrid = true;
        Color _gridColor = Color.DarkGray;

        // rendering colors
        Color _selectedStartColor = Color.FromArgb(255, 180, 180);
        Color _selectedEndColor = Color.White;
        Color _highlightedStartColor = Color.FromArgb(255, 216, 216);
        Color _highlightedEndColor = Color.White;
        Color _pressedStartColor = Color.FromArgb(255, 190, 190);
        Color _pressedEndColor = Color.White;
        Color _editStartColor = Color.FromArgb(255, 190, 190);
        Color _editEndColor = Color.White;
        Color _pressedBorderColor = Color.FromArgb(255, 180, 180);
        Color _highlightedBorderColor = Color.FromArgb(255, 200, 200);
        Color _selectedBorderColor = Color.FromArgb(255, 170, 170);
        Color _editBorderColor = Color.FromArgb(255, 170, 170);

        #endregion

        #region - InfoTextFields -

        string _currentDragBlockedReason = string.Empty;

        ContentAlignment _infoTextAlign = ContentAlignment.MiddleCenter;
        Padding _infoTextPadding = new Padding(3);

        #endregion

        Point _movingHoverLastPoint = Point.Empty;
        HitListBoxArea _listBoxHitArea = HitListBoxArea.Empty;
        /// <summary>
        /// Fixed 200 ms span.
        /// </summary>
        readonly TimeSpan _editingEndDuration = new TimeSpan(0, 0, 0, 0, 200);
        DateTime _doubleClickStartTime = DateTime.MinValue;
        /// <summary>
        /// Lock object taken around every write of ListBoxHitArea in this file.
        /// </summary>
        readonly Object _lockMouseActivity = new object();

        #endregion

        #region - NewCode -

        #region - Constructors -

        /// <summary>
        /// Collections, timers, scroll bars and the edit box are created before InitializeControl,
        /// because that method configures them and subscribes to their events.
        /// </summary>
        public AdvancedListBox()
        {
            AutoScaleMode = AutoScaleMode.None;

            _skinControlType = ESkinControlType.ListBox;
            _isSkinAllowed = true;
            SetStyle(ControlStyles.Selectable, true);
            _scroller = new AdvancedVScrollBar();
            _horScroller = new AdvancedHScrollBar();
            _allItemsIndexes = new Set<int>();
            _allItemsList = new BindingList<AdvancedListItem>();
            _items = new BindingList<AdvancedListItem>();
            _editBox = new TextBox();
            _movingTimer = new Timer();
            _timerItemsModifiedAtTime = new Timer();
            _timerItemsModifiedAtTime.Tick += TimerItemsModifiedAtTimeTick;
            // The items-modified debounce interval is read from ItemsModifiedWaitTime once, at
            // construction.
            _timerItemsModifiedAtTime.Interval = ItemsModifiedWaitTime;
            lblInfo = new AdvancedLabel();
            InitializeControl();
            InitializeMe();
        }

        void InitializeMe()
        {
            BackColor = Color.Transparent;
        }

        #endregion

        #region - InitializeControl -

        /// <summary>
        /// Loads the default expand/collapse glyphs and sets up both scroll bars, the inline edit
        /// box, the timers, the collections and the shadow providers. Check and background skins
        /// get default images only in design mode.
        /// </summary>
        void InitializeControl()
        {
            _nodeOpenedRenderer.ControlName = ESkinControlType.ListBox + "NO";
            _nodeClosedRenderer.ControlName = ESkinControlType.ListBox + "NC";
            _nodeClosedRenderer.DefaultSkinImage = Image.FromStream(EmbeddedLoader.Get(EResourceEmbedded.NavigatePlus));
            _nodeClosedRenderer.ResetDefaultFinalSize();
            _nodeOpenedRenderer.DefaultSkinImage = Image.FromStream(EmbeddedLoader.Get(EResourceEmbedded.NavigateMinus));
            _nodeOpenedRenderer.ResetDefaultFinalSize();
            _checkRenderer.ControlName = ESkinControlType.CheckBox.ToString();
            _checkXRenderer.ControlName = ESkinControlType.CheckBox + "X";

            if (UIEnvironment.DesignMode)
            {
                _advancedImageRenderer.DefaultSkinImage = Resources.ListBoxBackground;
                _advancedImageRenderer.BeginInit();
                // Start and end margins of ScrollerValuesPerItem are kept unstretched in both
                // directions when the background image is resized.
                _advancedImageRenderer.NotResizedDefaultHorizontalItems.Add(new NotResizedItem(ScrollerValuesPerItem, ENotResizedPart.Start));
                _advancedImageRenderer.NotResizedDefaultHorizontalItems.Add(new NotResizedItem(ScrollerValuesPerItem, ENotResizedPart.End));

                _advancedImageRenderer.NotResizedDefaultVerticalItems.Add(new NotResizedItem(ScrollerValuesPerItem, ENotResizedPart.Start));
                _advancedImageRenderer.NotResizedDefaultVerticalItems.Add(new NotResizedItem(ScrollerValuesPerItem, ENotResizedPart.End));
                _advancedImageRenderer.EndInit();

                _checkRenderer.DefaultSkinImage = DefaultCheckImage;
                _checkRenderer.ResetDefaultFinalSize();

                _checkXRenderer.DefaultSkinImage = DefaultCheckXImage;
                _checkXRenderer.ResetDefaultFinalSize();
            }

            _scroller.Name = "VertScroller";
            _scroller.Maximum = 100;
            _scroller.Dock = DockStyle.Right;
            _scroller.IsSkinAllowed = true;
            _scroller.SkinControlType = ESkinControlType.ScrollVertical;
            // One small scroll step equals ScrollerValuesPerItem, matching the step used by
            // MovingTimerOnTick.
            _scroller.SmallChange = ScrollerValuesPerItem;
            _scroller.LargeChange = 30;
            _scroller.TabStop = false;
            _scroller.ValueChanged += ScrollerOnValueChanged;
            Controls.Add(_scroller);
            // Both scroll bars start hidden and disabled.
            _scroller.Visible = false;
            _scroller.Enabled = false;

            _horScroller.Name = "HorScroller";
            _horScroller.Maximum = 100;
            _horScroller.Dock = DockStyle.Bottom;
            _horScroller.IsSkinAllowed = true;
            _horScroller.TabStop = false;            
            _horScroller.SkinControlType = ESkinControlType.ScrollHorizontal;
            _horScroller.SmallChange = ScrollerValuesPerItem;
            _horScroller.LargeChange = 30;
            _horScroller.ValueChanged += ScrollerOnValueChanged;
            Controls.Add(_horScroller);
            _horScroller.Visible = false;
            _horScroller.Enabled = false;

            _editBox.BorderStyle = BorderStyle.FixedSingle;
            // The inline editor accepts at most 100 characters. Its width is recalculated as text
            // changes in EditBoxChangeWidth.
            _editBox.MaxLength = 100;
            _editBox.Font = Font;
            _editBox.Validating += EditBoxOnValidating;
            _editBox.LostFocus += EditBoxOnLostFocus;
            _editBox.KeyPress += EditBoxKeyPress;
            _editBox.TextChanged += EditBoxOnTextChanged;
            _editBox.Visible = false;
            Controls.Add(_editBox);
            _editBox.Height = 13;
            _editBox.TabStop = false;
            _movingTimer.Interval = 100;
            _movingTimer.Tick += MovingTimerOnTick;
            _movingTimer.Stop();

            _editingBeforeStartTimer = new Timer();
            // Interval matches the system double-click time.
            _editingBeforeStartTimer.Interval = SystemInformation.DoubleClickTime;
            _editingBeforeStartTimer.Tick += EditingBeforeStartTimerOnTick;

            InitializeCollections();

            _textShadowProvider = new TextShadowProvider();
            _textShadowProvider = new TextShadowProvider();
            _textShadowProvider.PropertyChanged += TextShadowProviderOnPropertyChanged;

            // The fallback shadow is a silver shadow offset by (1, 1) with opacity value 100. It
            // is used when no state-specific default applies.
            _defaultTextShadowProvider = new TextShadowProvider();
            _defaultTextShadowProvider.UseShadow = true;
            _defaultTextShadowProvider.ShadowOffset = new Point(1, 1);
            _defaultTextShadowProvider.ShadowColor = Color.Silver;
            _defaultTextShadowProvider.ShadowOpaque = 100;
            _defaultTextShadowProvider.PropertyChanged += TextShadowProviderOnPropertyChanged;

            lblInfo.AutoSize = true;
            lblInfo.Visible = false;
            Controls.Add(lblInfo);
        }
        
        #endregion

        #region - Collections -

        #region - InitializeCollections -
        
        /// <summary>
        /// The flat collection is wired first, then the root collection.
        /// </summary>
        void InitializeCollections()
        {
            InitializeAllItemsCollection();
            InitializeItemsCollection();
        }

        /// <summary>
        /// Also called by Sort to attach the handlers to the replacement collection.
        /// </summary>
        void InitializeItemsCollection()
        {
            _items.ListChanged += ItemsOnListChanged;
            _items.AddingNew += ItemsOnAddingNew;
            _items.RaiseListChangedEvents = true;
        }

        void InitializeAllItemsCollection()
        {
            _allItemsList.ListChanged += AllItemsOnListChanged;
            _allItemsList.AddingNew += AllItemsOnAddingNew;
            _allItemsList.RaiseListChangedEvents = true;
        }
        #endregion

        #region - Events -

        #region - EditBoxKeyPress -

        /// <summary>
        /// Enter (13) commits the edit and Escape (27) cancels it. Other keys pass through to the
        /// text box.
        /// </summary>
        void EditBoxKeyPress(object sender, KeyPressEventArgs e)
        {
            char key = e.KeyChar;
            switch (key)
            {
                case (char)13:
                    EndEditing(true);
                    e.Handled = true;
                    break;
                case (char)27:
                    EndEditing(false);
                    e.Handled = true;
                    break;
            }

            // Only after a handled key is the control repainted and focus return scheduled.
            if (e.Handled)
            {
                ForceRedraw();
                _isDefferedSetFocus = true;
            }
        }

        #endregion

        #region - EditBoxOnTextChanged -

        /// <summary>
        /// Width updates are skipped while the editor is hidden.
        /// </summary>
        void EditBoxOnTextChanged(object sender, EventArgs args)
        {
            if (!_editBox.Visible)
                return;

            EditBoxChangeWidth();
        }

        /// <summary>
        /// Grows the editor to the measured text width plus 25 pixels, capped at the width of the
        /// area where editing began. Example: text measuring 80 px gives 105, and with an initial
        /// width of 90 the editor stays 90.
        /// </summary>
        void EditBoxChangeWidth()
        {
            try
            {
                var sz = TextRenderer.MeasureText(_editBox.Text, _editBox.Font);
                int newWidth = sz.Width + 25;
                _editBox.Width = Math.Min(newWidth, _editingInitialRect.Width);

                // A length jump of more than one character, such as a paste or a block delete,
                // resets the caret to force the text box to re-scroll. The user's selection is
                // then restored.
                if (Math.Abs(_editBoxTextLastLength - _editBox.TextLength) > 1)
                {
                    int selectionStart = _editBox.SelectionStart;
                    int selectionLength = _editBox.SelectionLength;

                    // force scroll to end of string
                    _editBox.SelectionStart = 0;
                    _editBox.SelectionStart = selectionStart;
                    _editBox.SelectionLength = selectionLength;
                }

                _editBoxTextLastLength = _editBox.TextLength;
            }
            catch (Exception ex)
            {
                // Measuring or resizing failures are logged and swallowed, so typing continues.
                LogWriter.AddException(ex, "Can't expand width of edit box.");
            }
        }

        #endregion

        #region - EditBoxOnLostFocus -

        /// <summary>
        /// Losing focus ends editing through PerformEndEditing.
        /// </summary>
        void EditBoxOnLostFocus(object sender, EventArgs e)
        {
            PerformEndEditing();
        }

        #endregion

        #region - EditBoxOnValidating -

        /// <summary>
        /// Cancelling Validating keeps focus in the editor while CheckValidating returns false.
        /// </summary>
        void EditBoxOnValidating(object sender, CancelEventArgs e)
        {
            e.Cancel = !CheckValidating();
        }

        #endregion

        #region - ScrollerOnValueChanged -

        /// <summary>
        /// Scrolling ends any active edit. It also recomputes what lies under the unmoved mouse,
        /// because the content moved beneath it.
        /// </summary>
        void ScrollerOnValueChanged(object sender, EventArgs e)
        {
            CheckCachedImage();
            PerformEndEditing();

            // A full redraw happens only if the hit area changed. Otherwise only the cached image
            // is rechecked.
            var hitTestArea = GetHitTestArea();
            // check mouse hitarea. if item under mouse change, redraw listbox
            if (!hitTestArea.Equals(ListBoxHitArea))
            {
                lock (_lockMouseActivity)
                {
                    ListBoxHitArea = hitTestArea;
                }
                ForceRedraw();
            }
            else
            {
                CheckCachedImage();
            }

            OnScrollValueChanged();
            PerformSetFocus();
        }

        #endregion

        #region - ItemsOnListChanged -

        /// <summary>
        /// Keeps the flat list in step with root-collection changes. A deletion only redraws, since
        /// unregistering is done by the remove methods. An addition registers the item. A Reset
        /// unsubscribes and forgets every registered item.
        /// </summary>
        void ItemsOnListChanged(object sender, ListChangedEventArgs e)
        {
            if (e.ListChangedType == ListChangedType.ItemDeleted)
            {
                ForceRedrawAndAppearance();
            }
            else if (e.ListChangedType == ListChangedType.ItemAdded)
            {
                AdvancedListItem addedItem = _items[e.NewIndex];

                if (addedItem != null)
                {
                    // Same test as in AddSubItem: the item reaches _allItemsList only when its
                    // global index is new to the set.
                    if (!_allItemsIndexes.Add(addedItem.GlobalIndex))
                    {
                        _allItemsList.Add(addedItem);
                    }
                }
                else
                {
                    // A null entry added to the root collection is rejected with an exception.
                    throw new NullReferenceException("Added item is Null");
                }
            }
            else if (e.ListChangedType == ListChangedType.Reset)
            {
                // Every item in the flat list is unsubscribed before the flat list and the index
                // set are cleared together.
                foreach (AdvancedListItem child in _allItemsList)
                {
                    UnSubscribeItem(child);
                }

                _allItemsList.Clear();
                _allItemsIndexes.Clear();
            }
        }

        #endregion

        #region - ItemsOnAddingNew -

        /// <summary>
        /// Items created through AddNew are registered here, before the ItemAdded notification
        /// arrives.
        /// </summary>
        void ItemsOnAddingNew(object sender, AddingNewEventArgs e)
        {
            AdvancedListItem newItem = e.NewObject as AdvancedListItem;
            if (newItem == null)
                return;

            // Uses the same Set.Add test as the ListChanged handler, so the AddingNew and
            // ItemAdded paths treat an index the same way.
            if (!_allItemsIndexes.Add(newItem.GlobalIndex))
            {
                _allItemsList.Add(newItem);
            }
        }

        #endregion

        #region - AllItemsOnAddingNew -

        /// <summary>
        /// Subscribes a newly created flat-list item to this control, except in design mode. It
        /// then redraws and signals a modification.
        /// </summary>
        void AllItemsOnAddingNew(object sender, AddingNewEventArgs e)
        {
            AdvancedListItem newItem = e.NewObject as AdvancedListItem;
            if (newItem != null)
            {
                if (!DesignMode)
                {
                    InitializeNewItem(newItem);
                }
                ForceRedrawAndAppearance();
                SendItemModified();
            }
        }

        #endregion

        #region - AllItemsOnListChanged -

        /// <summary>
        /// Reacts to flat-list changes. Every branch, and unlisted change types too, ends in
        /// SendItemModified.
        /// </summary>
        void AllItemsOnListChanged(object sender, ListChangedEventArgs e)
        {
            AdvancedListItem newItem;
            if (e.ListChangedType == ListChangedType.ItemDeleted)
            {
                ForceRedrawAndAppearance();
                // Once the last item is gone, the hit area is set to EmptyPlace so nothing stale
                // stays highlighted, and the info text is refreshed.
                if (AllItemsCount == 0)
                {
                    lock (_lockMouseActivity)
                    {
                        ListBoxHitArea = new HitListBoxArea(EHitListBoxArea.EmptyPlace);
                    }
                    InfoTextRefresh(true, false);
                }
            }
            else if (e.ListChangedType == ListChangedType.ItemAdded)
            {
                if (!DesignMode)
                {
                    InfoTextRefresh(true, false);
                    newItem = _allItemsList[e.NewIndex];
                    // CheckSubItem adds the new item's children to the flat list. Each of those
                    // additions re-enters this handler, so a whole subtree is registered level by
                    // level.
                    CheckSubItem(newItem);
                    // During initialization, cache clearing and appearance updates are only
                    // flagged to run later, not done per item.
                    if (!IsInit)
                    {
                        if (IsItemVisible(newItem))
                        {
                            ClearCacheImage();
                        }
                        UpdateAppearance();
                    }
                    else
                    {
                        _isDefferedClearCacheImage = true;
                        _isDefferedUpdateAppearance = true;
                    }
                }
            }
            else if (e.ListChangedType == ListChangedType.Reset)
            {
                // A Reset scrolls back to the origin by clearing VirtualControlOffset.
                BeginSafeInit();
                try
                {
                    VirtualControlOffset = Point.Empty;
                    ForceRedrawAndAppearance();
                }
                finally
                {
                    EndSafeInit();
                }
                InfoTextRefresh(true, false);
            }

            SendItemModified();
        }

        /// <summary>
        /// Raises ItemsModified at once, and restarts the countdown for ItemsModifiedAtTime.
        /// Example: three changes 100 ms apart with the 500 ms default wait give three immediate
        /// events, then one delayed event about 500 ms after the last change.
        /// </summary>
        void SendItemModified()
        {
            if (!RaiseItemModifiedEvents)
                return;

            OnItemsModified();
            // Stop before Start restarts the countdown. Calling Start on a Windows Forms Timer
            // that is already running does not reset it.
            if (_timerItemsModifiedAtTime.Enabled)
            {
                _timerItemsModifiedAtTime.Stop();
            }
            _timerItemsModifiedAtTime.Start();
        }

        /// <summary>
        /// The timer is one-shot: it stops itself before raising the delayed event.
        /// </summary>
        void TimerItemsModifiedAtTimeTick(object sender, EventArgs e)
        {
            _timerItemsModifiedAtTime.Stop();

            OnItemsModifiedAtTime();
        }

        #endregion

        #endregion

        #region - CheckSubItem -

        /// <summary>
        /// Subscribes the item and registers its direct children, inside a SafeInit block.
        /// </summary>
        void CheckSubItem(AdvancedListItem item)
        {
            BeginSafeInit();
            try
            {
                InitializeNewItem(item);
                if (item.CanExpand)
                {
                    foreach (AdvancedListItem child in item.SubItems)
                    {
                        // Children go through the same Set.Add test, so whether a child lands in
                        // the flat list follows the same rule as top-level items.
                        if (!_allItemsIndexes.Add(child.GlobalIndex))
                        {
                            _allItemsList.Add(child);
                        }
                    }
                }
            }
            finally
            {
                EndSafeInit();
            }
        }

        #endregion

        #region - InitializeNewItem -

        /// <summary>
        /// Takes ownership of an item. If another list box owned it, that box unsubscribes it
        /// first. With SelectionMode.None, a preset selection is cleared, except while a move is
        /// executing.
        /// </summary>
        void InitializeNewItem(AdvancedListItem newItem)
        {
            if (newItem.ParentListBox != this)
            {
                // notify old listbox insted our listbox it'll loose item
                if (newItem.ParentListBox != null)
                {
                    newItem.ParentListBox.UnSubscribeItem(newItem);
                }

                SubscribeItem(newItem);
            }
            // check selected from start
            if (newItem.Selected && !_isExecuteMoving)
            {
                if (SelectionMode == SelectionMode.None)
                {
                    newItem.Selected = false;
                }
                if (SelectionMode == SelectionMode.One)
                {
                    newItem.Selected = true;
                }
            }
        }

        /// <summary>
        /// Attaches the item to this list box. The event list must stay identical to the one in
        /// UnSubscribeItem, or handlers would be left behind.
        /// </summary>
        internal void SubscribeItem(AdvancedListItem item)
        {
            item.ParentListBox = this;
            item.Changed += NewItemOnChanged;
            item.Initializing += NewItemOnInitializing;
            item.CheckedChanged += NewItemOnCheckedChanged;
            item.CheckedChanging += NewItemOnCheckedChanging;
            item.SelectedChanged += NewItemOnSelectedChanged;
            item.SelectedChanging += NewItemOnSelectedChanging;
            item.ExpandStateChanged += NewItemOnExpandStateChanged;
            item.ExpandStateChanging += NewItemOnExpandStateChanging;
        }

        /// <summary>
        /// Raises ExpandStateChanging, then BeforeCollapse or BeforeExpand, and any listener can
        /// cancel. On an accepted collapse, if the selected item lies inside the collapsing node,
        /// the selection moves to that node. Example: with C selected under B under A, collapsing A
        /// walks C→B→A, and A becomes selected.
        /// </summary>
        void NewItemOnExpandStateChanging(object sender, AdvancedListNodeStateCancelEventArgs e)
        {
            OnExpandStateChanging(e);
            if (!e.Cancel)
            {
                var beforeArgs = new AdvancedListBoxCancelEventArgs(e.ExpandedItem);
                if (e.ItemOperationType == ENodeOperationType.Collapsing)
                {
                    OnBeforeCollapse(beforeArgs);
                }
                else
                {
                    OnBeforeExpand(beforeArgs);
                }
                e.Cancel = beforeArgs.Cancel;
            }
            if (!e.Cancel)
            {
                if (e.ItemOperationType == ENodeOperationType.Collapsing)
                {
                    // The walk climbs all the way to the root, even after the collapsing node has
                    // been found.
                    if (SelectedItem != null && SelectedItem.IsParentExist)
                    {
                        var tempItem = SelectedItem;
                        do
                        {
                            tempItem = tempItem.Parent;
                            if (e.ExpandedItem == tempItem)
                            {
                                tempItem.Selected = true;
                            }
                        } while (tempItem.IsParentExist);
                    }
                }
            }
        }

        /// <summary>
        /// Detaches the item completely: it clears Parent and ParentListBox and removes every
        /// handler added by SubscribeItem.
        /// </summary>
        internal void UnSubscribeItem(AdvancedListItem item)
        {
            item.Parent = null;
            item.ParentListBox = null;
            item.Changed -= NewItemOnChanged;
            item.Initializing -= NewItemOnInitializing;
            item.CheckedChanged -= NewItemOnCheckedChanged;
            item.CheckedChanging -= NewItemOnCheckedChanging;
            item.SelectedChanged -= NewItemOnSelectedChanged;
            item.SelectedChanging -= NewItemOnSelectedChanging;
            item.ExpandStateChanged -= NewItemOnExpandStateChanged;
            item.ExpandStateChanging -= NewItemOnExpandStateChanging;
        }

        /// <summary>
        /// Raises ExpandStateChanged, then AfterCollapse or AfterExpand.
        /// </summary>
        void NewItemOnExpandStateChanged(object sender, AdvancedListNodeStateEventArgs e)
        {
            OnExpandStateChanged(e);
            if (e.ItemOperationType == ENodeOperationType.Collapsing)
            {
                OnAfterCollapse(new AdvancedListItemEventArgs(e.ListItem));
            }
            else
            {
                OnAfterExpand(new AdvancedListItemEventArgs(e.ListItem));
            }
            // A redraw and a modification signal follow only in tree-view mode, and only when the
            // toggled item is visible.
            if (IsAllowTreeView && ((AdvancedListItem)sender).IsVisible)
            {
                ForceRedrawAndAppearance();
                SendItemModified();
            }
        }

        #endregion

        #endregion

        #endregion
    }
}
