/*
 * Handles mouse, drag-and-drop and keyboard input for the list box, turning raw control events
 * into selection, editing, context menus and item moves. A left press records a hit area and sets
 * _isGriped; OnMouseMove starts a drag with a shell drag image once the pointer leaves the system
 * drag rectangle; OnDragDrop on the receiving list works out an insertion point and moves, copies
 * or reports a file drop through events. Click handling in ProcessBehaviorAfterMouseClick shares
 * LastActiveItem, _doubleClickStartTime and _isDoubleClick, and a click on the active item arms
 * _editingBeforeStartTimer for in-place editing. Drag state kept in DraggedType, DraggedData,
 * IsMovingItems and _currentDragEffects is cleared through ResetDragData or at the end of
 * ProcessDragOperation.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;
using NewHelpers;
using NewHelpers.Logging;
using NewUIControls.Design;
using NewUIControls.Helpers;

namespace NewUIControls
{
	#region AdvancedListBox definition

	public partial class AdvancedListBox : AdvancedPanel
	{
		protected override void OnDragDrop(DragEventArgs drgevent)
		{
			base.OnDragDrop(drgevent);

			// The shell drop-target helper is told about the drop first, so its drag image is
			// taken down before any event handler or message box runs.
			DropDragData(drgevent);

			HitListBoxArea hitArea = GetHitTestArea();
			// File drops skip CheckValidityOfDragging, so the drag effect recorded in OnDragEnter
			// is what decides whether a file drop goes ahead.
			if (DraggedType != EListDraggedType.File)
				CheckValidityOfDragging(drgevent, hitArea);

			// Nothing is inserted unless the drag type is known and an effect other than None was
			// accepted; either way ResetDragData runs at the end.
			if (DraggedType != EListDraggedType.None && _currentDragEffects != DragDropEffects.None)
			{
				#region Calculate insertion parameters

				AdvancedListItem destinationItem;
				EListBoxMovingState movingState;
				EListBoxMovingDirection movingDirection = EListBoxMovingDirection.Up;

				// Over an item, the insertion point is picked from candidate states: expandable
				// items offer Before, InsideLast and After, and other items offer Before and
				// After.
				if (hitArea.MouseArea == EHitListBoxArea.Item)
				{
					destinationItem = hitArea.Item;
					List<EListBoxMovingState> states = new List<EListBoxMovingState>();

					if (destinationItem.IsExpandable)
					{
						states.Add(EListBoxMovingState.Before);
						states.Add(EListBoxMovingState.InsideLast);
						states.Add(EListBoxMovingState.After);
					}
					else
					{
						states.Add(EListBoxMovingState.Before);
						states.Add(EListBoxMovingState.After);
					}

					AdvancedListItem draggingItem = null;
					if (DraggedType == EListDraggedType.Items || DraggedType == EListDraggedType.OtherItems)
					{
						// Only the first dragged item is passed to the drag-over handler as the
						// item being dragged.
						draggingItem = ((ReadOnlyCollection<AdvancedListItem>)DraggedData.GetData(typeof(ReadOnlyCollection<AdvancedListItem>)))[0];
					}
					

					AdvancedListItemDragOverEventArgs arguments = new AdvancedListItemDragOverEventArgs(destinationItem, draggingItem, states.AsReadOnly(), DraggedType);
					// A handler can replace the candidate states through NewStates, and an empty
					// list cancels the drop outright.
					OnItemDragOverlayState(arguments);
					if (arguments.NewStates != null)
						states = arguments.NewStates;

					if (states.Count > 0)
					{
						// The item height is split into equal bands, one per state. With
						// ItemHeight 20 and three states each band is ceil(20/3)=7 pixels, so a Y
						// of 15 gives floor(15/7)=2, which is After. Larger values are clamped to
						// the last state.
						int index = (int)Math.Floor(hitArea.MouseLocation.Y / Math.Ceiling(ItemHeight / (decimal)states.Count));
						if (index >= states.Count)
							index = states.Count - 1;
						movingState = states[index];
					}
					else
					{
						ResetDragData();
						return;
					}
				}
				else
				{
					// A drop over empty space or a border appends after the last visible item and
					// moves downward.
					destinationItem = LastVisibleItem;
					movingState = EListBoxMovingState.After;
					movingDirection = EListBoxMovingDirection.Down;
				}

				#endregion

				#region Perform drop operation

				switch (DraggedType)
				{
					case EListDraggedType.Items:
					case EListDraggedType.OtherItems:
						ReadOnlyCollection<AdvancedListItem> movingItems = (ReadOnlyCollection<AdvancedListItem>)DraggedData.GetData(typeof(ReadOnlyCollection<AdvancedListItem>));
						AdvancedListItem tempChildItem = movingItems[0];
						if (AllItemsCount > 0)
						{
							// Dropping the first dragged item onto itself is a no-op, so nothing
							// is moved.
							if (destinationItem == tempChildItem)
							{
								ResetDragData();
								return;
							}
							List<AdvancedListItem> movingItemsList = new List<AdvancedListItem>(movingItems);
							// movingItemsList keeps every dragged item, and effectiveMoving is the
							// filtered set worked out by GetEffectiveItems; both go to the
							// handler.
							List<AdvancedListItem> effectiveMoving = GetEffectiveItems(movingItemsList);

							AdvancedListBoxMovingEventArgs arguments = new AdvancedListBoxMovingEventArgs(EMovingAction.ByDragDrop, destinationItem, movingItemsList, effectiveMoving, movingDirection, movingState);
							if (drgevent.Effect == DragDropEffects.Move)
							{
								// The Moving event runs before BeginSafeInit, so a handler can
								// cancel, suppress or retarget the move before anything changes.
								OnItemsMoving(arguments);
								BeginSafeInit();
								try
								{
									if (!arguments.SupressAction && !arguments.Cancel && arguments.DestinationItem != null && arguments.MovingItems != null)
									{
										PerformMovingArgs(arguments);
									}
								}
								catch
								{
									// The init scope is closed here only on failure; on success
									// EndSafeInit after the if/else closes it, so each path calls
									// it exactly once.
									EndSafeInit();
									throw;
								}
							}
							else
							{
								// Any effect other than Move is treated as a copy: deletion of the
								// source is skipped, and the action type is reported as ByCopy.
								arguments.IsSkipDelete = true;
								arguments.MovingActionType = EMovingAction.ByCopy;
								OnItemsMoving(arguments);												

								BeginSafeInit();
								try
								{
									// A copy is performed only when the handler set
									// SupressMessages; otherwise the drop is refused, and a Copy
									// effect shows the "not designed" message.
									if (!arguments.SupressAction && !arguments.Cancel && arguments.DestinationItem != null && arguments.MovingItems != null && arguments.SupressMessages)
									{
										PerformMovingArgs(arguments);
										
									}
									else if (!arguments.SupressMessages)
									{
                                        bool isEffectCopy = drgevent.Effect == DragDropEffects.Copy;
										drgevent.Effect = DragDropEffects.None;
                                        if (isEffectCopy)
                                        {
                                            using (MessageBoxEx msgBox = new MessageBoxEx(LanguageOptions.ListBoxMessages.MessageCopyFuncNotDesigned))
                                            {
                                                msgBox.Icon = MessageBoxExIcon.Information;
                                                msgBox.Caption = LanguageOptions.ListBoxMessages.HeaderWarning;
                                                msgBox.ShowDialog();
                                            }
                                        }
									}
								}
								catch
								{
									EndSafeInit();
									throw;
								}
							}
							EndSafeInit();

							// Scrolls the first moved item into view, then raises the reorder and
							// modification notifications.
							tempChildItem.EnsureVisible();

							OnItemsReordered();
                            SendItemModified();
						}
						break;
					case EListDraggedType.File:

						// File drops are not inserted here; the target item, the raw data and the
						// chosen state go to the FileInserted handler.
						AdvancedListBoxFileInsertedEventArgs fileArgs = new AdvancedListBoxFileInsertedEventArgs(destinationItem, DraggedData, movingState);
						OnFileInserted(fileArgs);
						break;
				}

				#endregion
			}

			ResetDragData();

			ForceRedraw();
		}

		private static void DropDragData(DragEventArgs drgevent)
		{
			Win32Point pt;
			// The helper expects screen coordinates, so the cursor position is used instead of the
			// event's point.
			Point drgPoint = Cursor.Position;
			pt.x = drgPoint.X;
			pt.y = drgPoint.Y;

			IDropTargetHelper helper = (IDropTargetHelper)new DragDropHelper();
			helper.Drop((System.Runtime.InteropServices.ComTypes.IDataObject)drgevent.Data, ref pt, (int)drgevent.Effect);
		}

		/// <summary>
		/// Returns every piece of drag and grip state to idle. It is called after a drop, after a
		/// cancelled drag and from OnQueryContinueDrag.
		/// </summary>
		private void ResetDragData()
		{
			IsMovingItems = false;
			DraggedData = null;
			DraggedString = string.Empty;
			DraggedType = EListDraggedType.None;
			_isGriped = false;
			_currentDragEffects = DragDropEffects.None;
			_currentDragBlockedReason = string.Empty;
		}


		protected override void OnDragEnter(DragEventArgs drgevent)
		{
			base.OnDragEnter(drgevent);

			// Only accepted drags mark the list as moving and notify the shell helper; exceptions
			// from the helper are written to the console and do not stop the drag.
			if (CheckDragArgs(drgevent, true))
			{
				IsMovingItems = true;

				Point drgPoint = Cursor.Position;
				Win32Point pt;
				pt.x = drgPoint.X;
				pt.y = drgPoint.Y;

				IDropTargetHelper helper = (IDropTargetHelper)new DragDropHelper();
				try
				{
					helper.DragEnter(IntPtr.Zero, (System.Runtime.InteropServices.ComTypes.IDataObject)drgevent.Data, ref pt, (int)drgevent.Effect);
				}
				catch (Exception ex)
				{
					Console.WriteLine(ex.Message);
				}

				ForceRedraw();
			}

            // The effect is stored even when CheckDragArgs rejects the drag, and OnDragDrop and
            // OnQueryContinueDrag later test it against None.
            _currentDragEffects = drgevent.Effect;
        }


		protected override void OnQueryContinueDrag(QueryContinueDragEventArgs qcdevent)
		{
			base.OnQueryContinueDrag(qcdevent);

			// Escape, a cancel, or a drop with no accepted effect all end the drag here, because
			// OnDragDrop does not run to reset state in those cases.
			if (qcdevent.EscapePressed || qcdevent.Action == DragAction.Cancel || (qcdevent.Action == DragAction.Drop && _currentDragEffects == DragDropEffects.None))
			{
				ResetDragData();
				ForceRedraw();
			}
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);

			
			lock (_lockMouseActivity)
			{
				// Outside a drag, leaving the control clears the hover area and the grip; during a
				// drag only the automatic scrolling is stopped.
				if (!IsMovingItems)
				{
					ListBoxHitArea = new HitListBoxArea(EHitListBoxArea.None);
					_isGriped = false;
					ForceRedraw();
				}
				else
				{
					ManualScrollDirection = 0;
				}
			}
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);

			// Disabled controls and SelectionMode.None ignore movement entirely, including hover
			// tracking.
			if (!this.Enabled || SelectionMode == SelectionMode.None)
				return;

			HitListBoxArea hitArea;
		    AdvancedListItem item;


		    lock (_lockMouseActivity)
			{
				hitArea = GetHitTestArea();

				// A drag can start only after a left press set _isGriped, while moving is allowed,
				// the control accepts drops and no drag is already under way.
				if (IsAllowMoving && AllowDrop && !IsMovingItems && _isGriped)
				{

                    #region Start Drag'n'Drop operation

					item = null;
					if (hitArea.MouseArea == EHitListBoxArea.Item)
					{
						item = hitArea.Item;
					}
					else if ((hitArea.MouseArea == EHitListBoxArea.EmptyPlace))
					{
						item = LastVisibleItem;
					}

					if (item != null)
					{
						Size dragSize = SystemInformation.DragSize;

						// The rectangle is centred on the mouse-down point; with a 4x4 DragSize it
						// spans two pixels either side, and the drag starts once the pointer
						// leaves it.
						Rectangle dragRectangle = new Rectangle(
							_mouseDownPoint, dragSize);

						dragRectangle.Offset(-dragSize.Width / 2, -dragSize.Height / 2);
						if (!dragRectangle.Contains(e.Location))
						{
							// Pressing on an unselected item selects it first, with editing
							// blocked, so the drag carries that item.
							if (!SelectedItemsList.Contains(item))
							{
								ProcessBehaviorAfterMouseClick(MouseButtons.Left, true);
							}

							// In single selection, only a moveable item that is also
							// LastActiveItem starts a drag; in multi-selection the item under the
							// pointer must be selected.
							if (SelectionMode == SelectionMode.One)
							{
								if (item.IsMoveable && hitArea.Item == LastActiveItem)
								{
									ProcessDragOperation();
								}
							}
							else if (SelectedItemsList.Contains(item))
							{
								ProcessDragOperation();
							}
						}
					}

			        #endregion

			        // Returning here skips hover tracking while the button is held with a grip.
			        return;
				}
				else
				{
                    #region Hover on the item

                    if (!hitArea.Equals(ListBoxHitArea))
                    {
                        // Control.ResetMouseEventArgs is called only when the hovered item
                        // changes, so MouseHover can fire again for the new item.
                        if (RaiseItemMouseHoverEvent && !hitArea.EqualsByItems(ListBoxHitArea))
                        {
                            ResetMouseEventArgs();
                        }
						
						ListBoxHitArea = hitArea;

                        ForceRedraw();
                    }

                    #endregion
				}
			}
		}



		private void ProcessDragOperation()
		{
		    if (!SelectedItemsExist)
                return;

			// Every selected item must be moveable or draggable, otherwise no drag starts.
			if (SelectedItemsList.TrueForAll(delegate(AdvancedListItem item) { return item.IsMoveable || item.IsDrageable; }))
			{
				// Open editing is ended before the drag so the dragged items are not being edited.
				EndEditing(true);

                #region  1) Create DragDropEffect and start DoDragDrop

				_dragPreparedImage = PrepareDraggedShellImage(SelectedItemsList);

				System.Windows.Forms.DataObject dragData = new System.Windows.Forms.DataObject(SelectedItems);

				NewHelpers.DataObject nativeDataObject = new NewHelpers.DataObject();
			    IDragSourceHelper helper = (IDragSourceHelper) new DragDropHelper();
			    try
			    {
                    // If the shell image cannot be built, the failure is logged and the drag goes
                    // on without an image.
                    helper.InitializeFromBitmap(ref _dragPreparedImage, nativeDataObject);
                }
			    catch (Exception ex)
			    {
                    LogWriter.AddException(ex, "Not critical exception");
                }
				dragData.SetData(nativeDataObject);

		        IsMovingItems = true;
		        _currentDragEffects = DragDropEffects.None;
				// DoDragDrop blocks until the drag ends; _currentDragEffects is cleared beforehand
				// so stale effects from an earlier drag are not reused.
				DragDropEffects effects = DoDragDrop(dragData, DragDropEffects.All);

                #endregion

                #region 2) DragDrop ended: sending event to Source

			    Win32Point pt;
			    Point drgPoint = Cursor.Position;
			    pt.x = drgPoint.X;
			    pt.y = drgPoint.Y;

			    IDropTargetHelper dhelper = (IDropTargetHelper) new DragDropHelper();
			    // The drop helper is called again with the final effect so the shell drag image is
			    // removed on the source side too.
			    dhelper.Drop((System.Runtime.InteropServices.ComTypes.IDataObject) dragData, ref pt, (int) effects);

			    ManualScrollDirection = 0;
				Cursor = Cursors.Default;
				DraggedData = null;
				DraggedString = string.Empty;
				DraggedType = EListDraggedType.None;
				_isGriped = false;
			    _currentDragEffects = DragDropEffects.None;

                #endregion
			}
		}

        /// <summary>
        /// Renders the shell drag image. A single item is drawn once; several items are drawn as up
        /// to five stacked copies of the topmost item. Green is painted as the background and set
        /// as the colour key, so it shows as transparent.
        /// </summary>
        private ShDragImage PrepareDraggedShellImage(List<AdvancedListItem> selectedItems)
	    {
	        bool isOnlyOne = selectedItems.Count == 1;

            #region Local Variables

            AdvancedListItem topItem = null;
            Point shiftPointMultiple = new Point(3, 3);

            int dragImageWidth = 300;

            int maxImagesCount = 5;

            #endregion

            #region Define TopPosition element an override MaxWidth for image

            if (isOnlyOne)
	        {
	            topItem = selectedItems[0];
            }
	        else
	        {
                topItem = null;

                // The width cap is reduced by 3 pixels per stacked copy; eight selected items give
                // 300 - 5*3 = 285.
                dragImageWidth -= ((selectedItems.Count > maxImagesCount) ? maxImagesCount : selectedItems.Count)*shiftPointMultiple.X;
                int topVisibleIndex = int.MaxValue;
                int tempIndex;
                foreach (AdvancedListItem item in selectedItems)
                {
                    // The item with the smallest TreeIndex is used as the picture for the stack.
                    tempIndex = item.TreeIndex;
                    if (tempIndex < topVisibleIndex)
                    {
                        topItem = item;
                        topVisibleIndex = tempIndex;
                    }
                }
            }
	        #endregion

            #region Render Image

	        // The item's own padding wins over ItemPadding, and the left side is widened by the
	        // item's indentation so the image lines up with the row's image element.
	        Padding padding = topItem != null ? (topItem.Padding ?? ItemPadding) : ItemPadding;
            //Count indention
            padding.Left = padding.Left + GetLeftPositionForListElement(topItem, EListElementOrder.Image);

            int maxWidth = Width - padding.Horizontal;

            // The image is never wider than the control minus its horizontal padding, nor wider
            // than the cap.
            int finalImageWidth = maxWidth <= dragImageWidth ? maxWidth : dragImageWidth;

            //Render for a single Item
            Bitmap renderedDragImage = new Bitmap(finalImageWidth, ItemHeight);
            using (Graphics g = Graphics.FromImage(renderedDragImage))
            {
                g.Clear(Color.Green);

                AdvancedListItemPaintEventArgs itemEventArgs = new AdvancedListItemPaintEventArgs(topItem, g, new Rectangle(Point.Empty, new Size(renderedDragImage.Width - 1, renderedDragImage.Height - 1)), EListItemState.Dragged);
                DrawItem(itemEventArgs);
            }

            if (!isOnlyOne)
            {
                //Render for a several Items
                int imagesCount = selectedItems.Count > maxImagesCount ? maxImagesCount : selectedItems.Count;

                Point shiftPoint = new Point(imagesCount * shiftPointMultiple.X, imagesCount * shiftPointMultiple.Y);
                Bitmap renderedDragImage2 = new Bitmap(finalImageWidth + shiftPoint.X, ItemHeight + shiftPoint.Y);
                using (Graphics g = Graphics.FromImage(renderedDragImage2))
                {
                    g.Clear(Color.Green);
                    // Copies are drawn from the deepest offset up to (3,3), so the copy nearest
                    // the top-left is drawn last and sits on top. With five copies the canvas is
                    // 15 pixels wider and taller.
                    for (int i = imagesCount; i > 0; i--)
                    {
                        g.DrawImage(renderedDragImage, shiftPointMultiple.X * i, shiftPointMultiple.Y * i, renderedDragImage.Width, renderedDragImage.Height);
                    }
                }

                renderedDragImage = renderedDragImage2;
            }
            #endregion

            #region Collect ShDrag info
		    ShDragImage shDragImage = new ShDragImage();
		    Win32Size sz;
		    sz.cx = renderedDragImage.Width;
		    sz.cy = renderedDragImage.Height;
		    shDragImage.sizeDragImage = sz;

            // The cursor sits five pixels left of the image's top-left corner.
            Point pt = new Point(-5, 0);
            shDragImage.ptOffset.x = pt.X;
            shDragImage.ptOffset.y = pt.Y;

            // GetHbitmap creates a new GDI bitmap from the rendered image, and its handle is
            // passed to the shell in the structure.
            shDragImage.hbmpDragImage = renderedDragImage.GetHbitmap();
            shDragImage.crColorKey = Color.Green.ToArgb();

            #endregion

            return shDragImage;
	    }

        /// <summary>
        /// Sets ManualScrollDirection to -1 (up), 1 (down) or 0 from the hit area, and returns true
        /// when scrolling is needed.
        /// </summary>
        private bool ProcessScrollingIfGripedItemIsLast(HitListBoxArea hitArea)
        {
            if (!ScrollEnabled)
                return false;

            if (hitArea.MouseArea == EHitListBoxArea.Item)
            {
                int visibleIndex = GetItemVisibleIndex(hitArea.Item);
                if (visibleIndex == FirstVisibleIndex)
                {
                    ManualScrollDirection = -1;
                }
                else
                {
                    // Items before the second-to-last theoretically visible index do not scroll;
                    // those from that index on scroll down.
                    ManualScrollDirection = (visibleIndex < LastTheoreticallyVisibleIndex - 1) ? 0 : 1;
                }
            }
            else if (hitArea.MouseArea == EHitListBoxArea.Border)
            {
                EHitBorderSide hitBorderSide = GetBorderArea();
                if (hitBorderSide == EHitBorderSide.Top)
                {
                    ManualScrollDirection = -1;
                }
                else
                {
                    ManualScrollDirection = hitBorderSide == EHitBorderSide.Bottom ? 1 : 0;
                }
            }
            return ManualScrollDirection != 0;
        }

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);

		    lock (_lockMouseActivity)
			{
				PerformSetFocus();

				// A fresh press always ends any earlier moving state, so a new drag has to be
				// started from this press.
				IsMovingItems = false;

				if (this.Enabled && ((e.Button & MouseButtons.Left) != 0) && (SelectionMode != SelectionMode.None))
				{
					ListBoxHitArea = GetHitTestArea();
					// Only a left press grips; OnMouseMove uses _isGriped together with
					// _mouseDownPoint to decide when a drag begins.
					_isGriped = true;
					_mouseDownPoint = e.Location;

					ForceRedraw();
				}
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);

			if (this.Enabled && (SelectionMode != SelectionMode.None))
			{
			    lock (_lockMouseActivity)
				{
					HitListBoxArea hitArea = GetHitTestArea();
					if ((e.Button & MouseButtons.Left) != 0)
					{
						_isGriped = false;

						// A release that ends a drag is not treated as a click, so selection does
						// not change after a move.
						if (IsMovingItems)
						{
							IsMovingItems = false;
						}
						else
						{
							if (hitArea.MouseArea != EHitListBoxArea.Border && hitArea.MouseArea != EHitListBoxArea.None)
							{
								ListBoxHitArea = hitArea;
								ProcessBehaviorAfterMouseClick(MouseButtons.Left);
							}
						}

						ForceRedraw();
					}
					else if ((e.Button & MouseButtons.Right) != 0)
					{
						PerformEndEditing();

						// A right click selects a selectable item before the menu opens; the menu
						// is shown even over empty space, where the item is null.
						if (hitArea.MouseArea == EHitListBoxArea.Item && hitArea.Item.IsSelectable)
						{
							ListBoxHitArea = hitArea;
							ProcessBehaviorAfterMouseClick(MouseButtons.Right);
						}

						ShowContextMenuForItem(hitArea.Item, e.Location);
					}
				}
			}
		}


		protected override void OnMouseHover(EventArgs e)
		{
			base.OnMouseHover(e);

			// Raises item hover for the item in the last hit area, which may be null.
			if (RaiseItemMouseHoverEvent)
				OnItemMouseHover(new AdvancedListItemEventArgs(ListBoxHitArea.Item));
		}

		private void ShowContextMenuForItem(AdvancedListItem listItem, Point contextLocation)
		{
			// Only one strip is shown at a time, so a visible one is hidden before the next opens.
			if (_shownStrip != null && _shownStrip.Visible)
			{
				_shownStrip.Hide();
			}

			if (RaiseContextMenuShowingEvent)
			{
				ContextMenuStrip menuStrip;

				if (listItem != null)
				{
					// An item's own strip takes precedence over the control's, and a click outside
					// any item uses EmptyContextMenuStrip.
					menuStrip = listItem.ContextMenuStrip ?? this.ContextMenuStrip;
				}
				else
				{
					menuStrip = EmptyContextMenuStrip;
				}

				AdvancedListBoxContextMenuShowingEventArgs e = new AdvancedListBoxContextMenuShowingEventArgs(listItem, menuStrip, contextLocation, ToolStripDropDownDirection.Default);

				// The handler can suppress the menu or change its strip, point and direction; the
				// item is kept in Tag for menu commands.
				OnContextMenuShowing(e);

				if (!e.SupressAction && e.ContextMenuStrip != null)
				{
					_shownStrip = e.ContextMenuStrip;
					_shownStrip.Tag = listItem;
					_shownStrip.Show(this, e.ShowPoint, e.ShowDirection);
				}
			}
			else
			{
				if (listItem != null)
				{
					_shownStrip = listItem.ContextMenuStrip ?? this.ContextMenuStrip;
				}
				else
				{
					_shownStrip = EmptyContextMenuStrip;
				}

				if (_shownStrip != null)
				{
					_shownStrip.Tag = listItem;
					_shownStrip.Show(this, contextLocation, ToolStripDropDownDirection.Default);
				}
			}
		}

		/// <summary>
		/// Process item after click
		/// </summary>
		/// <param name="mouseButton">Type of mouse</param>
		private void ProcessBehaviorAfterMouseClick(MouseButtons mouseButton)
		{
			ProcessBehaviorAfterMouseClick(mouseButton, false);
		}

		/// <summary>
		/// Applies a click in fixed order: the tree toggle wins, then the check box, then
		/// double-click detection, selection by mode, scrolling into view, and finally either the
		/// double-click event, the delayed edit start, or a change of LastActiveItem. blockEditing
		/// stops a press that begins a drag from arming the edit timer.
		/// </summary>
		private void ProcessBehaviorAfterMouseClick(MouseButtons mouseButton, bool blockEditing)
		{
			if (_shownStrip != null && _shownStrip.Visible)
			{
				_shownStrip.Hide();
			}

			HitListBoxArea hitArea = ListBoxHitArea;
			if (hitArea == null || hitArea.MouseArea != EHitListBoxArea.Item || hitArea.Item == null)
				return;

			if (hitArea.TreeControlPointed && mouseButton == MouseButtons.Left)
			{
				hitArea.Item.Toggle();
				return;
			}

			if (hitArea.CheckBoxPointed && mouseButton == MouseButtons.Left && hitArea.Item.CheckEnabled)
			{
				hitArea.Item.Checked = !hitArea.Item.Checked;

				return;
			}

			if (!_isDoubleClick)
			{
				if (mouseButton == MouseButtons.Left)
				{
				    // A second left click on the active item within the system double-click time
				    // marks a double click.
				    if (((DateTime.Now.Subtract(_doubleClickStartTime)).TotalMilliseconds < SystemInformation.DoubleClickTime)
                        && (hitArea.Item == LastActiveItem))
					{
                        _isDoubleClick = true;
					}
				}

				// Right clicks clear the timestamp so they cannot form half of a double click.
				if (mouseButton == MouseButtons.Left)
					_doubleClickStartTime = DateTime.Now;
				else
					_doubleClickStartTime = DateTime.MinValue;
			}


			bool browseOnly = false;
			// IsJustAfterEdit is read before PerformEndEditing, so a click that follows an edit
			// does not restart the editing timer.
			if (IsJustAfterEdit)
				browseOnly = true;

			PerformEndEditing();

			switch (SelectionMode)
			{
				case SelectionMode.MultiSimple:
					hitArea.Item.EditingByParent = true;
					hitArea.Item.Selected = !ListBoxHitArea.Item.Selected;
					hitArea.Item.EditingByParent = false;
					break;
				case SelectionMode.MultiExtended:
					bool isShiftPressed = (ModifierKeys & Keys.Shift) == 0 ? false : true;
					bool isControlPressed = (ModifierKeys & Keys.Control) == 0 ? false : true;
					bool isPerformDragSelectedAllowed = true;

					// A right click without modifiers on an already selected item leaves the
					// selection alone, so a menu opened inside a multi-selection applies to all of
					// it.
					if (mouseButton == MouseButtons.Left || isControlPressed ||isShiftPressed  || !hitArea.Item.Selected)
					{
						List<AdvancedListItem> itemsToSelect = new List<AdvancedListItem>();
						if (LastActiveItem == null || !isShiftPressed)
						{
							if (hitArea.Item.IsSelectable)
							{
								itemsToSelect.Add(hitArea.Item);
							}
						}
						else
						{
							// A Shift click selects every selectable item between the anchor and
							// the clicked item in visible order; anchor 2 and click 5 cover
							// indexes 2 to 5.
							int lastIdx = LastActiveItem.TreeVisibleIndex;
							int currentIdx = hitArea.Item.TreeVisibleIndex;

							int minIndex = Math.Min(lastIdx, currentIdx);
							int maxIndex = Math.Max(lastIdx, currentIdx);

							for (int i = minIndex; i <= maxIndex; i++)
							{
								AdvancedListItem item = GetItemByFullVisibleIndex(i);
								if (item.IsSelectable)
								{
									itemsToSelect.Add(item);
								}
							}
						}

						SelectItems(itemsToSelect.ToArray(), ModifierKeys);

						if (itemsToSelect.Count == 0)
						{
							isPerformDragSelectedAllowed = false;
						}
					}

					// The keyboard anchor follows the click unless the click selected nothing.
					if (isPerformDragSelectedAllowed)
						LastKeyboardItem = hitArea.Item;

					break;
				default:
					if (!hitArea.Item.Selected)
					{
						hitArea.Item.EditingByParent = true;
						hitArea.Item.Selected = true;
						hitArea.Item.EditingByParent = false;
					}
					break;
			}

			#region EnsureVisible

			bool isEnsureAlignTop = true;
			int itemVisibleIndex = GetItemVisibleIndex(hitArea.Item);
		    // The item is aligned to the top only when it is no more than one row below the first
		    // fully visible row; further down it is aligned to the bottom.
		    if (itemVisibleIndex > FirstVisibleFullyIndex + 1)
		    {
		        isEnsureAlignTop = false;
		    }

			EnsureVisible(hitArea.Item, isEnsureAlignTop);

			#endregion

			if (hitArea.Item == LastActiveItem)
			{
				if (_isDoubleClick)
				{
					// Stopping the timer cancels the edit armed by the first click of the double
					// click.
					_editingBeforeStartTimer.Stop();
					OnItemDoubleClick(new AdvancedListItemEventArgs(LastActiveItem));
					_isDoubleClick = false;
				}
				else if (mouseButton == MouseButtons.Left && !blockEditing)
				{
					if (!browseOnly)
					{
						// Restarting rather than just starting resets the delay on each click of
						// the active item.
						_editingBeforeStartTimer.Stop();
						_editingBeforeStartTimer.Start();
					}
				}
			}
			else
			{
				if (hitArea.Item.IsSelectable)
				{
					// A Shift click in MultiExtended keeps the current LastActiveItem, so the
					// range anchor stays put for the next Shift click.
					if (SelectionMode != SelectionMode.MultiExtended || (SelectionMode == SelectionMode.MultiExtended && (ModifierKeys & Keys.Shift) == 0))
					{
						LastActiveItem = hitArea.Item;
					}
				}
			}
		}


		/// <summary>
		/// Begins editing LastActiveItem after the delay, unless a context menu is open or the item
		/// is no longer attached to a list box. The timer is stopped so it fires once per arming.
		/// </summary>
		private void EditingBeforeStartTimerOnTick(object sender, EventArgs args)
		{
			AdvancedListItem item = LastActiveItem;
			if (_shownStrip == null || !_shownStrip.Visible)
			{
				if (item.IsParentListBoxExist)
				{
					EditingStart(item);
				}
			}
            _editingBeforeStartTimer.Stop();
		}
        
		/// <summary>
		/// Searches forward from the last selected item, or from the first visible item, for a
		/// selectable item whose FirstChar matches. Reaching the end wraps once to index 0, and the
		/// search stops on a match or on returning to the start item. Exceptions are logged and not
		/// thrown.
		/// </summary>
		public void SelectNextItemByChar(char typedChar)
		{
		    if (!IsItemsExist)
                return;

            try
		    {
                AdvancedListItem initItem = SelectedItemLast;
                AdvancedListItem currentItem = initItem;
                if (currentItem == null)
                {
                    currentItem = GetItemByFullVisibleIndex(0);
                }
		        AdvancedListItem itemFound = null;

                bool isCarriageCrossed = false;
                bool isFullLoop = false;
		        do
		        {
                    if (currentItem == null && !isCarriageCrossed)
                    {
                        currentItem = GetItemByFullVisibleIndex(0);
                        isCarriageCrossed = true;
                    }

		            // The start item is never matched, so repeated presses of one letter step
		            // through items beginning with it.
		            bool isReachedInitial = currentItem == initItem;

                    if (currentItem.FirstChar == typedChar && currentItem.IsSelectable && !isReachedInitial)
		            {
		                itemFound = currentItem;
		            }

                    if (isCarriageCrossed)
		            {
                        if (isReachedInitial)
                        {
                            isFullLoop = true;
                        }
		            }
                    currentItem = currentItem.GetNextItem();
		        } while (itemFound == null && !isFullLoop);

		        if (itemFound != null)
		        {
		            // The second argument is true only when neither Shift nor Control is held.
		            SelectItem(itemFound, (ModifierKeys & (Keys.Shift | Keys.Control)) == 0);
		            EnsureVisible(itemFound);
		        }
		    }
		    catch (Exception ex)
		    {
                LogWriter.AddException(ex, EMessageType.Maximum);
		    }
		}

		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			base.OnKeyPress(e);

			if (e.Handled)
				return;

			char key = e.KeyChar;
			// Characters below 32 are control characters and do not search; others are lowercased
			// with invariant rules before matching.
			if (key >= 32)
			{
				SelectNextItemByChar(char.ToLower(key, System.Globalization.CultureInfo.InvariantCulture));
			}
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);

			if (e.Handled)
				return;

			// Keys are ignored when keyboard use is disabled, selection is off or the list has no
			// items.
			if (!IsAllowKeyboard || SelectionMode == SelectionMode.None || AllItemsList.Count == 0)
				return;

		    switch (e.KeyCode)
		    {
		        case Keys.F2:
		            StartEditingSelected();
		            break;
		        case Keys.Space:
		            OnKeyDownSpace();
		            break;
		        case Keys.Apps:
		            OnKeyDownApps();
		            break;
		        case Keys.Up:
		        case Keys.Down:
		            OnKeyDownUpDown(e);
		            break;
		        case Keys.Left:
		            OnKeyDownLeft();
		            break;
		        case Keys.Right:
		            OnKeyDownRight();
		            break;
		    }
		}

	    
        private void OnKeyDownSpace()
        {
            // Check states are toggled only on selected items whose check is enabled, inside a
            // safe-init scope that the finally block always closes.
            if (IsShowCheckBoxes)
            {
                BeginSafeInit();

                try
                {
                    foreach (AdvancedListItem item in SelectedItemsList)
                    {
                        if (item.CheckEnabled)
                        {
                            item.Checked = !item.Checked;
                        }
                    }

                    
                }
                finally
                {
                    EndSafeInit();
                }
            }
        }

        private void OnKeyDownApps()
        {
            // The Apps key toggles the menu: when a strip is open it is closed and forgotten.
            if (_shownStrip != null && _shownStrip.Visible)
            {
                _shownStrip.Close(ToolStripDropDownCloseReason.CloseCalled);
                _shownStrip = null;
                return;
            }

            int selectedCount = SelectedItemsCount;
            if (selectedCount == 1)
            {
                AdvancedListItem selectedItem = SelectedItem;
                selectedItem.EnsureVisible();
                Point screenPoint = PointToClientFromFull(GetVisibleItemFullPosition(selectedItem));
                // The menu is placed 3 pixels in and just above the bottom edge of the item row.
                screenPoint.Offset(3, ItemHeight - 2);
                ShowContextMenuForItem(selectedItem, screenPoint);
            }
            if (selectedCount > 1)
            {
                bool isAlreadyProcessed = false;
                List<AdvancedListItem> sortedItems = GetSortedItems(SelectedItemsList);
                // With several selected items, the first fully visible one in sorted order gets
                // the menu; if none is fully visible, the first sorted item is scrolled into view
                // and used.
                foreach (AdvancedListItem selectedItem in sortedItems)
                {
                    if (IsItemVisibleFully(selectedItem))
                    {
                        Point screenPoint = PointToClientFromFull(GetVisibleItemFullPosition(selectedItem));
                        screenPoint.Offset(3, ItemHeight - 2);
                        ShowContextMenuForItem(selectedItem, screenPoint);
                        isAlreadyProcessed = true;
                        break;
                    }
                }
                if (!isAlreadyProcessed)
                {
                    AdvancedListItem item = sortedItems[0];
                    Point screenPoint = PointToClientFromFull(GetVisibleItemFullPosition(item));
                    screenPoint.Offset(3, ItemHeight - 2);
                    EnsureVisible(sortedItems);
                    ShowContextMenuForItem(item, screenPoint);
                }
            }
        }
    }
	#endregion
}
