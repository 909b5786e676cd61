/*
 * Paints the list box and handles arrow-key navigation for a tree of items. Painting is
 * double-buffered: DrawItems copies the clipped region from a cached bitmap of the visible rows,
 * and builds that bitmap first with DrawCacheImageForItems when it is missing and no init is in
 * progress. Each row is rendered into its own bitmap through DrawItem (pre-draw, custom or default
 * draw, post-draw) and gets a drag overlay while items or files are dragged over it. When the
 * control works asynchronously and no drag is under way, rows are rendered in batches on
 * thread-pool threads, so the shared cache Graphics and the grid pen are locked while drawn on.
 * Key handlers move the keyboard item, change selection and scroll between BeginSafeInit and
 * EndSafeInit, redrawing afterwards.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Threading;
using System.Windows.Forms;
using NewHelpers;
using NewHelpers.Logging;
using NewUIControls.Helpers;
using NewUIControls.Properties;
using Wintellect.PowerCollections;

namespace NewUIControls {
    /// <summary>
    /// Объект представления коллекции элементов.
    /// </summary>
    public partial class AdvancedListBox : AdvancedPanel {

        #region [Methods: Private]

        #region [Event helpers]

        /// <summary>
        /// Moves the keyboard item one selectable row up or down, then selects it according to
        /// SelectionMode. Any key other than Down counts as a step up. With no LastKeyboardItem,
        /// the walk starts at the first root item for Down or the last root item for Up, and that
        /// item is itself checked. If the walk through visible items skips non-selectable rows and
        /// runs off the end, it is retried with GetNextItem or GetPrevItem, so a selectable item
        /// outside the visible walk can be reached.
        /// </summary>
        private void OnKeyDownUpDown(KeyEventArgs e) {
            if (SelectionMode == SelectionMode.None) {
                return;
            }

            // Read before any selection changes, so the fallback further down sees the count from
            // before this key press.
            int selectedItemsCount = SelectedItemsCount;
            bool needRedraw = false;

            // Selection and scroll changes made here are grouped in a safe-init block; the single
            // ForceRedraw runs only after EndSafeInit.
            BeginSafeInit();
            try {
                int step = e.KeyCode == Keys.Down ? 1 : -1;

                AdvancedListItem keyboardedItem = null;

                if (LastKeyboardItem != null) {
                    if (step > 0) {
                        // isFounded becomes true as soon as one non-selectable item is skipped;
                        // the retry below runs only in that case and only if the visible walk
                        // found nothing.
                        bool isFounded = false;
                        // Example: A is selectable and the visible rows after it, B and C, are
                        // not. The walk visits B and C, reaches null with isFounded set, and
                        // restarts from A using GetNextItem.
                        keyboardedItem = LastKeyboardItem.GetNextVisibleItem();
                        while (keyboardedItem != null && !keyboardedItem.IsSelectable) {
                            if (!isFounded && !keyboardedItem.IsSelectable) {
                                isFounded = true;
                            }
                            keyboardedItem = keyboardedItem.GetNextVisibleItem();
                        }
                        if (isFounded && keyboardedItem == null) {
                            keyboardedItem = LastKeyboardItem.GetNextItem();
                            while (keyboardedItem != null && !keyboardedItem.IsSelectable) {
                                keyboardedItem = keyboardedItem.GetNextItem();
                            }
                        }
                    }
                    else {
                        bool isFounded = false;
                        keyboardedItem = LastKeyboardItem.GetPrevVisibleItem();
                        while (keyboardedItem != null && !keyboardedItem.IsSelectable) {
                            if (!isFounded && !keyboardedItem.IsSelectable) {
                                isFounded = true;
                            }
                            keyboardedItem = keyboardedItem.GetPrevVisibleItem();
                        }
                        if (isFounded && keyboardedItem == null) {
                            keyboardedItem = LastKeyboardItem.GetPrevItem();
                            while (keyboardedItem != null && !keyboardedItem.IsSelectable) {
                                keyboardedItem = keyboardedItem.GetPrevItem();
                            }
                        }
                    }
                }
                else if (AllItemsCount > 0) {
                    if (step > 0) {
                        bool isFounded = false;
                        // Items[0] is the first root item; if it is not selectable, the search
                        // moves on with the same skip-and-retry rule as the branch above.
                        keyboardedItem = Items[0];
                        while (keyboardedItem != null && !keyboardedItem.IsSelectable) {
                            if (!isFounded && !keyboardedItem.IsSelectable) {
                                isFounded = true;
                            }
                            keyboardedItem = keyboardedItem.GetNextVisibleItem();
                        }
                        if (isFounded && keyboardedItem == null) {
                            keyboardedItem = Items[0];
                            while (keyboardedItem != null && !keyboardedItem.IsSelectable) {
                                keyboardedItem = keyboardedItem.GetNextItem();
                            }
                        }
                    }
                    else {
                        bool isFounded = false;
                        // For Up with no keyboard item, the search starts at the last root item
                        // and walks backwards.
                        keyboardedItem = Items[Items.Count - 1];
                        while (keyboardedItem != null && !keyboardedItem.IsSelectable) {
                            if (!isFounded && !keyboardedItem.IsSelectable) {
                                isFounded = true;
                            }
                            keyboardedItem = keyboardedItem.GetPrevVisibleItem();
                        }
                        if (isFounded && keyboardedItem == null) {
                            keyboardedItem = Items[Items.Count - 1];
                            while (keyboardedItem != null && !keyboardedItem.IsSelectable) {
                                keyboardedItem = keyboardedItem.GetPrevItem();
                            }
                        }
                    }
                }

                // When no target exists in that direction but several items are selected, the
                // current keyboard item becomes the target again, so the selection below still
                // collapses or extends around it.
                if (keyboardedItem == null && selectedItemsCount > 1) {
                    keyboardedItem = LastKeyboardItem;
                }

                if (keyboardedItem != null) {
                    // A target found by GetNextItem or GetPrevItem may be outside the visible
                    // walk, so it is made visible before it is selected.
                    if (!keyboardedItem.IsVisible) {
                        keyboardedItem.EnsureVisible();
                    }

                    needRedraw = true;

                    switch (SelectionMode) {
                        case SelectionMode.One:
                            // In single-select mode Select(true) is called and the item becomes
                            // the active one; the final argument of EnsureVisible is true when
                            // moving up.
                            keyboardedItem.Select(true);
                            LastActiveItem = keyboardedItem;
                            EnsureVisible(LastActiveItem, step < 0);
                            break;
                        case SelectionMode.MultiSimple:
                            keyboardedItem.Select();
                            LastActiveItem = keyboardedItem;
                            EnsureVisible(LastActiveItem, step < 0);
                            break;
                        case SelectionMode.MultiExtended: {
                            // Modifiers are read from the live keyboard state, not from the
                            // KeyEventArgs.
                            bool isShift = ((ModifierKeys & Keys.Shift) != Keys.None);
                            bool isControl = ((ModifierKeys & Keys.Control) != Keys.None);
                            if (isControl || isShift) {
                                List<AdvancedListItem> needSelect = new List<AdvancedListItem>();
                                // Without Shift, or with no anchor, only the target item is passed
                                // to SelectItems, and ModifierKeys tells SelectItems how to
                                // combine it with the current selection.
                                if (LastActiveItem == null || !isShift) {
                                    if (keyboardedItem.IsSelectable) {
                                        needSelect.Add(keyboardedItem);
                                    }
                                }
                                else {
                                    // With Shift, every selectable row between the anchor
                                    // (LastActiveItem) and the target by TreeVisibleIndex is
                                    // selected, in either direction. Example: anchor at index 7,
                                    // target at index 4, so rows 4 to 7 are collected.
                                    int lastActiveIndex = LastActiveItem.TreeVisibleIndex;
                                    int keyboardIndex = keyboardedItem.TreeVisibleIndex;
                                    int min = Math.Min(lastActiveIndex, keyboardIndex);
                                    int max = Math.Max(lastActiveIndex, keyboardIndex);
                                    for (int index = min; index <= max; index++) {
                                        AdvancedListItem forSelect = GetItemByFullVisibleIndex(index);
                                        if (forSelect.IsSelectable) {
                                            needSelect.Add(forSelect);
                                        }
                                    }

                                }
                                SelectItems(needSelect.ToArray(), ModifierKeys);
                                // Only the keyboard item moves here; LastActiveItem stays as the
                                // anchor, so repeated Shift+arrow keeps extending from the same
                                // row.
                                LastKeyboardItem = keyboardedItem;
                                EnsureVisible(LastKeyboardItem, step < 0);
                            }
                            else {
                                // Plain arrow in extended mode: Select(true, true) is called on
                                // the target, and it becomes the new anchor.
                                keyboardedItem.Select(true, true);
                                LastActiveItem = keyboardedItem;
                                EnsureVisible(LastActiveItem, step < 0);
                            }
                            break;
                        }
                    }
                }
            }
            finally {
                EndSafeInit();
            }

            // Repainting after EndSafeInit means the redraw sees the finished selection state.
            if (needRedraw) {
                ForceRedraw();
            }
        }

        /// <summary>
        /// Left arrow collapses an expanded item that allows collapsing; otherwise, for a non-root
        /// item, it selects the parent. If the parent is not selectable, the walk goes back through
        /// previous visible items until a selectable one is found. Nothing happens without a
        /// keyboard item or on a root item that cannot collapse.
        /// </summary>
        private void OnKeyDownLeft() {
            if (LastKeyboardItem != null) {
                if (LastKeyboardItem.IsExpanded && LastKeyboardItem.CanCollapse) {
                    LastKeyboardItem.Collapse();
                }
                else {
                    if (LastKeyboardItem.Level != 0) {
                        AdvancedListItem toLeft = LastKeyboardItem.Parent;
                        while (toLeft != null && !toLeft.IsSelectable) {
                            toLeft = toLeft.GetPrevVisibleItem();
                        }
                        if (toLeft != null) {
                            toLeft.Select(true);
                            LastActiveItem = toLeft;
                            EnsureVisible(LastActiveItem, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Right arrow expands a collapsed expandable item; on an already expanded one it selects
        /// the first sub-item, walking forward through visible items past non-selectable ones.
        /// </summary>
        private void OnKeyDownRight() {
            if (LastKeyboardItem != null && LastKeyboardItem.CanExpand) {
                if (!LastKeyboardItem.IsExpanded) {
                    LastKeyboardItem.Expand();
                }
                else {
                    AdvancedListItem toRight = LastKeyboardItem.SubItems[0];
                    while (toRight != null && !toRight.IsSelectable) {
                        toRight = toRight.GetNextVisibleItem();
                    }
                    if (toRight != null) {
                        toRight.Select(true);
                        LastActiveItem = toRight;
                        EnsureVisible(LastActiveItem);
                    }
                }
            }
        }

        #endregion [Event helpers]

        #endregion

        #region [Methods: Protected]

        #region [Methods: OnEvent]

        /// <summary>
        /// Рисует фон элемента.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e) {
            // IsForcedPaint follows IsInit, so a background paint that happens during
            // initialization is marked as forced.
            IsForcedPaint = IsInit;
            base.OnPaintBackground(e);
        }

        /// <summary>
        /// Рисует элемент.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e) {
            // Order matters: background, background icon, scroller area, cached rows, focus frame,
            // and then the busy image on top of everything.
            if (IsShowBackground) {
                base.OnPaint(e);
            }

            if (IsTransparentItems && BackgroundIcon != null) {
                DrawBackgroundIcon(e);
            }

            // The scroller area is repainted only when the clip region covers the whole scroller,
            // not on partial invalidations.
            if (e.ClipRectangle.Contains(_scroller.Bounds) && ScrollVisible) {
                DrawScrollerPlace(e);
            }

            if (IsItemsExist) {
                DrawItems(e);
            }

            if (TabStop && TabStopShowFrame) {
                if (Focused || _scroller.Focused) {
                    // The focus frame is inset 2 pixels from the control edge and drawn when
                    // either the list or its scroller has focus.
                    Rectangle forDraw = new Rectangle(Point.Empty, Size);
                    forDraw.Inflate(-2, -2);
                    ControlPaint.DrawFocusRectangle(e.Graphics, forDraw);
                }
            }

            if (IsBusy) {
                // Centered by integer division. Example: Width 200 and a 32-pixel image give x =
                // (200 - 32) / 2 = 84.
                Image img = BusyImage ?? Resources.Synchonize;
                e.Graphics.DrawImage(img, (Width - img.Width) / 2, (Height - img.Height) / 2, img.Width, img.Height);
            }
        }

        #region [OnEvent: Draw background icon]

        /// <summary>
        /// Places the background icon in the bottom-right corner of the virtual window, offset by
        /// ContentPadding. Example: left padding 5, virtual width 300, icon width 48 gives x = 5 +
        /// 300 - 48 = 257. The icon is skipped when the clip does not touch it.
        /// </summary>
        private void DrawBackgroundIcon(PaintEventArgs e) {
            Point imageLocation = new Point(
                ContentPadding.Left + VirtualWindowWidth - BackgroundIcon.Width,
                ContentPadding.Top + VirtualWindowHeight - BackgroundIcon.Height
            );
            Rectangle iconRect = new Rectangle(imageLocation, BackgroundIcon.Size);

            if (e.ClipRectangle.IntersectsWith(iconRect)) {
                e.Graphics.DrawImage(BackgroundIcon, imageLocation.X, imageLocation.Y, BackgroundIcon.Width, BackgroundIcon.Height);
            }
        }

        #endregion

        /// <summary>
        /// Рисует заливку под скроллером.
        /// </summary>
        protected virtual void DrawScrollerPlace(PaintEventArgs e) {

        }

        #endregion

        #region [Support methods: Draw items]

        /// <summary>
        /// Нужно ли вызывать custom-событие отрисовки элемента либо нужно самому отрисовать.
        /// </summary>
        protected virtual bool GetNeedCustomDrawItem(AdvancedListItemPaintEventArgs args, bool isDragDraw) {
            // A non-null IsSupportCustomDraw on the item decides alone, even when it is false.
            // Only when it is null and RaiseItemDrawEvent is set does a handler of
            // OnItemNeedCustomDraw get to opt in by setting IsAllowCustomDraw. isDragDraw tells
            // the handler whether the request is for the drag overlay.
            bool needCustomDraw = false;
            if (args.Item.IsSupportCustomDraw != null) {
                needCustomDraw = args.Item.IsSupportCustomDraw.Value;
            }
            else if (RaiseItemDrawEvent) {
                AdvancedListItemCancelPaintEventArgs eventArgs = new AdvancedListItemCancelPaintEventArgs(args.Item, args.ItemState, isDragDraw);
                OnItemNeedCustomDraw(eventArgs);
                if (eventArgs.IsAllowCustomDraw) {
                    needCustomDraw = true;
                }
            }
            return needCustomDraw;
        }

        /// <summary>
        /// Нужно ли вызывать custom-событие перед отрисовкой элемента.
        /// </summary>
        protected virtual bool GetNeedCustomPreDrawItem(AdvancedListItemPaintEventArgs args) {
            // Depends only on the control flag; the args are there for overrides.
            return RaiseItemPreDrawEvent;
        }

        /// <summary>
        /// Нужно ли вызывать custom-событие после отрисовки элемента.
        /// </summary>
        protected virtual bool GetNeedCustomPostDrawItem(AdvancedListItemPaintEventArgs args) {
            bool needCustomDraw = false;
            // As with custom draw, the item's own IsSupportPostDraw setting wins over
            // RaiseItemPostDrawEvent when it is not null.
            if (args.Item.IsSupportPostDraw != null) {
                needCustomDraw = args.Item.IsSupportPostDraw.Value;
            }
            else if (RaiseItemPostDrawEvent) {
                needCustomDraw = true;
            }
            return needCustomDraw;
        }

        /// <summary>
        /// Renders the visible rows into _cachedImage and records in _cachedWindowRect where that
        /// image sits in full (scrolled) coordinates. The bitmap is one row taller than the
        /// theoretical visible height, and up to two extra rows are rendered, so that a partly
        /// scrolled row at the bottom is covered.
        /// </summary>
        private void DrawCacheImageForItems() {
            BeginSafeInit();
            try {
                int virtualWindowWidth = VirtualWindowWidth;
                _cachedImage = new Bitmap(virtualWindowWidth, VisibleTheoreticallyItemsHeight + ItemHeight);

                using (Graphics cacheGraphics = Graphics.FromImage(_cachedImage)) {
                    SetGraphicsQuality(cacheGraphics);

                    // Example: 10 theoretical rows give rowsToDraw = 12, capped at AllItemsCount,
                    // so a 7-item list renders at most 7 rows.
                    int visibleRows = VisibleItemsCountTheoretically;//но этот метод вызовется только когда записи есть.
                    int rowsToDraw = visibleRows + 2;
                    if (rowsToDraw > AllItemsCount) {
                        rowsToDraw = AllItemsCount;
                    }

                    #region [ Draw items ]

                    AdvancedListItem currentDrawItem = GetItemByFullVisibleIndex(FirstVisibleIndex);
                    // _gridPen lives only for this rendering pass; DrawGrid uses it from every
                    // row, possibly on pool threads, and it is disposed once all rows are done.
                    _gridPen = new Pen(GridColor, GridSize);

                    // While items are dragged, rows are rendered on the calling thread because the
                    // drag overlay reads and resets control and drag state.
                    if (IsWorkingAsynchronously && !(IsMovingItems && DraggedType != EListDraggedType.None)) {
                        List<ManualResetEvent> requests = new List<ManualResetEvent>();

                        // Rows are grouped four at a time; each dictionary key is the row offset
                        // from the first visible row, which later becomes its y position in the
                        // cache.
                        int requestsCount = 4;
                        Dictionary<int, AdvancedListItem> split = new Dictionary<int, AdvancedListItem>(requestsCount);

                        for (int i = 0; i < rowsToDraw; i++) {//+2 for smooth scrolling
                            bool needFinish = false;
                            if (currentDrawItem == null) {
                                needFinish = true;
                            }
                            else {
                                // When the list runs out, the null item is not added; instead
                                // needFinish sends the partial batch. Example: rowsToDraw 10 with
                                // 6 visible items: rows 0-3 are sent at i = 3, rows 4-5 are sent
                                // at i = 6 when the item is null.
                                split.Add(i, currentDrawItem);
                            }

                            if (split.Count >= requestsCount || (needFinish && split.Count > 0)) {
                                ManualResetEvent comp = new ManualResetEvent(false);
                                requests.Add(comp);
                                // Each work item renders its rows into separate bitmaps and only
                                // locks the shared cache Graphics for the copy, because one GDI+
                                // Graphics object must not be drawn on from several threads at
                                // once.
                                WaitCallback method = state => {
                                    Pair<Dictionary<int, AdvancedListItem>, ManualResetEvent> d = (Pair<Dictionary<int, AdvancedListItem>, ManualResetEvent>)state;
                                    try {
                                        foreach (KeyValuePair<int, AdvancedListItem> items in d.First) {
                                            Image draw = DrawOneItemForCacheImage(virtualWindowWidth, items.Value);

                                            lock (cacheGraphics) {
                                                cacheGraphics.DrawImage(draw, 0, items.Key * ItemHeight, draw.Width, draw.Height);
                                            }
                                            draw.Dispose();
                                        }
                                    }
                                    catch (Exception ex) {
                                        LogWriter.AddException(ex);
                                    }
                                    finally {
                                        // The event is set in finally, so a row that throws is
                                        // logged and the wait below still completes.
                                        d.Second.Set();
                                    }
                                };
                                // The batch is copied into a new dictionary because split is
                                // cleared and reused right after queueing.
                                ThreadPool.QueueUserWorkItem(method, new Pair<Dictionary<int, AdvancedListItem>, ManualResetEvent>(new Dictionary<int, AdvancedListItem>(split), comp));
                                split.Clear();
                            }

                            if (currentDrawItem != null) {
                                currentDrawItem = currentDrawItem.GetNextVisibleItem();
                            }
                        }

                        // Blocks the painting thread until every queued batch has signalled, so
                        // the cache is complete before _cachedWindowRect is set and the pen is
                        // disposed.
                        for (int i = 0; i < requests.Count; i++) {
                            ManualResetEvent current = requests[i];
                            current.WaitOne();
                        }
                    }
                    else {
                        // The synchronous path stops at the first missing item; row i is drawn at
                        // i * ItemHeight.
                        for (int i = 0; i < rowsToDraw; i++) {//+2 for smooth scrolling
                            if (currentDrawItem == null) {
                                break;
                            }

                            Image draw = DrawOneItemForCacheImage(virtualWindowWidth, currentDrawItem);

                            cacheGraphics.DrawImage(draw, 0, i * ItemHeight, draw.Width, draw.Height);
                            draw.Dispose();

                            currentDrawItem = currentDrawItem.GetNextVisibleItem();
                        }
                    }

                    // The recorded rectangle leaves out the extra row's height, so it describes
                    // the visible window the cache was built for.
                    _cachedWindowRect = new Rectangle(FirstVisibleItemFullPosition, new Size(_cachedImage.Width, _cachedImage.Height - ItemHeight));

                    _gridPen.Dispose();

                    #endregion
                }
            }
            finally {
                EndSafeInit();
            }
        }

        /// <summary>
        /// Renders one row into a new bitmap of virtualWindowWidth by ItemHeight; the caller draws
        /// and disposes it. While items or files are dragged, the drag overlay is added on top of
        /// the row under the mouse, or on the last visible row when the mouse is over empty space
        /// below the items.
        /// </summary>
        private Image DrawOneItemForCacheImage(int virtualWindowWidth, AdvancedListItem currentDrawItem) {
            Image currentDrawImage = new Bitmap(virtualWindowWidth, ItemHeight);
            using (Graphics graphics = Graphics.FromImage(currentDrawImage)) {
                EListItemState itemState = GetItemState(currentDrawItem);
                AdvancedListItemPaintEventArgs paintArgs = new AdvancedListItemPaintEventArgs(
                    currentDrawItem,
                    graphics, 
                    new Rectangle(Point.Empty, currentDrawImage.Size),
                    itemState
                );

                DrawItem(paintArgs);

                if (IsMovingItems && DraggedType != EListDraggedType.None) {
                    // The screen mouse position is converted to client, then full, then
                    // row-relative coordinates; DrawDefaultDragItem uses its Y to pick the drop
                    // zone.
                    Point mousePosition = GetItemMousePosition(paintArgs.Item, PointToFullFromClient(PointToClient(MousePosition)));
                    // A drag of other items is reset as soon as the left button is no longer
                    // pressed.
                    if (DraggedType == EListDraggedType.OtherItems && (MouseButtons & MouseButtons.Left) == MouseButtons.None) {
                        ResetDragData();
                    }
                    if (DraggedType == EListDraggedType.Items || DraggedType == EListDraggedType.OtherItems) {
                        if (
                            (ListBoxHitArea.MouseArea == EHitListBoxArea.Item && ListBoxHitArea.Item == paintArgs.Item) ||
                            (ListBoxHitArea.MouseArea == EHitListBoxArea.EmptyPlace &&
                             paintArgs.Item.GetNextVisibleItem() == null)
                        ) {
                            if (DraggedData != null) {
                                // The first dragged item is passed as the overed item of the
                                // overlay; when the collection is empty, no overlay is drawn.
                                ReadOnlyCollection<AdvancedListItem> items =
                                    (ReadOnlyCollection<AdvancedListItem>)DraggedData.GetData(typeof(ReadOnlyCollection<AdvancedListItem>));
                                if (items.Count > 0) {
                                    DrawDragItemOverCurrent(new AdvancedListDragItemPaintEventArgs(paintArgs, EListDraggedType.Items, items[0], DraggedString, mousePosition));
                                }
                            }
                        }
                    }
                    else if (DraggedType == EListDraggedType.File) {
                        if (
                            (ListBoxHitArea.MouseArea == EHitListBoxArea.Item && ListBoxHitArea.Item == paintArgs.Item) ||
                            (ListBoxHitArea.MouseArea == EHitListBoxArea.EmptyPlace &&
                             paintArgs.Item.GetNextVisibleItem() == null)
                        ) {
                            // File drags carry no list item, so the overlay gets null as the
                            // overed item.
                            DrawDragItemOverCurrent(new AdvancedListDragItemPaintEventArgs(paintArgs, EListDraggedType.File, null, DraggedString, mousePosition));
                        }
                    }
                }
            }
            return currentDrawImage;
        }

        /// <summary>
        /// Рисует элементы.
        /// </summary>
        private void DrawItems(PaintEventArgs e) {
            // Limits drawing to the items' virtual window; the cache is built lazily here, but not
            // while initialization is in progress.
            Rectangle virtualWindow = GetClientVirtualWindow();
            e.Graphics.SetClip(virtualWindow);
            if (_cachedImage == null && !IsInit) {
                DrawCacheImageForItems();
            }

            // Position of the cache origin in client coordinates. Example: if it is at (0, -7)
            // because of a partial scroll and the clip starts at y = 20, the source rectangle
            // starts at y = 20 + 7 = 27 in the cache.
            Point cachedPoint = PointToClientFromFull(_cachedWindowRect.Location);

            if (_cachedImage != null) {
                e.Graphics.DrawImage(
                    _cachedImage, 
                    e.ClipRectangle, 
                    new Rectangle(
                        new Point(-cachedPoint.X + e.ClipRectangle.X,
                                  -cachedPoint.Y + e.ClipRectangle.Y),
                        e.ClipRectangle.Size),
                    GraphicsUnit.Pixel
                );
            }

            e.Graphics.ResetClip();//!!!!! потому что clip в тот же объект Graphics нарисовал фоновую картинку 
        }

        /// <summary>
        /// Вывести элемент.
        /// </summary>
        protected virtual void DrawItem(AdvancedListItemPaintEventArgs e) {
            // Order per row: optional pre-draw event, then either the custom draw event or the
            // default drawing, then the optional post-draw event.
            if (GetNeedCustomPreDrawItem(e)) {
                OnItemPreDraw(e);
            }

            if (GetNeedCustomDrawItem(e, false)) {
                OnItemDraw(e);
            }
            else {
                DrawDefaultItem(e);
            }

            if (GetNeedCustomPostDrawItem(e)) {
                OnItemPostDraw(e);
            }
        }

        /// <summary>
        /// Draws a horizontal grid line GridSize pixels above the row's bottom edge. Example:
        /// bottom 24 and GridSize 1 give y = 23. The pixel offset mode is switched to HighSpeed for
        /// the line and then restored.
        /// </summary>
        private void DrawGrid(AdvancedListItemPaintEventArgs args) {
            if (IsDrawGrid && GridSize != 0) {
                int height = args.ClientRectangle.Bottom - GridSize;
                PixelOffsetMode mode = args.Graphics.PixelOffsetMode;
                args.Graphics.PixelOffsetMode = PixelOffsetMode.HighSpeed;
                // The pen is shared by rows rendered in parallel, so access to it is serialized.
                lock (_gridPen) {
                    args.Graphics.DrawLine(_gridPen, 0, height, args.ClientRectangle.Width, height);
                }
                args.Graphics.PixelOffsetMode = mode;
            }
        }

        #endregion

        #region [Support methods: Draw items drag item]

        /// <summary>
        /// Метод отрисовки элемента в состоянии перетягивания.
        /// </summary>
        protected virtual void DrawDragItemOverCurrent(AdvancedListDragItemPaintEventArgs e) {
            // Same custom-or-default choice as for normal rows, with isDragDraw set to true.
            if (GetNeedCustomDrawItem(e, true)) {
                OnItemDragDraw(e);
            }
            else {
                DrawDefaultDragItem(e);
            }
        }

        /// <summary>
        /// Метод отрисовки элемента в состоянии перетягивания.
        /// </summary>
        protected virtual void DrawDefaultDragItem(AdvancedListDragItemPaintEventArgs e) {
            // Nothing is drawn when the first dragged item is not movable; for file drags the
            // check stops at OveredType, because OveredItem is null then.
            if (e.OveredType == EListDraggedType.Items && !e.OveredItem.IsMoveable) {
                return;
            }

            // When the current drag effects are None, the row is covered with a nearly opaque copy
            // of the background (alpha 225) and the blocked reason is written in dark red. The
            // localized default message is used when the reason is empty after trimming.
            bool isBlockedDrag = _currentDragEffects == DragDropEffects.None;
            if (isBlockedDrag) {
                using (SolidBrush brush = new SolidBrush(Color.FromArgb(225, ItemsBackgroundColor))) {
                    e.Graphics.FillRectangle(brush, e.ClientRectangle);
                }

                using (SolidBrush brush = new SolidBrush(Color.DarkRed)) {
                    Padding itemPadding = e.Item.Padding ?? ItemPadding;
                    Rectangle drawRect = new Rectangle(e.ClientRectangle.Left + itemPadding.Left, e.ClientRectangle.Top + itemPadding.Top, e.ClientRectangle.Width - itemPadding.Horizontal, e.ClientRectangle.Height - itemPadding.Vertical - 1);

                    StringFormat format = new StringFormat(StringFormat.GenericDefault) {
                        LineAlignment = e.Item.VerticalAlignment ?? ItemsVerticalAlignment,
                        Alignment = StringAlignment.Center,
                        Trimming = StringTrimming.EllipsisPath
                    };

                    string text = _currentDragBlockedReason.Trim();
                    if (string.IsNullOrEmpty(text)) {
                        text = LanguageOptions.ListBoxMessages.MessageDraggingNotAllowed;
                    }
                    e.Graphics.DrawString(text, Font, brush, drawRect, format);
                }
            }
            else {
                List<EListBoxMovingState> availableStates = new List<EListBoxMovingState>();

                // Expandable rows offer three drop zones (before, inside as last child, after);
                // other rows offer two. A handler of OnItemDragOverlayState may replace the list
                // through NewStates.
                if (e.Item.IsExpandable) {
                    availableStates.Add(EListBoxMovingState.Before);
                    availableStates.Add(EListBoxMovingState.InsideLast);
                    availableStates.Add(EListBoxMovingState.After);
                }
                else {
                    availableStates.Add(EListBoxMovingState.Before);
                    availableStates.Add(EListBoxMovingState.After);
                }

                AdvancedListItemDragOverEventArgs stateEventArgs = new AdvancedListItemDragOverEventArgs(
                    e.Item,
                    e.OveredItem,
                    availableStates.AsReadOnly()
                );

                OnItemDragOverlayState(stateEventArgs);

                if (stateEventArgs.NewStates != null) {
                    availableStates = stateEventArgs.NewStates;
                }

                if (availableStates.Count > 0) {
                    using (Pen pen = new Pen(DragColor, 3)) {
                        // The row is split into equal bands, one per state, and the mouse Y picks
                        // the band. Example: ItemHeight 20 and 3 states give bands of ceil(20 / 3)
                        // = 7; Y = 8 gives band 1 (InsideLast), Y = 15 gives band 2 (After). The
                        // clamps below handle a Y outside the row.
                        int subSections = (int)Math.Floor(e.MouseLocation.Y / Math.Ceiling((decimal)ItemHeight / availableStates.Count));
                        if (subSections >= availableStates.Count) {
                            subSections = availableStates.Count - 1;
                        }
                        if (subSections < 0) {
                            subSections = 0;
                        }
                        EListBoxMovingState currentState;
                        try {
                            currentState = availableStates[subSections];
                        }
                        catch(Exception ex) {
                            LogWriter.AddException(ex);
                            currentState = EListBoxMovingState.Before;
                        }
                        // The marker starts after the item's indent for its level and the tree
                        // expand control, so it lines up with the item content.
                        Padding itemPadding = e.Item.Padding ?? ItemPadding;
                        itemPadding.Left += e.Item.Level * Indent;
                        itemPadding.Left += TreeNodeControlWidth + 1;
                        switch(currentState) {
                            case EListBoxMovingState.Before:
                                // Before and After are 3-pixel lines near the top and bottom
                                // edges; every other state fills a translucent rounded rectangle
                                // over the padded row.
                                e.Graphics.DrawLine(pen, itemPadding.Left, 1, e.ClientRectangle.Width - itemPadding.Right, 1);
                                break;
                            case EListBoxMovingState.After:
                                e.Graphics.DrawLine(pen, itemPadding.Left, ItemHeight - 3, e.ClientRectangle.Width - itemPadding.Right, ItemHeight - 3);
                                break;
                            default:
                                using (SolidBrush brush = new SolidBrush(Color.FromArgb(100, DragColor))) {
                                    using (GraphicsPath path = RoundedRectangle.Create(itemPadding.Left, itemPadding.Top, e.ClientRectangle.Width - itemPadding.Horizontal, e.ClientRectangle.Height - itemPadding.Vertical)) {
                                        e.Graphics.FillPath(brush, path);
                                    }
                                }
                                break;
                        }
                    }
                }
            }
        }

        #endregion [Support methods: Draw items drag item]

        #endregion

        #region [Helpers]

        /// <summary>
        /// When the control is disabled, returns shared attributes that turn images gray; they are
        /// built on first use and reused. Every output channel is the average of R, G and B, so a
        /// pixel (90, 30, 0) becomes (40, 40, 40), and alpha stays as it was because the rest of
        /// the matrix remains the identity. When enabled, _imageAttributesNormal is returned.
        /// </summary>
        private ImageAttributes GetNeededImageAttributes() {
            if (!Enabled) {
                if (_imageAttributesDisabled == null) {
                    _imageAttributesDisabled = new ImageAttributes();

                    ColorMatrix matrix = new ColorMatrix {
                        Matrix00 = 0.33333334f,
                        Matrix01 = 0.33333334f,
                        Matrix02 = 0.33333334f,
                        Matrix10 = 0.33333334f,
                        Matrix11 = 0.33333334f,
                        Matrix12 = 0.33333334f,
                        Matrix20 = 0.33333334f,
                        Matrix21 = 0.33333334f,
                        Matrix22 = 0.33333334f
                    };

                    _imageAttributesDisabled.SetColorMatrix(matrix);
                }
                return _imageAttributesDisabled;
            }
            return _imageAttributesNormal;
        }

        #endregion

    }
}
