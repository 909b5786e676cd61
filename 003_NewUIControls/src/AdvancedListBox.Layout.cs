/*
 * Part of the list box that lays out each row horizontally, paints the tree connector lines and
 * the expand/collapse glyph, maps points between full, virtual and client coordinates, scrolls
 * items into view, positions the info label and runs inline editing. GetLeftPositionForListElement
 * is the shared source of x positions for hit rectangles, glyph painting and the edit box, so all
 * of them stay in step. Full coordinates place row i at i*ItemHeight; virtual coordinates subtract
 * the vertical scroll offset; client coordinates add the content padding. While IsInit is true,
 * cache clearing and appearance updates only raise deferred flags, and EndSafeInit replays that
 * work once IsSafeInit is false.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;
using NewHelpers;
using NewHelpers.Logging;
using NewUIControls.Design;
using NewUIControls.Helpers;
using NewUIControls.SkinRenderers;

namespace NewUIControls
{
	public partial class AdvancedListBox : AdvancedPanel
	{
		/// <summary>
		/// Draws the tree guides for one row and returns the padding moved right past the tree
		/// area. Tree view off or a dragged row returns the padding unchanged. Example: Level 2,
		/// Indent 16, TreeNodeControlWidth 9, padding Left 3 gives left = 35 for drawing and a
		/// returned Left of 3 + 32 + 10 = 45.
		/// </summary>
		private Padding DrawDefaultItemTreeElements(AdvancedListItemPaintEventArgs e, Padding itemPadding) {
			if (IsAllowTreeView && ((e.ItemState & EListItemState.Dragged) == 0)) {
				int level = e.Item.Level;
				// left is this row's indent column; guides for the parent sit half an indent to
				// its left, and guides for this item's own children sit half an indent to its
				// right.
				int left = itemPadding.Left + level * Indent;

				int treeWidth = TreeNodeControlWidth + 1;

				using (var lines = new Pen(LinesColor, 1)) {
					lines.DashStyle = DashStyle.Dot;
					int halfIndent = Indent / 2;
					AdvancedListItem tempItem = e.Item;

					//Opened icon;
					if (tempItem.CanExpand) {
						AdvancedStatesImageRenderer renderer;
						if (tempItem.IsExpanded) {
							if (DrawTreeLines) {
								// An expanded node gets a line from its middle down to the bottom
								// edge, joining the connector drawn on the first child's row.
								e.Graphics.DrawLine(lines, left + halfIndent, e.ClientRectangle.Height/2, left + halfIndent, e.ClientRectangle.Height);
							}
							renderer = _nodeOpenedRenderer;
						} else {
							renderer = _nodeClosedRenderer;
						}
						// The glyph is drawn only when the item can collapse; an expanded item
						// that cannot collapse still gets its downward line but no button.
						if (e.Item.CanCollapse) {
							EButtonState state = EButtonState.Normal;
							// GetItemState sets at most one of the two tree-control flags, so the
							// order of these checks does not change the result.
							if ((e.ItemState & EListItemState.TreeControlHighlighted) != 0) {
								state = EButtonState.MouseOver;
							} else if ((e.ItemState & EListItemState.TreeControlPressed) != 0) {
								state = EButtonState.MouseDown;
							}

							// Taking the rectangle from GetVisibleRectangleOfTreeControl keeps the
							// painted glyph at the same x that mouse hit-testing uses.
							Rectangle rect = GetVisibleRectangleOfTreeControl(tempItem);

							var image = renderer.GetFinalImage(state);
							if (image != null) {
								// The image is locked while drawing, so other code that locks the
								// same image object cannot use it at the same moment.
								lock (image) {
									if (Enabled) {
										e.Graphics.DrawImage(image, rect);
									} else {
										// A disabled control draws the glyph through the image
										// attributes from GetNeededImageAttributes instead of
										// plainly.
										e.Graphics.DrawImage(image, rect, 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, GetNeededImageAttributes());
									}
								}
							}
						}
					}
					// The item's own connector: a vertical line in the parent's column, full
					// height when a next sibling follows and stopping at the middle for the last
					// child, then a horizontal stub across to the glyph area.
					if (tempItem.IsParentExist) {
						if (DrawTreeLines) {
							if (tempItem.GetNextSameLevelItem() != null) {
								e.Graphics.DrawLine(lines, left - halfIndent, 0, left - halfIndent, e.ClientRectangle.Height);
							} else {
								e.Graphics.DrawLine(lines, left - halfIndent, 0, left - halfIndent, e.ClientRectangle.Height/2);
							}

							e.Graphics.DrawLine(lines, left - halfIndent, e.ClientRectangle.Height/2, left + treeWidth, e.ClientRectangle.Height/2);
						}
						tempItem = tempItem.Parent;
						left = left - Indent;
					}
					// Each further ancestor that still has a later sibling continues its vertical
					// line through this row; left moves one indent per level. A root item has no
					// parent, so it draws no connectors.
					while (tempItem.IsParentExist) {
						if (DrawTreeLines) {
							if (tempItem.GetNextSameLevelItem() != null) {
								e.Graphics.DrawLine(lines, left - halfIndent, 0, left - halfIndent, e.ClientRectangle.Height);
							}
						}
						tempItem = tempItem.Parent;
						left = left - Indent;
					}
				}

				itemPadding.Left += level * Indent;
				itemPadding.Left += treeWidth;
			}
			return itemPadding;
		}

		/// <summary>
		/// Returns the x of an element inside a row by walking the element orders from 0 up to the
		/// requested one and adding widths. Each case adds the width of the element before it: the
		/// TreeLines case adds the checkbox, RowNumber adds the tree area, Image adds the row
		/// number, SecondImage adds the image, and Text adds the second image. The result therefore
		/// depends on the enum's numeric order; values the switch does not name add nothing.
		/// </summary>
		public int GetLeftPositionForListElement(AdvancedListItem currentItem, EListElementOrder currentElementOrder) {
			//Prepare padding;
			Padding itemPadding = currentItem.Padding ?? ItemPadding;

			int currentLeft = itemPadding.Left;

			for (int i = 0; i <= (int)currentElementOrder; i++) {
				switch ((EListElementOrder)i) {
					case EListElementOrder.CheckBoxLeftAligned:
						if (IsShowCheckBoxes && IsCheckBoxesLeftAligned) {
							currentLeft += 1;
						}
						break;
					case EListElementOrder.TreeLines:
						if (IsShowCheckBoxes && IsCheckBoxesLeftAligned && currentItem.ShowCheckBox != false) {
							currentLeft += _checkRenderer.FinalSize.Width + 1;
						}
						break;

					case EListElementOrder.TreeControl:
						// This case adds only when the glyph itself is the target, and it centres
						// the glyph in its indent slot. Example: Level 1, Indent 16, width 9 gives
						// 16 + 3.5, truncated to 19. Later targets instead get the full tree width
						// from the RowNumber case.
						if (currentElementOrder == EListElementOrder.TreeControl && IsAllowTreeView) {
							currentLeft += (int)(currentItem.Level*Indent + (Indent - TreeNodeControlWidth)/2.0f);
						}
						break;

					case EListElementOrder.RowNumber:
						if (IsAllowTreeView) {
							currentLeft += currentItem.Level*Indent;
							currentLeft += TreeNodeControlWidth + 1;
						}
						break;

					case EListElementOrder.Image:
						if (ShowRowsNumbers && currentItem.IsShowRowNumber) {
							// The width is measured on the formatted total item count, so every
							// row reserves the same number column.
							SizeF numSize = TextRenderer.MeasureText(string.Format(_rowsFormat, AllItemsCount),
									SelectedFont ?? Font);
							currentLeft += (int)(numSize.Width + 2);
						}
						break;

					case EListElementOrder.SecondImage:
						if (currentItem.Image != null) {
							// Width falls back from the item, to the list setting, to the row
							// height minus vertical padding. Example: ItemHeight 24 and vertical
							// padding 4 give 20, plus a 2 pixel gap.
							int imageWidth = (currentItem.ImageWidth ?? ItemImageWidth) ?? (ItemHeight - itemPadding.Vertical);
							currentLeft += imageWidth + 2;
						}
						break;

					case EListElementOrder.Text:
						if ((currentItem.AllowSecondImage ?? ItemAllowSecondImage) && currentItem.SecondImage != null) {
							int imageWidth = (currentItem.SecondImageWidth ?? ItemSecondImageWidth) ?? (ItemHeight - itemPadding.Vertical);
							currentLeft += imageWidth + 2;
						}
						currentLeft += 1;
						break;

					case EListElementOrder.Anchor: //virtual only! attention!!!
						// Anchor discards everything accumulated so far and restarts from the
						// right edge, minus the checkbox when checkboxes are right-aligned. The
						// following CheckBoxRightAligned case adds 1 to that.
						currentLeft = VirtualWindowWidth - itemPadding.Right - 1;
						if (IsShowCheckBoxes && !IsCheckBoxesLeftAligned && currentItem.ShowCheckBox != false) {
							currentLeft -= _checkRenderer.FinalSize.Width + 1;
						}
						break;

					case EListElementOrder.CheckBoxRightAligned:
						currentLeft += 1;
						break;
				}
			}
			return currentLeft;
		}

		/// <summary>
		/// We don't check whether this item is expanded and visible; Do not forget about it
		/// </summary>
		/// <param name="item"></param>
		/// <returns></returns>
		public Rectangle GetVisibleRectangleOfTreeControl(AdvancedListItem item) {
			// The result is relative to the row's top-left. It is centred vertically in ItemHeight
			// and always uses the closed-node renderer's size, even for expanded items.
			Point defPoint = new Point(
					GetLeftPositionForListElement(item, EListElementOrder.TreeControl),
					ItemHeight/2
					);
			Size size = _nodeClosedRenderer.FinalSize;

			Rectangle trigRect = new Rectangle(new Point(defPoint.X, defPoint.Y - size.Height/2), size);

			return trigRect;
		}

		/// <summary>
		/// We don't check whether this item CheckBox is visible; Do not forget about it
		/// </summary>
		/// <param name="item"></param>
		/// <returns></returns>
		public Rectangle GetVisibleRectangleOfCheckBox(AdvancedListItem item) {
			// The checkbox rectangle is centred vertically: ItemHeight 24 and a 13 pixel box give
			// y = 5.
			Point defPoint = new Point(
					GetLeftPositionForListElement(item, IsCheckBoxesLeftAligned ? EListElementOrder.CheckBoxLeftAligned : EListElementOrder.CheckBoxRightAligned),
					0
					);
			Size size = _checkRenderer.FinalSize;

			Rectangle trigRect = new Rectangle(new Point(defPoint.X, (ItemHeight - size.Height)/2), size);

			return trigRect;
		}

		/// <summary>
		/// Point shoud be equal to GetVisibleRectangleOfTreeControl(AdvancedListItem item).Left
		/// We don't check whether this item is expanded and visible; Do not forget about it
		/// </summary>
		/// <param name="item">Item which contains TreeNodeControl</param>
		/// <returns></returns>
		public Rectangle GetTriggerRectangleOfTreeControl(AdvancedListItem item) {
			// The clickable area has the glyph's left and width but the full row height, so clicks
			// above or below the glyph still hit it.
			Point defPoint = new Point(
					GetLeftPositionForListElement(item, EListElementOrder.TreeControl),
					0
					);
			Size size = _nodeClosedRenderer.FinalSize;

			Rectangle trigRect = new Rectangle(defPoint, new Size(size.Width, ItemHeight));

			return trigRect;
		}

		/// <summary>
		/// Point shoud be equal to GetVisibleRectangleOfCheckBox(AdvancedListItem item).Left
		/// We don't check whether this item CheckBox is visible; Do not forget about it
		/// </summary>
		/// <param name="item"></param>
		/// <returns></returns>
		public Rectangle GetTriggerRectangleOfCheckBox(AdvancedListItem item) {
			Point defPoint = new Point(
					GetLeftPositionForListElement(item, IsCheckBoxesLeftAligned ? EListElementOrder.CheckBoxLeftAligned : EListElementOrder.CheckBoxRightAligned),
					0
					);
			Size size = _checkRenderer.FinalSize;

			Rectangle trigRect = new Rectangle(defPoint, new Size(size.Width, ItemHeight));
			return trigRect;
		}

		/// <summary>
		/// Scales the image keeping original proportionals.
		/// </summary>
		/// <param name="currentSize">Size of the image.</param>
		/// <param name="neededSize">Size of rectangle.</param>
		/// <returns>Rectangle for drawing the image.</returns>
		internal static Size GetZoomedSize(Size currentSize, Size neededSize) {
			// Only shrinks an image and never enlarges it, keeping the aspect ratio by fitting the
			// longer side. Example: 200x100 into 50x50 has ratio 2, giving 50x25; 100x200 gives
			// 25x50. Each side is kept to at least 1 pixel.
			Size ret;
			if(currentSize.Width > neededSize.Width || currentSize.Height > neededSize.Height) {
				float ratio = (float)currentSize.Width / currentSize.Height;
				if(ratio >= 1) {
					ret = new Size(neededSize.Width, (int)(neededSize.Width / ratio));
				} else {
					ret = new Size((int)(neededSize.Height * ratio), neededSize.Height);
				}
				if(ret.Height == 0) {
					ret.Height = 1;
				}
				if(ret.Width == 0) {
					ret.Width = 1;
				}
			} else {
				ret = currentSize;
			}
			return ret;
		}

		protected virtual void SetGraphicsQuality(Graphics graphics)
		{
			QualityManager.PrepareGraphics(graphics);
		}

		/// <summary>
		/// Rows use the HighSpeed quality preset. ClearType text is used only when items are
		/// opaque; any transparency switches to grayscale anti-aliasing, since ClearType needs a
		/// known opaque background to blend against.
		/// </summary>
		private void SetItemGraphicsQuality(Graphics graphics)
		{
			const EQualityType tempSmoothingMode = EQualityType.HighSpeed;
			QualityManager.PrepareGraphics(graphics, tempSmoothingMode);

			if (IsTransparentItems || ItemsBackgroundColor.A != 255) {
				graphics.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;
			} else {
				graphics.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
			}
			graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
		}

		#region Force redraw methods

		/// <summary>
		/// Drops the cached bitmap before invalidating, so the next paint rebuilds the rows instead
		/// of reusing stale pixels.
		/// </summary>
		public void ForceRedraw()
		{
			ClearCacheImage();
			Invalidate();
		}

		/// <summary>
		/// Redraws only when the item lies in the currently shown range; changes to off-screen
		/// items cost nothing.
		/// </summary>
		public void ForceRedraw(AdvancedListItem affectedItem) {
			if (IsItemVisible(affectedItem)) {
				ForceRedraw();
			}
		}

		/// <summary>
		/// The first visible item triggers a single full redraw and the loop stops; an empty
		/// sequence does nothing.
		/// </summary>
		public void ForceRedraw(IEnumerable<AdvancedListItem> affectedItems) {
			foreach (var item in affectedItems) {
				if (IsItemVisible(item)) {
					ForceRedraw();
					break;
				}
			}
		}

		/// <summary>
		/// Unlike ForceRedraw, this also recomputes scrolling, the cache and the info label through
		/// UpdateAppearance.
		/// </summary>
		public void ForceRedrawAndAppearance()
		{
			ClearCacheImage();
			UpdateAppearance();
		}

		private void PerformSetFocus()
		{
			if(!Focused) {
				Focus();
			}
		}

		private void PerformEndEditing()
		{
			if(IsEditMode) {
				EndEditing(true);
			}
		}

		/// <summary>
		/// While IsInit is true, only the deferred flag is set and EndSafeInit performs the clear
		/// later. Clearing also resets _cachedWindowRect, and a pending deferred focus request runs
		/// here.
		/// </summary>
		private void ClearCacheImage()
		{
			if(IsInit) {
				_isDefferedClearCacheImage = true;
				return;
			}
			_isDefferedClearCacheImage = false;

			if(_cachedImage != null) {
				_cachedImage.Dispose();
				_cachedImage = null;
				_cachedWindowRect = Rectangle.Empty;
			}

			if(_isDefferedSetFocus) {
				PerformSetFocus();
				_isDefferedSetFocus = false;
			}
		}

		/// <summary>
		/// Any active edit is ended with its text accepted before the scroll metrics change,
		/// because the edit box position depends on them. Scrolling is checked against the
		/// collection height, then the cached image, then the info label's content and alignment.
		/// </summary>
		private void UpdateAppearance()
		{
			if(IsInit) {
				_isDefferedUpdateAppearance = true;
				return;
			}
			_isDefferedUpdateAppearance = false;
			PerformEndEditing();

			var newVirtualHeight = CollectionHeight;
			var newVirtualWindowHeight = VirtualWindowHeight;

			CheckScroll(newVirtualWindowHeight, newVirtualHeight);

			CheckCachedImage();

			InfoTextRefresh(true, true);
		}
		#endregion
		#region All init methods

		/// <summary>
		/// Takes a snapshot and clears the init state, so the caller can run with deferral off and
		/// then put the snapshot back with RestoreInitStates.
		/// </summary>
		public InitStruct SaveAndResetInitStates() {
			var ret = SaveInitStates();
			ResetInitStates();
			return ret;
		}

		private void ResetInitStates() {
			_isInit = false;
			_safeInitCounter = 0;
		}

		public InitStruct SaveInitStates() {
			return new InitStruct((_isInit ? 1 : 0), _safeInitCounter);
		}

		public void RestoreInitStates(InitStruct initStruct) {
			_isInit = initStruct.IsInit;
			_safeInitCounter = initStruct.IsSafeInitCounter;
		}

		internal void BeginSafeInit() {
			++_safeInitCounter;
		}

		/// <summary>
		/// The counter is clamped at zero, so extra End calls cannot make it negative. Once
		/// IsSafeInit is false, the deferred work runs in a fixed order: cache, appearance, check
		/// event, then selection event.
		/// </summary>
		internal void EndSafeInit() {
			--_safeInitCounter;
			if (_safeInitCounter < 0) {
				_safeInitCounter = 0;
			}

			if (IsSafeInit) {
				return;
			}

			if (_isDefferedClearCacheImage) {
				ClearCacheImage();
			}

			if (_isDefferedUpdateAppearance) {
				UpdateAppearance();
			}

			if (_isDefferedCheckStateChangedEvent) {
				ProcessCheckEvent();
			}

			if (_isDefferedSelectionChangedEvent) {
				ProcessSelectionEvent();
			}
		}
		#endregion
		#region Logic to Graphic methods

		/// <summary>
		/// Returns VisibleIndex of item
		/// </summary>
		/// <param name="item"></param>
		/// <returns>VisibleIndex of item</returns>
		public static int GetItemVisibleIndex(AdvancedListItem item) {
			return item.TreeVisibleIndex;
		}

		public Point GetVisibleItemFullPosition(AdvancedListItem item)
		{
			return GetVisibleItemFullPosition(item.TreeVisibleIndex);
		}

		private Point GetVisibleItemFullPosition(int visibleIndex)
		{
			// In full coordinates row i starts at i*ItemHeight: ItemHeight 20 and index 5 give y =
			// 100.
			return new Point(FullLeft, visibleIndex * ItemHeight);
		}

		private AdvancedListItem GetItemByPoint(Point windowVerticalPosition)
		{
			AdvancedListItem item = null;
			if (AllItemsCount > 0) {
				// Example: Y 45 and ItemHeight 20 give floor(2.25) = 2. Indexes at or beyond
				// AllItemsList.Count return null.
				int index = (int)Math.Floor(windowVerticalPosition.Y / (decimal)ItemHeight);
				if (index >= AllItemsList.Count) {
					return null;
				}

				item = GetItemByFullVisibleIndex(index);
			}
			return item;
		}

		private Point GetItemMousePosition(AdvancedListItem item, Point windowMousePosition)
		{
			if (AllItemsCount == 0) {
				return Point.Empty;
			}

			if (item == null) {
				return Point.Empty;
			}

			// Converts to coordinates inside the row: Y 105 on row 5 with ItemHeight 20 becomes 5.
			return new Point(windowMousePosition.X, windowMousePosition.Y - item.TreeVisibleIndex * ItemHeight);
		}

		#endregion
		#region EnsureVisible

		/// <summary>
		/// Check - if a specified item visible in window.
		/// </summary>
		/// <param name="item"></param>
		/// <returns></returns>
		public bool IsItemVisible(AdvancedListItem item) {
			if (!item.IsVisible) {
				return false;
			}
			var visibleIndex = GetItemVisibleIndex(item);
			// The upper bound is the last row drawn, so a row only partly shown at the bottom still
			// counts as visible here.
			return (visibleIndex >= FirstVisibleIndex && visibleIndex <= LastTheoreticallyVisibleIndex);
		}

		/// <summary>
		/// Check - if a specified item visible in window.
		/// If item's bounds currently visible partially, will be returned - false
		/// </summary>
		/// <param name="item"></param>
		/// <returns></returns>
		public bool IsItemVisibleFully(AdvancedListItem item) {
			if (!item.IsVisible) {
				return false;
			}
			var visibleIndex = GetItemVisibleIndex(item);
			// Fully visible means between the first and last rows that are entirely inside the
			// window, so partly shown edge rows return false.
			return (visibleIndex >= FirstVisibleFullyIndex && visibleIndex <= LastTheoreticallyVisibleFullyIndex);
		}

		/// <summary>
		/// Ensure selected items visible.
		/// Scrolls controllist, so all selected items be visible.
		/// </summary>
		/// <param name="items"></param>
		/// <param name="tryToSetFirstFromTop">If true - first item set as top in scrolled collection.
		/// Else bottom.</param>
		public void EnsureVisible(List<AdvancedListItem> items, bool tryToSetFirstFromTop) {
			// Returns at once when every item is already fully visible. Otherwise it expands
			// ancestors, relays out, and scrolls to the first or last entry returned by
			// GetEffectiveItems, depending on tryToSetFirstFromTop.
			if (items == null || items.Count == 0) {
				return;
			}

			bool isAllItemsVisible = true;
			bool isForceRedrawNeeded = false;
			foreach (var item in items) {
				if (!IsItemVisibleFully(item)) {
					isAllItemsVisible = false;
				} else if (!item.EnsureExpandedAllParents()) {
					isForceRedrawNeeded = true;
				}
			}
			if (isAllItemsVisible) {
				return;
			}
			//At first - ensure parents available
			if (isForceRedrawNeeded) {
				ForceRedrawAndAppearance();
			}
			bool isForceRedrawNeeded2 = false;
			// A second pass covers every item, and a relayout follows so visible indexes are
			// current before GetEffectiveItems reads them.
			foreach (var item in items) {
				if (!item.EnsureExpandedAllParents()) {
					isForceRedrawNeeded2 = true;
				}
			}
			if (isForceRedrawNeeded2) {
				ForceRedrawAndAppearance();
			}

			var reallyVisibleItems = GetEffectiveItems(items);

			if (reallyVisibleItems == null || reallyVisibleItems.Count == 0) {
				return;
			}

			if (tryToSetFirstFromTop) {
				EnsureVisible(reallyVisibleItems[0], true);
			} else {
				EnsureVisible(reallyVisibleItems[reallyVisibleItems.Count - 1], false);
			}		
		}

		/// <summary>
		/// Top mode puts the item on the first row, but if its parent is less than one screen
		/// above, the parent goes on top instead. Example: parent at 10, item at 14, 8 fully
		/// visible rows give an offset of 10 rows. Bottom mode puts the item on the last full row:
		/// index 30 with 8 rows gives 23. The row count is then multiplied by ItemHeight.
		/// </summary>
		public void EnsureVisible(AdvancedListItem item, bool tryToSetFirstFromTop)
		{
			if (item == null) {
				return;
			}
			if (IsItemVisibleFully(item)) {
				return;
			}
			// Ancestors are expanded first, because TreeVisibleIndex of a hidden item is not a
			// usable scroll target.
			if (!item.EnsureExpandedAllParents()) {
				ForceRedrawAndAppearance();
			}
			if (ScrollEnabled) {
				int fullIndex = GetItemVisibleIndex(item);

				int realVerticalOffset;
				if (tryToSetFirstFromTop) {
					realVerticalOffset = fullIndex;
					try {
						if (item.Parent != null) { //Top parent is near
							int parentFullIndex = GetItemVisibleIndex(item.Parent);
							if (fullIndex - parentFullIndex < VisibleFullyItemsCountTheoretically) {
								realVerticalOffset = parentFullIndex;
							}
						}
					}
					catch (Exception x) {
						// A failure while reading the parent is logged and ignored, and the offset
						// stays at the item's own row.
						LogWriter.AddException(x, "Not critical");
					}
				} else {
					realVerticalOffset = fullIndex - VisibleFullyItemsCountTheoretically + 1;
				}
				realVerticalOffset *= ItemHeight;

				VirtualControlOffset = new Point(0, realVerticalOffset);
			}
			// A redraw happens even when scrolling is disabled, so expanded parents still show.
			ForceRedrawAndAppearance();
		}

		private void EnsureVisibleSelected(bool tryToSetFromTop)
		{
			List<AdvancedListItem> items = SelectedItemsList;
			// A single selection uses the single-item overload with its parent-aware top
			// placement. None or several go to the list overload, which returns at once for an
			// empty list.
			if (items.Count == 1) {
				EnsureVisible(items[0], tryToSetFromTop);
			} else {
				EnsureVisible(items, tryToSetFromTop);
			}
		}

		public void EnsureVisibleSelected()
		{
			EnsureVisibleSelected(true);
		}

		public void EnsureVisible(AdvancedListItem item) {
			EnsureVisible(item, true);
		}

		public void EnsureVisible(List<AdvancedListItem> items) {
			EnsureVisible(items, true);
		}

		private void EnsureVisibleForLastInScopeItems() {
		}

		#endregion
		#region Refresh item's state 

		/// <summary>
		/// Tree-glyph and checkbox hover or press flags are added whatever the selection mode is.
		/// Selection-related flags are added only when SelectionMode is not None and the item is
		/// selectable. Active takes priority over KeyboardControlled, and either mouse button held
		/// counts as Pressed.
		/// </summary>
		protected virtual EListItemState GetItemState(AdvancedListItem item)
		{
			EListItemState itemState = EListItemState.Normal;
			if (item.IsAnchored) {
				itemState = EListItemState.Anchored;
			}

			HitListBoxArea area = ListBoxHitArea;
			if (area.MouseArea == EHitListBoxArea.Item && item == area.Item) {
				if (area.TreeControlPointed) {
					// Reads the live mouse button state at paint time, not the state from an
					// event.
					itemState |= Control.MouseButtons == MouseButtons.Left
							? EListItemState.TreeControlPressed
							: EListItemState.TreeControlHighlighted;
				} else if (area.CheckBoxPointed) {
					itemState |= Control.MouseButtons == MouseButtons.Left
							? EListItemState.CheckBoxPressed
							: EListItemState.CheckBoxHighlighted;
				}
			}

			if (SelectionMode != SelectionMode.None) {
				EListItemState paintState = EListItemState.Normal;
				if (item.Selected) {
					paintState |= EListItemState.Selected;
				}
				if (item == EditableItem) {
					paintState |= EListItemState.Edited;
				}

				if (item == LastActiveItem) {
					paintState |= EListItemState.Active;
				} else if (item == LastKeyboardItem) {
					paintState |= EListItemState.KeyboardControlled;
				}

				if (area.MouseArea == EHitListBoxArea.Item && item == area.Item) {
					if (Control.MouseButtons == MouseButtons.Left || Control.MouseButtons == MouseButtons.Right) {
						paintState |= EListItemState.Pressed;
					} else {
						paintState |= EListItemState.Highlighted;
					}
				}
				if (paintState != EListItemState.Normal) {
					if (item.IsSelectable) {
						itemState |= paintState;
					}
				}
			}

			return itemState;
		}
		#endregion
		#region VirtualWindow methods
		private Rectangle GetClientVirtualWindow() {
			return new Rectangle(ClientBorderOffset, new Size(VirtualWindowWidth, VirtualWindowHeight));
		}

		private Rectangle GetFullVisibleWindow() {
			// The window in full coordinates: the visible slice of the whole list, starting at the
			// scrolled top.
			return new Rectangle(FullLeft, FullVirtualWindowTop, VirtualWindowWidth, VirtualWindowHeight);
		}
		#endregion
		#region Info text methods

		public void InfoTextShow()
		{
			InfoTextShow(false);
		}

		public void InfoTextHide() {
			// Undoes the switch to Manual that a forced show made, so hiding restores automatic
			// behaviour.
			if(_infoTextState == EInfoTextState.ManualForced) {
				_infoTextBehavior = EInfoBehavior.Auto;
			}
			_infoTextState = EInfoTextState.None;
			InfoTextRefresh(true, false);
		}

		/// <summary>
		/// A non-forced show works only in Manual behaviour and otherwise returns false. A forced
		/// show outside Manual switches to Manual and records ManualForced so InfoTextHide can
		/// switch back. A forced show while already Manual is a plain Manual show.
		/// </summary>
		public bool InfoTextShow(bool isForced)
		{
			if (!isForced && _infoTextBehavior != EInfoBehavior.Manual) {
				return false;
			}
			var newState = EInfoTextState.Manual;
			if (isForced && _infoTextBehavior != EInfoBehavior.Manual) {
				newState = EInfoTextState.ManualForced;
				_infoTextBehavior = EInfoBehavior.Manual;
			}
			_infoTextState = newState;
			InfoTextRefresh(true, false);
			return true;
		}

		private static bool IsInfoTextNeedToShow(EInfoTextState state, string infoText)
		{
			return state != EInfoTextState.None
					&& (!string.IsNullOrEmpty(infoText));
		}

		private void InfoTextRefresh(bool isRefreshContent, bool isRefreshAlign) {
			if (isRefreshContent) {
				InfoTextRefreshContent();
			}
			if (isRefreshAlign) {
				InfoTextRefreshAlign();
			}
			lblInfo.Invalidate();
		}

		/// <summary>
		/// The label's own text alignment keeps only the horizontal part, always vertically
		/// centred; the vertical part of InfoTextAlign is applied by placing the label with
		/// PrepareAlign inside the padded area.
		/// </summary>
		private void InfoTextRefreshAlign() {
			ContentAlignment newTextAlignment;
			switch (InfoTextAlign) {
				case ContentAlignment.TopLeft:
				case ContentAlignment.MiddleLeft:
				case ContentAlignment.BottomLeft:
					newTextAlignment = ContentAlignment.MiddleLeft;
					break;
				case ContentAlignment.TopRight:
				case ContentAlignment.MiddleRight:
				case ContentAlignment.BottomRight:
					newTextAlignment = ContentAlignment.MiddleRight;
					break;
				default:
					newTextAlignment = ContentAlignment.MiddleCenter;
					break;
			}
			lblInfo.TextAlign = newTextAlignment;

			lblInfo.PerformLayout();

			lblInfo.MaximumSize = new Size(Width - InfoTextPadding.Horizontal, Height);
			var parentRect = new Rectangle(InfoTextPadding.Left, InfoTextPadding.Top, Width - InfoTextPadding.Horizontal, Height - InfoTextPadding.Vertical);
			lblInfo.Location = PrepareAlign(parentRect, lblInfo.ClientRectangle, InfoTextAlign);

			lblInfo.BringToFront();
		}

		private void InfoTextRefreshContent() {
			bool isVisible;
			switch (InfoTextBehavior) {
				case EInfoBehavior.Auto:
					// In Auto mode the label shows only for an empty list and uses TextEmptyList;
					// other modes depend on the state and the label's current text.
					isVisible = AllItemsCount == 0;
					break;
				default:
					isVisible = IsInfoTextNeedToShow(_infoTextState, lblInfo.Text);
					break;
			}
			lblInfo.Visible = isVisible;

			if (isVisible) {
				lblInfo.IsRightToLeft = IsRightToLeft;
				lblInfo.Text = (InfoTextBehavior == EInfoBehavior.Auto ? TextEmptyList : TextInfoMessage);
			}
		}

		/// <summary>
		/// Example: parent Left 10, Width 200 and a child 50 wide give left 85 for centre and 160
		/// for right. An alignment outside the listed values leaves 0.
		/// </summary>
		private static Point PrepareAlign(Rectangle parentRect, Rectangle childRect, ContentAlignment contentAlignment) {
			int left = 0;
			int top = 0;

			switch (contentAlignment) {
				case ContentAlignment.TopLeft:
				case ContentAlignment.MiddleLeft:
				case ContentAlignment.BottomLeft:
					left = parentRect.Left;
					break;
				case ContentAlignment.TopCenter:
				case ContentAlignment.MiddleCenter:
				case ContentAlignment.BottomCenter:
					left = parentRect.Left + (parentRect.Width - childRect.Width) / 2;
					break;
				case ContentAlignment.TopRight:
				case ContentAlignment.MiddleRight:
				case ContentAlignment.BottomRight:
					left = parentRect.Right - childRect.Width;
					break;
			}

			switch (contentAlignment) {
				case ContentAlignment.TopLeft:
				case ContentAlignment.TopCenter:
				case ContentAlignment.TopRight:
					top = parentRect.Top;
					break;
				case ContentAlignment.MiddleLeft:
				case ContentAlignment.MiddleCenter:
				case ContentAlignment.MiddleRight:
					top = parentRect.Top + (parentRect.Height - childRect.Height) / 2;
					break;
				case ContentAlignment.BottomLeft:
				case ContentAlignment.BottomCenter:
				case ContentAlignment.BottomRight:
					top = parentRect.Bottom - childRect.Height;
					break;
			}

			return new Point(left, top);
		}

		#endregion
		#region Editing

		public void StartEditingSelected()
		{
			StartEditing(SelectedItem);
		}

		/// <summary>
		/// Index-based editing is refused in tree mode by throwing; out-of-range indexes are
		/// ignored silently.
		/// </summary>
		public void StartEditing(int index)
		{
			if (IsAllowTreeView) {
				throw new System.ComponentModel.WarningException("Control can't work with indexes when property IsAllowTreeView is true. Please use other overloaded methods, which work with Items");
			}
			if (index >= 0 && index < AllItemsList.Count) {
				StartEditing(GetItemByFullVisibleIndex(index));
			}
		}

		public void StartEditing(AdvancedListItem item)
		{
			if (item == null) {
				return;
			}
			// Scrolling first makes sure the row is on screen before the edit box position is
			// computed from it.
			EnsureVisible(item);
			EditingStart(item);
			ForceRedraw();
		}

		private void EditingStart(AdvancedListItem item)
		{
			// Editing starts only when it is allowed, neither Ctrl nor Shift is held, and the item
			// is editable.
			if (IsAllowEdit && ((ModifierKeys & Keys.Control) == 0) && ((ModifierKeys & Keys.Shift) == 0)
					&& item.IsEditable) {
				int itemTop = PointToClientFromFull(GetVisibleItemFullPosition(item)).Y;

				Padding paddingToUse = item.Padding ?? ItemPadding;
				paddingToUse.Left = GetLeftPositionForListElement(item, EListElementOrder.Text);
				// Space on the right is reserved for an anchored item's marker (one ItemHeight)
				// and for right-aligned checkboxes.
				paddingToUse.Right = item.IsAnchored ? ItemHeight : 0;
				if (IsShowCheckBoxes && !IsCheckBoxesLeftAligned) {
					paddingToUse.Right += _checkRenderer.FinalSize.Width;
				}

				int itemLeft = paddingToUse.Left + ContentPadding.Left;

				// The box is centred vertically in the row: ItemHeight 24 and a box height 20
				// place it 2 pixels below the row top.
				Point editBoxLocation = new Point(itemLeft, itemTop + (ItemHeight - _editBox.Height) / 2);
				int editBoxWidth = VirtualWindowWidth - paddingToUse.Horizontal - ContentPadding.Horizontal;
				_editingInitialRect = new Rectangle(editBoxLocation, new Size(editBoxWidth, _editBox.Height));

				var e = new AdvancedListBoxEditingEventArgs(item, _editingInitialRect);

				// A handler may cancel, or may set SupressDefaultRealization. In the latter case
				// the item still becomes the edited one and the box gets its text and font, but it
				// is not placed, shown or focused.
				OnBeforeEditing(e);
				if (e.Cancel == false) {
					EditableItem = item;

					if (IsRightToLeft == RightToLeft.Inherit) {
						_editBox.RightToLeft = (LanguageOptions.IsRightToLeft ? RightToLeft.Yes : RightToLeft.No);
					} else {
						_editBox.RightToLeft = IsRightToLeft;
					}

					_editBox.Text = item.Text;
					_editBox.Font = item.Font ?? Font;

					if(!e.SupressDefaultRealization) {
						_editBox.Location = e.EditRectangle.Location;
						_editBoxTextLastLength = _editBox.TextLength;
						EditBoxChangeWidth();
						_editBox.SelectAll();

						_editBox.Visible = true;
						_editBox.Focus();
					}
				}
			}
		}

		/// <summary>
		/// Raises validation with the new and old text. On cancel, the box text is reset to the
		/// item's text and false is returned; with no edited item it returns true.
		/// </summary>
		private bool CheckValidating()
		{
			var item = EditableItem;
			if (item != null) {
				var eventArgs = new AdvancedListBoxEditCancelEventArgs(item, _editBox.Text, item.Text);
				OnEditValidating(eventArgs);
				if (eventArgs.Cancel) {
					_editBox.Text = item.Text;
				}
				return !eventArgs.Cancel;
			}
			return true;
		}

		/// <summary>
		/// Ends editing in set's flip of after user editing
		/// </summary>
		/// <param name="acceptChanges">True - Item's Text will be changed with edited text.</param>
		public void EndEditing(bool acceptChanges)
		{
			EditingEnd(acceptChanges);
			ForceRedraw();
		}

		private void EditingEnd(bool acceptChanges)
		{
			// _isEndEditingRunning blocks re-entry while ending. When the item has left the list,
			// the text is not written back and no events are raised.
			if (IsEditMode && !_isEndEditingRunning) {
				_isEndEditingRunning = true;
				bool isItemExist = EditableItem.IsParentListBoxExist;

				AdvancedListBoxCancelEventArgs eventArgs = null;
				if (isItemExist) {
					if (acceptChanges) {
						EditableItem.Text = _editBox.Text;
					}
					eventArgs = new AdvancedListBoxCancelEventArgs(EditableItem);
					eventArgs.Cancel = !acceptChanges;
				}
				// Edit mode is cleared and the box hidden before the events fire, so handlers
				// already see editing as finished.
				EditableItem = null;
				_editBox.Visible = false;
				_isEndEditingRunning = false;
				if (isItemExist) {
					SendItemModified();
					OnEditFinished(eventArgs);
				}
				Focus();
				_editingLastEndTime = DateTime.Now;
			}
		}
		#endregion
		#region Coordinates methods

		/// <summary>
		/// Only Y differs between full and virtual, since there is no horizontal offset. Example:
		/// offset 100 and content padding top 5 take full y 130 to virtual 30 and client 35.
		/// </summary>
		public Point PointToVirtualFromFull(Point point)
		{
			return new Point(
					point.X,
					point.Y - VirtualVerticalOffset
					);
		}

		public Point PointToClientFromVirtual(Point point)
		{
			return new Point(
					point.X + _contentPadding.Left,
					point.Y + _contentPadding.Top
					);
		}

		public Point PointToClientFromFull(Point point)
		{
			return new Point(
					point.X + _contentPadding.Left,
					point.Y - VirtualVerticalOffset + _contentPadding.Top
					);
		}

		public Point PointToVirtualFromClient(Point point)
		{
			return new Point(
					point.X - _contentPadding.Left,
					point.Y - _contentPadding.Top
					);
		}

		public Point PointToFullFromVirtual(Point point)
		{
			return new Point(
					point.X,
					point.Y + VirtualVerticalOffset
					);
		}

		public Point PointToFullFromClient(Point point)
		{
			return new Point(
					point.X - _contentPadding.Left,
					point.Y - _contentPadding.Top + VirtualVerticalOffset
					);
		}
		#endregion
		#region Cached image methods
		private void CheckCachedImage()
		{
			// When the cached window no longer fits, the cache is dropped and rebuilt; otherwise a
			// plain repaint reuses it.
			var result = CheckCachedWindow();
			if (!result) {
				ForceRedraw();
				return;
			}
			Invalidate();
		}
		#endregion
	}
}
