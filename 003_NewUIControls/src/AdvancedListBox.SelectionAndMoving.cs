/*
 * Handles hit testing, check and selection changes, and reordering for the list box, both as a
 * flat list and as a tree. Hit tests convert a screen point to client space, classify it as
 * scroller, border strip, item or empty place, and then test the hit item's tree trigger and check
 * box. Check and selection changes run between BeginSafeInit and EndSafeInit. Their list-level
 * events are raised only when IsInit is false; otherwise they are flagged as pending. Moves go
 * through MoveItems, which takes either the flat index path or the tree path of per-step moving
 * events, then calls OnItemsReordered and redraws. The insert methods place items before, after or
 * inside a destination item and report failures as false.
 */
namespace NewUIControls
{
	using System;
    using System.Windows.Forms;
    using System.ComponentModel;
    using System.Drawing;

    using System.Collections.Generic;

    using NewHelpers.Logging;

    using Wintellect.PowerCollections;

    public partial class AdvancedListBox : AdvancedPanel
    {
        #region private Methods
        /// <summary>
        /// Returns true only when the cached rectangle has the same width as the current full
        /// visible window and covers it vertically. Example: cached 0..500 and window 100..300 of
        /// equal width give true. A window of 400..600 fails the bottom test and gives false, as
        /// does any width change.
        /// </summary>
        private bool CheckCachedWindow()
        {
            Rectangle windowRect;
            windowRect = GetFullVisibleWindow();
            if (_cachedWindowRect.Width != windowRect.Width)
            {
                return false;
            }

            if (_cachedWindowRect.Top > windowRect.Top)
            {
                return false;
            }

            if (_cachedWindowRect.Bottom < windowRect.Bottom)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Shows scrolling only when the collection is taller than the visible height, and sizes
        /// the scroller from their ratio and the overflow. Example: currentHeight 200 and
        /// collectionHeight 500 give TrackersCount 2.5 and Maximum 300. Equal heights hide
        /// scrolling and leave the scroller values untouched.
        /// </summary>
        private void CheckScroll(int currentHeight, int collectionHeight)
        {
            bool visible = currentHeight < collectionHeight;
            // ScrollEnabled is assigned only on a real change, so an unchanged state does not
            // rerun its setter.
            if (ScrollEnabled != visible)
            {
                ScrollEnabled = visible;
            }

            if (visible)
            {
                _scroller.TrackersCount = (float)collectionHeight / (float)currentHeight;
                _scroller.Maximum = collectionHeight - currentHeight;
            }            
        }

        /// <summary>
        /// Classifies a screen point and returns the area, the item under it with its index in
        /// _allItemsList, the point relative to that item, and whether the tree trigger or check
        /// box was hit. Points outside the client rectangle give None with no item.
        /// </summary>
        public HitListBoxArea GetHitTestArea(Point screenHitPoint)
        {
            EHitListBoxArea hitArea = EHitListBoxArea.None;
            AdvancedListItem item = null;
            Point itemMousePosition = Point.Empty;
            Point clientPoint = PointToClient(screenHitPoint);
            bool isCheckBoxHit = false;
            bool isTreeViewTriggerHit = false;

            if (ClientRectangle.Contains(clientPoint))
            {
                // The scroller is tested first, so where its bounds overlap the border or item
                // areas, the scroller wins.
                if (ScrollVisible && _scroller.Bounds.Contains(clientPoint))
                {
                    hitArea = EHitListBoxArea.Scroller;
                }
                else if (clientPoint.X <= _contentPadding.Left ||
                   clientPoint.X > _contentPadding.Left + VirtualWindowWidth ||
                   clientPoint.Y <= _contentPadding.Top ||
                   clientPoint.Y > _contentPadding.Top + VirtualWindowHeight)
                {
                    // Reached when the point is on or before the left or top padding edge, or
                    // beyond the padded virtual window. A pixel exactly at the left or top padding
                    // value therefore counts as border.
                    hitArea = EHitListBoxArea.Border;
                }
                else if (ScrollEnabled)
                {
                    // With scrolling enabled the area is reported as Item even when GetItemByPoint
                    // finds no item; only the non-scrolling branch turns such a point into
                    // EmptyPlace.
                    hitArea = EHitListBoxArea.Item;
                    // Item lookup works in the full item space, so the client point is converted
                    // before GetItemByPoint and before computing the position inside the item.
                    Point screenHitPointInItemsSpace = PointToFullFromClient(clientPoint);
                    item = GetItemByPoint(screenHitPointInItemsSpace);
                    itemMousePosition = GetItemMousePosition(item, screenHitPointInItemsSpace);
                    if (item != null)
                    {
                        // The expand trigger is considered only for items that can expand, and
                        // only when tree view is allowed.
                        if (IsAllowTreeView && item.CanExpand)
                        {
                            Rectangle treeViewImage = GetTriggerRectangleOfTreeControl(item);
                            isTreeViewTriggerHit = treeViewImage.Contains(itemMousePosition);
                        }
                        // The check box is tested when check boxes are shown and the item either
                        // leaves ShowCheckBox unset or sets it to true. An item whose ShowCheckBox
                        // is false opts out.
                        if (IsShowCheckBoxes && (!item.ShowCheckBox.HasValue || (item.ShowCheckBox.Value)))
                        {
                            Rectangle checkBoxRect = GetTriggerRectangleOfCheckBox(item);
                            isCheckBoxHit = checkBoxRect.Contains(itemMousePosition);
                        }
                    }
                }
                else if (IsItemsExist)
                {
                    Point screenHitPointInItemsSpace = PointToFullFromClient(clientPoint);
                    item = GetItemByPoint(screenHitPointInItemsSpace);
                    if (item != null)
                    {
                        hitArea = EHitListBoxArea.Item;
                        itemMousePosition = GetItemMousePosition(item, screenHitPointInItemsSpace);
                        if (IsAllowTreeView && item.CanExpand)
                        {
                            Rectangle treeViewImage = GetTriggerRectangleOfTreeControl(item);
                            isTreeViewTriggerHit = treeViewImage.Contains(itemMousePosition);
                        }
                        if (IsShowCheckBoxes && (!item.ShowCheckBox.HasValue || (item.ShowCheckBox.Value)))
                        {
                            Rectangle checkBoxRect = GetTriggerRectangleOfCheckBox(item);
                            isCheckBoxHit = checkBoxRect.Contains(itemMousePosition);
                        }
                    }
                    else
                    {
                        // Without scrolling, a point inside the content that hits no item is empty
                        // place.
                        hitArea = EHitListBoxArea.EmptyPlace;
                    }
                }
                else
                {
                    // With no items at all, the whole content area counts as empty place.
                    hitArea = EHitListBoxArea.EmptyPlace;
                }
            }
            return new HitListBoxArea(hitArea, item, _allItemsList.IndexOf(item), itemMousePosition, isTreeViewTriggerHit, isCheckBoxHit);
        }

        public HitListBoxArea GetHitTestArea()
        {
            // Control.MousePosition gives the cursor in screen coordinates, which is the input the
            // other overload expects.
            return GetHitTestArea(Control.MousePosition);
        }

        /// <summary>
        /// Returns the padding strip that contains the point. It returns None when the point is
        /// outside the client rectangle or inside the content area.
        /// </summary>
        private EHitBorderSide GetBorderArea(Point screenHitPoint)
        {
            var resultArea = EHitBorderSide.None;
            Point clientPoint = PointToClient(screenHitPoint);
            if (ClientRectangle.Contains(clientPoint))
            {
                // Sides are tested in the order top, bottom, left, right, so a corner point
                // reports Top or Bottom. When the scroller is visible, points over the
                // scroller are not classified.
                if ((!ScrollVisible) || (!_scroller.Bounds.Contains(clientPoint)))
                {
                    if (clientPoint.Y <= _contentPadding.Top)
                    {
                        resultArea = EHitBorderSide.Top;
                    }
                    else if (clientPoint.Y > _contentPadding.Top + VirtualWindowHeight)
                    {
                        resultArea = EHitBorderSide.Bottom;
                    }
                    else if (clientPoint.X <= _contentPadding.Left)
                    {
                        resultArea = EHitBorderSide.Left;
                    }
                    else if (clientPoint.X > _contentPadding.Left + VirtualWindowWidth)
                    {
                        resultArea = EHitBorderSide.Right;
                    }
                }
            }
            return resultArea;
        }

        public EHitBorderSide GetBorderArea()
        {
            return GetBorderArea(Control.MousePosition);
        }
        #endregion

        #region Change Item's inner values

        #region Checked Methods

        private void ProcessCheckEvent()
        {
            ProcessCheckEvent(null);
        }

        /// <summary>
        /// With event args, OnCheckedChanged for that item runs before the list-level check-state
        /// step. With null, only the check-state step runs.
        /// </summary>
        private void ProcessCheckEvent(AdvancedListItemEventArgs e)
        {
            if (e == null)
            {
                ProcessCheckStateEventInternal();
            }
            else
            {
                OnCheckedChanged(e);
                ProcessCheckStateEventInternal();
            }
        }

        /// <summary>
        /// Outside initialization this raises OnCheckStateChanged at once and clears the pending
        /// flag. During initialization it only marks the event as pending.
        /// </summary>
        private void ProcessCheckStateEventInternal()
        {
            if (!IsInit)
            {
                OnCheckStateChanged();
                _isDefferedCheckStateChangedEvent = false;
            }
            else
            {
                _isDefferedCheckStateChangedEvent = true;
            }
        }

        public void UncheckItems(IEnumerable<AdvancedListItem> items)
        {
            ChangeCheckingForItems(items, false);
        }

        /// <summary>
        /// Like CheckAll and ClearChecks, this does nothing when IsShowCheckBoxes is false, because
        /// it routes through ChangeCheckingForItems.
        /// </summary>
        public void UncheckAll()
        {
            UncheckItems(AllItems);
        }

        public void ClearChecks()
        {
            UncheckAll();
        }

        public void CheckItems(IEnumerable<AdvancedListItem> items)
        {
            ChangeCheckingForItems(items, true);
        }

        public void CheckAll()
        {
            CheckItems(AllItems);
        }

        /// <summary>
        /// Flips Checked on every listed item, and does nothing when check boxes are hidden.
        /// </summary>
        public void InvertCheckForItems(IEnumerable<AdvancedListItem> items)
        {
            if (!IsShowCheckBoxes)
            {
                return;
            }
            // The finally block keeps BeginSafeInit and EndSafeInit paired even when an item's
            // Checked setter throws.
            BeginSafeInit();
            try
            {
                foreach (var item in items)
                {
                    item.Checked = !item.Checked;
                }
            }
            finally
            {
                EndSafeInit();
            }
        }

        /// <summary>
        /// Sets Checked to the target value on the given items, and does nothing when check boxes
        /// are hidden.
        /// </summary>
        private void ChangeCheckingForItems(IEnumerable<AdvancedListItem> items, bool check)
        {
            if (!IsShowCheckBoxes)
            {
                return;
            }
            BeginSafeInit();
            try
            {
                foreach (var item in items)
                {
                    // Only items that differ are assigned, so items already in the target state
                    // never run the Checked setter.
                    if (item.Checked != check)
                    {
                        item.Checked = check;
                    }
                }
            }
            finally
            {
                EndSafeInit();
            }
        }
        #endregion

        #region Selection Methods

        private void ProcessSelectionEvent()
        {
            ProcessSelectionEvent(null);
        }

        /// <summary>
        /// With event args, OnSelectedChanged for that item runs before the list-level selection
        /// processing.
        /// </summary>
        private void ProcessSelectionEvent(AdvancedListItemEventArgs e)
        {
            if (e == null)
            {
                ProcessSelectionEventInternal();
            }
            else
            {
                OnSelectedChanged(e);
                ProcessSelectionEventInternal();
            }
        }

        /// <summary>
        /// Outside initialization, raises OnSelectionChanged when the selected set differs from the
        /// last reported set, or when _isSelectionChangeStarted is set. Every other path leaves the
        /// event marked as pending.
        /// </summary>
        private void ProcessSelectionEventInternal()
        { 
            if (!IsInit)
            {
                // Despite its name, this local becomes true when the current selection equals the
                // last reported one. Example: last reported {A, B}, now {B, A}: the counts match,
                // EqualSets is true, and without _isSelectionChangeStarted no event is raised.
                var selectionChanged = false;
                var cachedSelection = SelectedItemsList;
                if (_lastSelectionChangedItems != null)
                {
                    // Sets of different sizes cannot be equal, so the count check avoids the set
                    // comparison.
                    if (_lastSelectionChangedItems.Count == cachedSelection.Count)
                    {
                        selectionChanged = Algorithms.EqualSets(_lastSelectionChangedItems, cachedSelection);
                    }
                }
                if (!selectionChanged || _isSelectionChangeStarted)
                {
                    OnSelectionChanged();
                    // The reported selection becomes the baseline for the next comparison.
                    _lastSelectionChangedItems = cachedSelection ?? SelectedItemsList;
                    _isDefferedSelectionChangedEvent = false;
                    return;
                }
            }
            // Reached during initialization, or when the selection is unchanged and no change was
            // started.
            _isDefferedSelectionChangedEvent = true;
        }

        private void ChangeSelectionForItems(ICollection<AdvancedListItem> items, bool select)
        {
            ChangeSelectionForItems(items, select, false);
        }

        /// <summary>
        /// Selects or unselects the given items so that only the last item's setter runs without
        /// EditingByParent. Example with three items: the first two are changed with
        /// EditingByParent set, and the third is assigned plainly even if it already has the target
        /// value.
        /// </summary>
        private void ChangeSelectionForItems(ICollection<AdvancedListItem> items, bool select, bool resetOldSelection)
        {
            // Selecting a non-empty collection in SelectionMode.None throws; unselecting never
            // throws here.
            if (select && items.Count > 0 && SelectionMode == SelectionMode.None)
            {
                throw new ArgumentException("ListBox doesn't support selecting in SelectionMode:" + SelectionMode);
            }
            BeginSafeInit();
            try
            {
                if (resetOldSelection)
                {
                    // The selected items are read once before clearing. Each one is cleared with
                    // EditingByParent set, so the reset itself does not notify.
                    var selectedItemsCache = SelectedItemsList;
                    foreach (var selectedCachedItem in selectedItemsCache)
                    {
                        selectedCachedItem.EditingByParent = true;
                        selectedCachedItem.Selected = false;
                        selectedCachedItem.EditingByParent = false;
                    }
                }
                var i = 0;
                foreach (var item in items)
                {
                    i++;
                    // i counts from 1, so it equals items.Count exactly on the last element. An
                    // empty collection changes nothing.
                    if (i == items.Count)
                    {
                        //Send a selected changed event because the item is the last in the collection
                        item.Selected = select;
                    }
                    else if (item.Selected != select)
                    {
                        item.EditingByParent = true;
                        //Don't send a selected changed event 'cause the item is not the last in the collection
                        item.Selected = select;
                        item.EditingByParent = false;
                    }
                }
            }
            finally
            {
                EndSafeInit();
            }
        }

        public void UnselectItems(ICollection<AdvancedListItem> items)
        {
            ChangeSelectionForItems(items, false);
        }

        /// <summary>
        /// Selects every item in _allItemsList, then makes the first entry of Items the last active
        /// item when Items is not empty.
        /// </summary>
        public void SelectAll()
        {
            SelectItems(_allItemsList);
            if (Items.Count > 0)
            {
                LastActiveItem = Items[0];
            }
        }

        public void UnselectAll()
        {
            UnselectItems(_allItemsList);
        }

        public void ClearSelection()
        {
            UnselectAll();
        }

        /// <summary>
        /// Maps each index through AllItemsList; unlike SelectIndexes, this has no tree-view guard.
        /// </summary>
        public void UnselectIndexes(int[] indexes)
        {
            var unselectingItems = new List<AdvancedListItem>();
            foreach (var index in indexes)
            {
                unselectingItems.Add(AllItemsList[index]);
            }
            UnselectItems(unselectingItems.ToArray());
        }

        public void SelectItem(AdvancedListItem item)
        {
            SelectItem(item, false);
        }

        public void SelectItem(AdvancedListItem item, bool resetOldSelection)
        {
            SelectItems(new[] { item }, resetOldSelection);
        }

        public void SelectItems(ICollection<AdvancedListItem> item)
        {
            SelectItems(item, false);
        }

        public void SelectItems(ICollection<AdvancedListItem> items, bool resetOldSelection)
        {
            ChangeSelectionForItems(items, true, resetOldSelection);
        }

        public void SelectIndex(int index)
        {
            SelectIndexes(new[] { index });
        }

        /// <summary>
        /// Index-based selection is refused in tree mode with a WarningException. Otherwise each
        /// index is looked up in AllItemsList and the items are added to the selection without a
        /// reset.
        /// </summary>
        public void SelectIndexes(int[] indexes)
        {
            if (IsAllowTreeView)
            {
                throw new WarningException("Control can't work with indexes when property IsAllowTreeView is true. Please use other overloaded methods, which work with Items");
            }
            var selectingItems = new List<AdvancedListItem>();
            foreach (var index in indexes)
            {
                selectingItems.Add(AllItemsList[index]);
            }
            SelectItems(selectingItems.ToArray());
        }

        /// <summary>
        /// Applies a selection with modifier keys, only in SelectionMode.MultiExtended. Null or
        /// empty input, and any other mode, leave the selection unchanged.
        /// </summary>
        private void SelectItems(ICollection<AdvancedListItem> items, Keys modifiers)
        {
            if (items == null || items.Count == 0)
            {
                return;
            }
            if (SelectionMode == SelectionMode.MultiExtended)
            {
                bool shift = (modifiers & Keys.Shift) != 0;
                bool ctrl = (modifiers & Keys.Control) != 0;                
                BeginSafeInit();
                try
                {
                    // A click without Ctrl, or any combination with Shift, first clears the
                    // current selection. Ctrl alone keeps the selection and toggles.
                    if (!ctrl || shift)
                    {
                        foreach (var selectedItem in SelectedItems)
                        {
                            selectedItem.Selected = false;
                        }
                    } 
                    foreach (var item in items)
                    {
                        if (item != null)
                        {
                            item.EditingByParent = true;
                            // Shift selects every given item without toggling.
                            if (shift)
                            {
                                item.Selected = true;
                            }
                            else if (!item.Selected || (SelectedItemsCount > 1))
                            {
                                // Toggles unless the item is the only selected one. Example:
                                // Ctrl-click on A with A and B selected deselects A, since
                                // SelectedItemsCount is 2. Ctrl-click on A when only A is selected
                                // leaves it selected. A plain click selects, because the selection
                                // was cleared above.
                                item.Selected = !item.Selected;
                            }
                            item.EditingByParent = false;
                        }
                    }
                }
                finally
                {
                    EndSafeInit();
                }
            }
        }
        #endregion

        #region Moving Methods

        public void MoveSelectionUp()
        {
            MoveSelectionUp(1);
        }

        public void MoveSelectionDown()
        {
            MoveSelectionDown(1);
        }

        /// <summary>
        /// Moves the selected items stepCount positions toward the top. When moving is disallowed
        /// it returns before checking stepCount, so an invalid count does not throw in that case.
        /// </summary>
        public void MoveSelectionUp(int stepCount)
        {
            if (!_isAllowMoving)
            {
                return;
            }
            if (stepCount <= 0)
            {
                throw new ArgumentOutOfRangeException("stepCount", @"Step count should be greater than zero");
            }
            MoveSelection(-stepCount);
        }

        public void MoveSelectionDown(int stepCount)
        {
            if (!_isAllowMoving)
            {
                return;
            }
            if (stepCount <= 0)
            {
                throw new ArgumentOutOfRangeException("stepCount", @"Step count should be greater than zero");
            }
            MoveSelection(stepCount);
        }

        public void MoveItemDown(AdvancedListItem movingItem)
        {
            var items = new List<AdvancedListItem> { movingItem };
            MoveItemsDown(items, 1);
        }

        public void MoveItemDown(AdvancedListItem movingItem, int stepCount)
        {
            var items = new List<AdvancedListItem> { movingItem };
            MoveItemsDown(items, stepCount);
        }

        public void MoveItemsUp(List<AdvancedListItem> movingItems)
        {
            MoveItemsUp(movingItems, 1);
        }

        public void MoveItemUp(AdvancedListItem movingItem)
        {
            var items = new List<AdvancedListItem> { movingItem };
            MoveItemsUp(items, 1);
        }

        public void MoveItemUp(AdvancedListItem movingItem, int stepCount)
        {
            var items = new List<AdvancedListItem> { movingItem };
            MoveItemsUp(items, stepCount);
        }

        /// <summary>
        /// Checks, in this order, that moving is enabled, that the list is not null and that every
        /// item belongs to this list box. Only then does it check stepCount and move by a negative
        /// delta.
        /// </summary>
        public void MoveItemsUp(List<AdvancedListItem> movingItems, int stepCount)
        {
            if (!_isAllowMoving)
            {
                return;
            }
            if (movingItems == null)
            {
                throw new ArgumentNullException("movingItems");
            }
            for (int i = 0; i < movingItems.Count; i++)
            {
                AdvancedListItem dtoTag = movingItems[i];
                if (!dtoTag.IsParentListBoxExist || dtoTag.ParentListBox != this)
                {
                    throw new ArgumentException("Not all items in 'movingItems' belong to this ListBox.");
                }
            }
            if (stepCount <= 0)
            {
                throw new ArgumentOutOfRangeException("stepCount", @"Step count should be greater than zero");
            }
            MoveItems(movingItems, -stepCount);
        }

        public void MoveItemsDown(List<AdvancedListItem> movingItems)
        {
            MoveItemsDown(movingItems, 1);
        }

        /// <summary>
        /// Runs the same checks as MoveItemsUp, then moves by a positive delta.
        /// </summary>
        public void MoveItemsDown(List<AdvancedListItem> movingItems, int stepCount)
        {
            if (!_isAllowMoving)
            {
                return;
            }
            if (movingItems == null)
            {
                throw new ArgumentNullException("movingItems");
            }
            for (int i = 0; i < movingItems.Count; i++)
            {
                AdvancedListItem dtoTag = movingItems[i];
                if (!dtoTag.IsParentListBoxExist || dtoTag.ParentListBox != this)
                {
                    throw new ArgumentException("Not all items in 'movingItems' belong to this ListBox.");
                }
            }
            if (stepCount <= 0)
            {
                throw new ArgumentOutOfRangeException("stepCount", @"Step count should be greater than zero");
            }
            MoveItems(movingItems, stepCount);
        }

        /// <summary>
        /// Central move path. The flat path reorders by index, and the tree path raises a moving
        /// event per step. Afterwards it reports the reorder, marks the items modified and redraws.
        /// </summary>
        private void MoveItems(List<AdvancedListItem> movingItems, int delta)
        {
            if (movingItems == null || movingItems.Count == 0 || delta == 0)
            {
                return;
            }
            // _isExecuteMoving stays true for the whole move and is cleared after the
            // notifications.
            _isExecuteMoving = true;

            BeginSafeInit();
            // Despite its name, this flag is set when the flat path moved nothing because the
            // extreme item already sits at the edge. In that case no reorder notification or
            // redraw follows.
            var allItemsRemoved = false;
            try
            {
                if (!IsAllowTreeView)
                {
                    if (!MoveSelectionNoTreeView(movingItems, delta))
                    {
                        allItemsRemoved = true;
                        _isExecuteMoving = false;
                    }
                }
                else
                {
                    MoveSelectionWithTreeView(movingItems, delta);
                }
            }
            finally
            {
                EndSafeInit();
            }
            if (allItemsRemoved)
            {
                return;
            }
            OnItemsReordered();
            SendItemModified();
            _isExecuteMoving = false;
            ForceRedrawAndAppearance();
        }

        private void MoveSelection(int delta)
        {
            MoveItems(SelectedItemsList, delta);            
        }

        /// <summary>
        /// Works on a copy of the items and on their effective items, spends one iteration per unit
        /// of the absolute delta, then scrolls the selection into view.
        /// </summary>
        private void MoveSelectionWithTreeView(List<AdvancedListItem> items, int delta)
        {
            BeginSafeInit();
            try
            {
                var selectedItems = new List<AdvancedListItem>(items);
                var oldEffectiveItems = GetEffectiveItems(selectedItems);
                var stepsCount = Math.Abs(delta);
                var currentStep = 0;
                if (delta < 0)
                {
                    MoveSelectionWithTreeViewUp(currentStep, stepsCount, selectedItems, oldEffectiveItems);                    
                }
                else
                {
                    MoveSelectionWithTreeViewDown(currentStep, stepsCount, selectedItems, oldEffectiveItems);
                }
            }
            finally
            {
                EndSafeInit();
            }
            EnsureVisibleSelected();
        }

        public List<AdvancedListItem> GetEffectiveSelectedItems()
        {
            return GetEffectiveItems(SelectedItemsList);
        }

        /// <summary>
        /// Reduces a selection to the items that move on their own. For two or more items it drops
        /// any item whose HasAsParent is true for another listed item, drops unmoveable items, and
        /// orders the rest by TreeIndex. Example: C (TreeIndex 5) under P (4), plus P and Q (9),
        /// gives [P, Q]. A single item or an empty list is copied unfiltered.
        /// </summary>
        public static List<AdvancedListItem> GetEffectiveItems(List<AdvancedListItem> items)
        {
            if (items.Count > 1)
            {
                // The ordered dictionary keeps entries sorted by TreeIndex; two items with the
                // same TreeIndex would make Add throw.
                var preresult = new OrderedDictionary<int, AdvancedListItem>();
                items.ForEach(currentItem =>
                                  {
                                      if (currentItem.IsParentExist)
                                      {
                                          foreach (var selectedItem in items)
                                          {
                                              if (currentItem.HasAsParent(selectedItem))
                                              {
                                                  // This return only leaves the lambda, so the item is
                                                  // skipped in favour of its listed parent.
                                                  return;
                                              }
                                          }
                                      }
                                      if (currentItem.IsMoveable)
                                      {
                                          preresult.Add(currentItem.TreeIndex, currentItem);
                                      }
                                  });
                return new List<AdvancedListItem>(preresult.Values);
            }
            return new List<AdvancedListItem>(items);
        }

        /// <summary>
        /// Orders items by TreeIndex without filtering; lists of zero or one item are copied as
        /// they are.
        /// </summary>
        public static List<AdvancedListItem> GetSortedItems(List<AdvancedListItem> items)
        {
            if (items.Count > 1)
            {
                var preresult = new OrderedDictionary<int, AdvancedListItem>();
                items.ForEach(currentItem => preresult.Add(currentItem.TreeIndex, currentItem));
                return new List<AdvancedListItem>(preresult.Values);
            }
            return new List<AdvancedListItem>(items);
        }

        /// <summary>
        /// Moves the topmost effective item up by one neighbour per iteration. effectiveItems[0] is
        /// re-read each time, so later steps start from wherever the previous step left it.
        /// </summary>
        private void MoveSelectionWithTreeViewUp(int currentStep, int stepsCount,
            List<AdvancedListItem> currentItems, List<AdvancedListItem> effectiveItems)
        {
            if (effectiveItems == null || effectiveItems.Count == 0)
            {
                return;
            }
            while (currentStep < stepsCount)
            {
                var currentItem = effectiveItems[0];
                var prevItem = currentItem.GetPrevItem();
                var currentItemLevel = currentItem.Level;
                // An item that may not move up a level skips a shallower previous item, and one
                // that may not move down a level skips a deeper one; both use the previous item on
                // their own level instead. Example: a level-1 item whose previous item is its
                // level-0 parent, with IsAllowMoveUpLevel false, targets its previous sibling.
                if ((!currentItem.IsAllowMoveUpLevel) && (prevItem != null) && (prevItem.Level < currentItemLevel))
                {
                    prevItem = currentItem.GetPrevSameLevelItem();                    
                }
                if ((!currentItem.IsAllowMoveDownLevel) && (prevItem != null) && (prevItem.Level > currentItemLevel))
                {
                    prevItem = currentItem.GetPrevSameLevelItem();
                }
                // With no allowed target, the step is spent without raising an event.
                if (prevItem == null)
                {
                    currentStep++;
                    continue;
                }
                // The default is Before. A deeper previous item gives After, and an expandable
                // previous item on the same level gives InsideLast when the moving item may go
                // down a level.
                var destinationState = EListBoxMovingState.Before;
                var prevItemLevel = prevItem.Level;
                if (prevItemLevel > currentItemLevel)
                {
                    destinationState = EListBoxMovingState.After;
                }
                else if ((prevItemLevel == currentItemLevel) && (prevItem.IsExpandable) && (currentItem.IsAllowMoveDownLevel))
                {
                    destinationState = EListBoxMovingState.InsideLast;                    
                }
                var args = new AdvancedListBoxMovingEventArgs(prevItem, currentItems, effectiveItems,
                        EListBoxMovingDirection.Up, destinationState);
                // Handlers can cancel or suppress the move, or change the destination and moving
                // items. The move is performed only when neither flag is set and both of those
                // values are non-null.
                OnItemsMoving(args);
                if (!args.SupressAction && !args.Cancel)
                {
                    if (args.DestinationItem != null && args.MovingItems != null)
                    {
                        PerformMovingArgs(args);
                    }
                }
                currentStep++;
            }
        }

        /// <summary>
        /// Mirrors the upward move, using the last effective item. Like the upward move, it does
        /// nothing for an empty effectiveItems list.
        /// </summary>
        private void MoveSelectionWithTreeViewDown(int currentStep, int stepsCount,
            List<AdvancedListItem> currentItems, List<AdvancedListItem> effectiveItems)
        {
            if (effectiveItems == null || effectiveItems.Count == 0)
            {
                return;
            }
            while (currentStep < stepsCount)
            {
                // Uses the bottom effective item, re-read on every step.
                var currentItem = effectiveItems[effectiveItems.Count - 1];
                AdvancedListItem followItem;
                EListBoxMovingState destinationState;
                // A nested item that is the last child of its parent leaves the parent and is
                // placed after it.
                if ((currentItem.Level > 0) && (currentItem.RelativeIndex == currentItem.Parent.SubItemsCount - 1))
                {
                    followItem = currentItem.Parent;
                    destinationState = EListBoxMovingState.After;
                }
                else
                {
                    followItem = currentItem.GetNextItem();
                    if (followItem == null)
                    {
                        currentStep++;                        
                        continue;
                    }
                    // When the item is expandable and its next item is its own child, the children
                    // are skipped and the next item on the same level is used.
                    if (currentItem.IsExpandable && currentItem.CanExpand && (followItem.Parent == currentItem))
                    {
                        followItem = currentItem.GetNextSameLevelItem();
                    }
                    if (followItem == null)
                    {
                        currentStep++;
                        continue;
                    }
                    // The default is Before. An expandable follower on the same level takes the
                    // item as its first child when the item may move down a level; any other
                    // expandable follower gives After. A non-expandable follower on the same level
                    // also gives After.
                    destinationState = EListBoxMovingState.Before;
                    var followLevel = followItem.Level;
                    var currentLevel = currentItem.Level;
                    if (followItem.IsExpandable)
                    {
                        if ((followLevel == currentLevel) && (currentItem.IsAllowMoveDownLevel))
                        {
                            destinationState = EListBoxMovingState.InsideFirst;
                        }
                        else
                        {
                            destinationState = EListBoxMovingState.After;
                        }
                    }
                    else if (followLevel == currentLevel)
                    {
                        destinationState = EListBoxMovingState.After;
                    }
                }
                // The handler contract is the same as for the upward move.
                var args = new AdvancedListBoxMovingEventArgs(followItem, currentItems, effectiveItems,
                        EListBoxMovingDirection.Down, destinationState);
                OnItemsMoving(args);
                if (!args.SupressAction && !args.Cancel)
                {
                    if (args.DestinationItem != null && args.MovingItems != null)
                    {
                        PerformMovingArgs(args);
                    }
                }
                currentStep++;
            }
        }

        /// <summary>
        /// Flat move by index, with unmoveable items pinned to their original positions. Returns
        /// false without moving anything when the extreme item already sits at the edge in the move
        /// direction.
        /// </summary>
        private bool MoveSelectionNoTreeView(List<AdvancedListItem> movingItems, int delta)
        {
            // Records each unmoveable item with its current index so it can be put back after the
            // shift.
            var hackedItems = new Dictionary<int, AdvancedListItem>();
            for (var i = 0; i < Items.Count; i++)
            {                
                var item = Items[i];
                if (!item.IsMoveable)
                {
                    hackedItems.Add(Items.IndexOf(item), item);
                }
            }
            var indexes = new List<int>();
            for (var i = 0; i < movingItems.Count; i++)
            {                
                var item = movingItems[i];
                // TreeIndex is used directly as a position in _items.
                indexes.Add(item.TreeIndex);
            }
            indexes.Sort();
            bool moveDown = delta > 0;
            if (moveDown)
            {
                // Moving down processes the highest index first, so each item moves before a lower
                // one is shifted onto its slot.
                indexes.Reverse();
                if (indexes[0] == Items.Count - 1)
                {
                    _isExecuteMoving = false;
                    return false;
                }
                // Delta is clamped so the extreme item ends on the last row. Example: 10 items,
                // indexes [8, 7] and delta 3 give delta 1, so 8 goes to 9 and 7 goes to 8.
                if (indexes[0] + delta > Items.Count - 1)
                {
                    delta = Items.Count - 1 - indexes[0];
                }
            }
            else
            {
                if (indexes[0] == 0)
                {
                    _isExecuteMoving = false;
                    return false;
                }
                // The upward clamp stops at row 0. Example: indexes [2, 5] and delta -4 give delta
                // -2, so 2 goes to 0 and 5 goes to 3.
                if (indexes[0] + delta < 0)
                {
                    delta = -indexes[0];
                }
            }
            BeginSafeInit();
            try
            {
                foreach (var index in indexes)
                {
                    // Each item is removed and reinserted delta rows away, which shifts the items
                    // it passes by one.
                    var item = _items[index];
                    _items.RemoveAt(index);
                    _items.Insert(index + delta, item);
                }                
                // Pinned items that were displaced are moved back to their recorded index.
                foreach (var fixedItem in hackedItems)
                {                    
                    var item = _items.IndexOf(fixedItem.Value);
                    if (item != fixedItem.Key)
                    {
                        _items.RemoveAt(item);
                        _items.Insert(fixedItem.Key, fixedItem.Value);
                    }
                }
                // The extreme moved item is scrolled into view at its new row. The flag passed to
                // EnsureVisible is false when moving down and true when moving up.
                if (moveDown)
                {
                    EnsureVisible(Items[indexes[0] + delta], false);
                }
                else
                {
                    EnsureVisible(Items[indexes[0] + delta], true);    
                }                
            }
            finally
            {
                EndSafeInit();                
            }
            return true;
        }
        
        /// <summary>
        /// Inserts several items relative to a destination item of this list box, keeping their
        /// order, and returns false after logging when an insert throws. A destination from another
        /// list box throws before the try block, so that exception reaches the caller.
        /// </summary>
        public bool InsertAdvancedListItems(IEnumerable<AdvancedListItem> insertedItems, AdvancedListItem destinationItem, EListBoxMovingState destinationState)
        {
            if (destinationItem.ParentListBox != this)
            {
                throw new ArgumentOutOfRangeException("insertedItems", "Method cannot work with items, not embedded with this ListBox or it's items");
            }
            try
            {
                int destIndex, followIndex;
                // A state that matches no case inserts nothing and still returns true.
                switch (destinationState)
                {
                    case EListBoxMovingState.Before:
                        bool isParentExist = destinationItem.IsParentExist;
                        // A child is placed by its index among its parent's subitems, and a
                        // top-level item by its index in Items.
                        destIndex = isParentExist ? destinationItem.RelativeIndex : Items.IndexOf(destinationItem);
                        if (isParentExist)
                        {
                            destinationItem.Parent.InsertSubItemsRange(destIndex, insertedItems);
                        }
                        else
                        {
                            // Top-level items are inserted one by one at increasing indexes so
                            // they keep their order.
                            foreach (var item in insertedItems)
                            {
                                Items.Insert(destIndex, item);
                                destIndex++;
                            }
                        }
                        break;
                    case EListBoxMovingState.After:
                        isParentExist = destinationItem.IsParentExist;
                        // This is the slot after the destination; at or past the end, the items
                        // are appended instead.
                        followIndex = isParentExist ? destinationItem.RelativeIndex + 1 : Items.IndexOf(destinationItem) + 1;
                        if (isParentExist)
                        {

                            if (followIndex >= destinationItem.Parent.SubItemsCount)
                            {
                                destinationItem.Parent.AddSubItemsRange(insertedItems);
                            }
                            else
                            {
                                destinationItem.Parent.InsertSubItemsRange(followIndex, insertedItems);
                            }
                        }
                        else
                        {
                            foreach (var item in insertedItems)
                            {
                                // The end check is repeated for each item, because Items grows
                                // with each insert.
                                if (followIndex >= Items.Count)
                                {
                                    Items.Add(item);
                                }
                                else
                                {
                                    Items.Insert(followIndex, item);
                                }
                                followIndex++;
                            }
                        }
                        break;
                    case EListBoxMovingState.InsideFirst:
                        // Inserts at 0 when the destination already has children, and otherwise
                        // adds the items as its first children.
                        if (destinationItem.SubItemsCount > 0)
                        {
                            destinationItem.InsertSubItemsRange(0, insertedItems);
                        }
                        else
                        {
                            destinationItem.AddSubItemsRange(insertedItems);
                        }
                        break;
                    case EListBoxMovingState.InsideLast:
                        destinationItem.AddSubItemsRange(insertedItems);
                        break;
                }
            }
            catch (Exception exc)
            {
                LogWriter.AddException(exc);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Insert new item relative to other existing item, which is located in this ListBox (or its Children items)
        /// </summary>
        /// <param name="insertedItem">Inserting item</param>
        /// <param name="destinationItem">Destination item</param>
        /// <param name="destinationState">EListBoxMovingState define: where should be located Inserting item in new tree.</param>
        /// <returns>True if an item was inserted succesefuly. Otherwise - false</returns>
        /// <exception cref="ArgumentOutOfRangeException">Exception can be thrown if args.destinationItem doesn't belong to this ListBox</exception>
        public bool InsertAdvancedListItem(AdvancedListItem insertedItem, AdvancedListItem destinationItem, EListBoxMovingState destinationState)
        {
            // The ownership check runs outside the try block, so its exception is not turned into
            // a false result.
            if (destinationItem.ParentListBox != this)
            {
                throw new ArgumentOutOfRangeException("insertedItem", "Method cannot work with items, not embedded with this ListBox or it's items");
            }
            try
            {
                switch (destinationState)
                {
                    case EListBoxMovingState.Before:                        
                        if (destinationItem.IsParentExist)
                        {
                            destinationItem.Parent.InsertSubItem(destinationItem.RelativeIndex, insertedItem);
                        }
                        else
                        {
                            Items.Insert(Items.IndexOf(destinationItem), insertedItem);
                        }
                        break;
                    case EListBoxMovingState.After:
                        if (destinationItem.IsParentExist)
                        {
                            // After the parent's last child the item is appended to the parent;
                            // otherwise it goes into the next slot.
                            int followIndex = destinationItem.RelativeIndex + 1;
                            if (followIndex >= destinationItem.Parent.SubItemsCount)
                            {
                                destinationItem.Parent.AddSubItem(insertedItem);
                            }
                            else
                            {
                                destinationItem.Parent.InsertSubItem(followIndex, insertedItem);
                            }
                        }
                        else
                        {
                            var followIndex = Items.IndexOf(destinationItem) + 1;
                            if (followIndex >= Items.Count)
                            {
                                Items.Add(insertedItem);
                            }
                            else
                            {
                                Items.Insert(followIndex, insertedItem);
                            }
                        }
                        break;
                    case EListBoxMovingState.InsideFirst:
                        if (destinationItem.SubItemsCount > 0)
                        {
                            destinationItem.InsertSubItem(0, insertedItem);
                        }
                        else
                        {
                            destinationItem.AddSubItem(insertedItem);
                        }
                        break;
                    case EListBoxMovingState.InsideLast:
                        destinationItem.AddSubItem(insertedItem);
                        break;
                }
            }
            catch (Exception exc)
            {
                // Any exception from the item or collection methods is logged and reported as
                // false.
                LogWriter.AddException(exc);
                return false;
            }
            return true;
        }

        #endregion

        #endregion
    }
}
