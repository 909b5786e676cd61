/*
 * Declares the public event surface and the private state of a list-box control built on
 * AdvancedPanel, with item lists, display options, drag, inline-editing, scrolling and cache
 * fields. Each event is raised through a protected On... method that checks for subscribers and
 * passes the control itself as sender. SelectionChanging and SelectionChanged are paired through
 * the _isSelectionChangeStarted flag, so a batch of selection changes produces one
 * SelectionChanging before its closing SelectionChanged. Four of the On... methods return a bool
 * that reports only whether any handler was attached; the handler's actual answer travels back in
 * the event arguments.
 */
using System;
using System.Windows.Forms;
using NewUIControls.Design;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using NewHelpers;
using NewUIControls.Helpers;
using Wintellect.PowerCollections;
using MouseEventArgs = System.Windows.Forms.MouseEventArgs;
using System.Drawing.Text;

namespace NewUIControls
{
    [ToolboxBitmap(typeof(ListBox))]
    [Designer(typeof(AdvancedListBoxDesigner))]
    [DefaultProperty("Items")]
    [DefaultEvent("SelectedChanged")]
    public partial class AdvancedListBox : AdvancedPanel
    {
        #region Consts

        /// <summary>
        /// Protected constants are visible to derived controls and are compiled into their call
        /// sites as literal values.
        /// </summary>
        protected const int ScrollerValuesPerItem = 10;
        protected const int DrawSafetyDistance = 1;
        /// <summary>
        /// A single character, so a list string is expected to hold entries joined by semicolons.
        /// </summary>
        protected const string DragAllowedFileExtensionsSeparator = ";";

        /// <summary>
        /// Public and equal to the WinForms DataFormats.FileDrop string, so it can be passed to
        /// IDataObject.GetDataPresent or GetData to detect and read a list of dropped file paths.
        /// </summary>
        public const string DragDataFormatFile = "FileDrop";

        #endregion

        #region Fields


        /// <summary>
        /// Readonly: the reference is fixed after construction, though the list contents may
        /// change. BindingList raises ListChanged on every add, remove or item reset, which is what
        /// lets list changes be observed.
        /// </summary>
        private readonly BindingList<AdvancedListItem> _allItemsList;
        /// <summary>
        /// A Wintellect PowerCollections Set, so each int is stored at most once and adding a
        /// duplicate leaves the set unchanged.
        /// </summary>
        private readonly Set<int> _allItemsIndexes;

        /// <summary>
        /// Internal and not readonly, unlike _allItemsList, so any type in the same assembly can
        /// read it or swap in a different list instance.
        /// </summary>
        internal BindingList<AdvancedListItem> _items;


        private bool _raiseItemModifiedEvents;
        private List<Control> _controlsSynced;

        private bool _raiseContextMenuShowingEvent;
        private bool _raiseItemMouseHoverEvent;

        #endregion

        #region Events

        #region ItemDraw

        /// <summary>
        /// The Description text appears in the designer's property grid when the event is selected.
        /// </summary>
        [Description("Event is raised, when ListBox paints item. Occurs only if RaiseItemDrawEvent is True.")]
        public event EventHandler<AdvancedListItemPaintEventArgs> ItemDraw;

        #endregion

        #region ItemPreDraw

        /// <summary>
        /// These three flags default to false, as all bool fields do in C#, until something sets
        /// them.
        /// </summary>
        private bool _raiseItemDrawEvent;
        private bool _raiseItemPreDrawEvent;
        private bool _raiseItemPostDrawEvent;

        public event EventHandler<AdvancedListItemPaintEventArgs> ItemPreDraw;

        #endregion

        #region ItemPostDraw

        public event EventHandler<AdvancedListItemPaintEventArgs> ItemPostDraw;

        #endregion

        #region ItemDragDraw

        public event EventHandler<AdvancedListDragItemPaintEventArgs> ItemDragDraw;

        #endregion

        #region Raised when item draw is need

        public event EventHandler<AdvancedListItemCancelPaintEventArgs> ItemNeedCustomDraw;

        #endregion

        #region SelectedChanged

        public event EventHandler<AdvancedListItemEventArgs> SelectedChanged;

        #endregion

        #region SelectionChanging

        public event EventHandler SelectionChanging;

        #endregion

        #region SelectionChanged

        public event EventHandler SelectionChanged;

        #endregion

        #region BeforeEditing

        public event EventHandler<AdvancedListBoxEditingEventArgs> BeforeEditing;

        #endregion

        #region EditValidating

        public event EventHandler<AdvancedListBoxEditCancelEventArgs> EditValidating;

        #endregion

        #region EditFinished

        public event EventHandler<AdvancedListBoxCancelEventArgs> EditFinished;

        #endregion

        #region ItemDoubleClick

        public event EventHandler<AdvancedListItemEventArgs> ItemDoubleClick;

        #endregion

        #region SelectedChanging

        public event EventHandler<AdvancedListBoxCancelEventArgs> SelectedChanging;

        #endregion

        #region ItemsReordered

        public event EventHandler ItemsReordered;

        #endregion

        #region BeforeExpand

        public event EventHandler<AdvancedListBoxCancelEventArgs> BeforeExpand;

        #endregion

        #region AfterExpand

        public event EventHandler<AdvancedListItemEventArgs> AfterExpand;

        #endregion

        #region BeforeCollapse

        public event EventHandler<AdvancedListBoxCancelEventArgs> BeforeCollapse;

        #endregion

        #region AfterCollapse

        public event EventHandler<AdvancedListItemEventArgs> AfterCollapse;

        #endregion

        #region ExpandStateChanged

        public event EventHandler<AdvancedListNodeStateEventArgs> ExpandStateChanged;

        #endregion

        #region ExpandStateChanging

        public event EventHandler<AdvancedListNodeStateCancelEventArgs> ExpandStateChanging;

        #endregion

        #region ScrollVisibleChanging

        public event EventHandler ScrollVisibleChanging;

        protected void OnScrollVisibleChanging()
        {
            // The delegate is copied into a local before the null test. A handler removed on
            // another thread between the test and the call then cannot make the invocation fail
            // with a NullReferenceException. The same pattern is repeated in the other non-virtual
            // raisers below.
            EventHandler ch = ScrollVisibleChanging;
            if (ch != null)
            {
                ch(this, EventArgs.Empty);
            }
        }

        #endregion

        #region ScrollVisibleChanged

        public event EventHandler ScrollVisibleChanged;

        protected void OnScrollVisibleChanged()
        {
            EventHandler ch = ScrollVisibleChanged;
            if (ch != null)
            {
                ch(this, EventArgs.Empty);
            }
        }

        #endregion

        #region ScrollValueChanged

        public event EventHandler ScrollValueChanged;

        protected void OnScrollValueChanged()
        {
            EventHandler ch = ScrollValueChanged;
            if (ch != null)
            {
                ch(this, EventArgs.Empty);
            }
        }

        #endregion

        #region ItemMouseHover

        [Description(
            "Event raises when mouse hovered over items. If mouse hovered over empty place, property Item in arguments will point to Null.")]
        public event EventHandler<AdvancedListItemEventArgs> ItemMouseHover;

        /// <summary>
        /// Not virtual, unlike most raisers here, so derived classes cannot override how hover is
        /// raised. It returns early when nothing is subscribed.
        /// </summary>
        protected void OnItemMouseHover(AdvancedListItemEventArgs e)
        {
            if (ItemMouseHover == null) return;

            ItemMouseHover(this, e);
        }

        #endregion

        #region ItemsMoving

        [Description("Implemented only for TreeView(when property IsAllowTreeView is true)")]
        public event EventHandler<AdvancedListBoxMovingEventArgs> ItemsMoving;

        #endregion

        #region ItemAllowMoving

        [Description("Implemented for list view and for treeView(when property IsAllowTreeView is true)")]
        public event EventHandler<AdvancedListBoxIsAllowMovingEventArgs> ItemAllowMoving;

        #endregion

        #region ItemAllowDraggingItems

        [Description("Implemented for list view and for treeView(when property IsAllowTreeView is true)")]
        public event EventHandler<AdvancedListBoxIsAllowDraggingItemsEventArgs> ItemAllowDraggingItems;

        #endregion

        #region ItemDragOverlayState

        public event EventHandler<AdvancedListItemDragOverEventArgs> ItemDragOverlayState;

        /// <summary>
        /// Virtual, so a derived control can override it to inspect or change the drag-over
        /// arguments before, or instead of, the subscribers seeing them.
        /// </summary>
        protected virtual void OnItemDragOverlayState(AdvancedListItemDragOverEventArgs args)
        {
            if (ItemDragOverlayState != null)
            {
                ItemDragOverlayState(this, args);
            }
        }

        #endregion

        #region ItemAllowDraggingFile

        [Description("Implemented for list view and for treeView(when property IsAllowTreeView is true)")]
        public event EventHandler<AdvancedListBoxIsAllowDraggingFileEventArgs> ItemAllowDraggingFile;

        #endregion

        #region ItemsMoved

        public event EventHandler<AdvancedListBoxMovedEventArgs> ItemsMoved;

        #endregion

        #region ItemsModified

        public event EventHandler ItemsModified;

        /// <summary>
        /// Raised immediately each time it is called. ItemsModifiedAtTime below has its own raiser
        /// and a dedicated WinForms timer field, _timerItemsModifiedAtTime.
        /// </summary>
        protected void OnItemsModified()
        {
            EventHandler ch = ItemsModified;
            if (ch != null)
            {
                ch(this, EventArgs.Empty);
            }
        }

        #endregion

        #region ItemsModifiedAtTime

        public event EventHandler ItemsModifiedAtTime;

        protected void OnItemsModifiedAtTime()
        {
            EventHandler ch = ItemsModifiedAtTime;
            if (ch != null)
            {
                ch(this, EventArgs.Empty);
            }
        }

        #endregion

        #region FileInserted

        public event EventHandler<AdvancedListBoxFileInsertedEventArgs> FileInserted;

        #endregion

        #region CheckedChanged

        public event EventHandler CheckedChanged;

        #endregion

        #region CheckStateChanged

        public event EventHandler CheckStateChanged;

        #endregion

        #region CheckedChanging

        public event EventHandler<AdvancedListBoxCancelEventArgs> CheckedChanging;

        #endregion

        #region ItemInitializing

        public event EventHandler<AdvancedListItemEventArgs> ItemInitializing;

        #endregion

        #region ContextMenuShowing

        public event EventHandler<AdvancedListBoxContextMenuShowingEventArgs> ContextMenuShowing;

        #endregion

        #region On...

        /// <summary>
        /// The handler receives the args instance itself, so any changes it makes to the arguments
        /// are visible to the caller after this returns.
        /// </summary>
        protected virtual void OnContextMenuShowing(AdvancedListBoxContextMenuShowingEventArgs args)
        {
            if (ContextMenuShowing != null)
            {
                ContextMenuShowing(this, args);
            }
        }

        protected virtual void OnItemInitializing(AdvancedListItemEventArgs args)
        {
            if (ItemInitializing != null)
            {
                ItemInitializing(this, args);
            }
        }

        protected virtual void OnCheckedChanging(AdvancedListBoxCancelEventArgs args)
        {
            if (CheckedChanging != null)
            {
                CheckedChanging(this, args);
            }
        }

        protected virtual void OnCheckedChanged(AdvancedListItemEventArgs args)
        {
            if (CheckedChanged != null)
            {
                CheckedChanged(this, args);
            }
        }

        protected virtual void OnCheckStateChanged()
        {
            if (CheckStateChanged != null)
            {
                CheckStateChanged(this, EventArgs.Empty);
            }
        }

        protected virtual void OnFileInserted(AdvancedListBoxFileInsertedEventArgs args)
        {
            if (FileInserted != null)
            {
                FileInserted(this, args);
            }
        }

        protected virtual void OnItemsMoved(AdvancedListBoxMovedEventArgs args)
        {
            if (ItemsMoved != null)
            {
                ItemsMoved(this, args);
            }
        }

        /// <summary>
        /// Returns true only when at least one handler is attached, whatever the handler decides.
        /// With no subscriber it returns false and leaves args untouched, so the caller must fall
        /// back to its own default. With a subscriber, the decision has to be read from args.
        /// </summary>
        protected virtual bool OnItemAllowDraggingFile(AdvancedListBoxIsAllowDraggingFileEventArgs args)
        {
            if (ItemAllowDraggingFile != null)
            {
                ItemAllowDraggingFile(this, args);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Same contract as OnItemAllowDraggingFile: the bool means "someone was asked", and the
        /// verdict is in args.
        /// </summary>
        protected virtual bool OnItemAllowDraggingItems(AdvancedListBoxIsAllowDraggingItemsEventArgs args)
        {
            if (ItemAllowDraggingItems != null)
            {
                ItemAllowDraggingItems(this, args);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Same contract: true means a handler ran and args holds its answer. False means no
        /// handler ran and args is unchanged.
        /// </summary>
        protected virtual bool OnItemAllowMoving(AdvancedListBoxIsAllowMovingEventArgs args)
        {
            if (ItemAllowMoving != null)
            {
                ItemAllowMoving(this, args);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Same contract as the three methods above. A false return tells the caller that no
        /// subscriber saw the move.
        /// </summary>
        protected virtual bool OnItemsMoving(AdvancedListBoxMovingEventArgs args)
        {
            if (ItemsMoving != null)
            {
                ItemsMoving(this, args);
                return true;
            }

            return false;
        }

        /// <summary>
        /// The cancellable variant of the expand-state pair. Any change a handler makes to args is
        /// visible to the caller once this returns.
        /// </summary>
        protected virtual void OnExpandStateChanging(AdvancedListNodeStateCancelEventArgs args)
        {
            if (ExpandStateChanging != null)
            {
                ExpandStateChanging(this, args);
            }
        }

        protected virtual void OnExpandStateChanged(AdvancedListNodeStateEventArgs args)
        {
            if (ExpandStateChanged != null)
            {
                ExpandStateChanged(this, args);
            }
        }

        protected virtual void OnAfterCollapse(AdvancedListItemEventArgs args)
        {
            if (AfterCollapse != null)
            {
                AfterCollapse(this, args);
            }
        }

        protected virtual void OnBeforeCollapse(AdvancedListBoxCancelEventArgs args)
        {
            if (BeforeCollapse != null)
            {
                BeforeCollapse(this, args);
            }
        }

        protected virtual void OnAfterExpand(AdvancedListItemEventArgs args)
        {
            if (AfterExpand != null)
            {
                AfterExpand(this, args);
            }
        }

        protected virtual void OnBeforeExpand(AdvancedListBoxCancelEventArgs args)
        {
            if (BeforeExpand != null)
            {
                BeforeExpand(this, args);
            }
        }

        protected virtual void OnItemDragDraw(AdvancedListDragItemPaintEventArgs e)
        {
            if (ItemDragDraw != null)
            {
                ItemDragDraw(this, e);
            }
        }

        protected virtual void OnItemsReordered()
        {
            if (ItemsReordered != null)
            {
                ItemsReordered(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// OnSelectionChanging runs first, so SelectionChanging is always raised, or suppressed by
        /// the started flag, before SelectedChanging subscribers see e. Whatever they set on e,
        /// _isSelectionChangeStarted stays true until OnSelectionChanged runs.
        /// </summary>
        protected virtual void OnSelectedChanging(AdvancedListBoxCancelEventArgs e)
        {
            OnSelectionChanging();

            if (SelectedChanging != null)
            {
                SelectedChanging(this, e);
            }
        }

        protected virtual void OnItemDoubleClick(AdvancedListItemEventArgs e)
        {
            if (ItemDoubleClick != null)
            {
                ItemDoubleClick(this, e);
            }
        }

        protected virtual void OnEditFinished(AdvancedListBoxCancelEventArgs e)
        {
            if (EditFinished != null)
            {
                EditFinished(this, e);
            }
        }

        protected virtual void OnEditValidating(AdvancedListBoxEditCancelEventArgs e)
        {
            if (EditValidating != null)
            {
                EditValidating(this, e);
            }
        }

        protected virtual void OnBeforeEditing(AdvancedListBoxEditingEventArgs e)
        {
            if (BeforeEditing != null)
            {
                BeforeEditing(this, e);
            }
        }

        protected virtual void OnSelectedChanged(AdvancedListItemEventArgs e)
        {
            if (SelectedChanged != null)
            {
                SelectedChanged(this, e);
            }
        }

        /// <summary>
        /// Sets the flag even when there are no subscribers. For example, when two items change in
        /// one batch, the first call raises SelectionChanging and sets the flag, the second call
        /// sees true and raises nothing, and the event then fires again only after
        /// OnSelectionChanged clears the flag.
        /// </summary>
        protected virtual void OnSelectionChanging()
        {
            if (!_isSelectionChangeStarted)
            {
                if (SelectionChanging != null)
                {
                    SelectionChanging(this, EventArgs.Empty);
                }
            }

            _isSelectionChangeStarted = true;
        }

        /// <summary>
        /// The flag is cleared after the handlers run. A handler that starts a new selection change
        /// from inside SelectionChanged still sees the flag as true, so that change raises no
        /// SelectionChanging of its own.
        /// </summary>
        protected virtual void OnSelectionChanged()
        {
            if (SelectionChanged != null)
            {
                SelectionChanged(this, EventArgs.Empty);
            }

            _isSelectionChangeStarted = false;
        }

        /// <summary>
        /// Handlers receive cancellable paint args, so the caller can read back from args whether
        /// custom drawing replaced the default.
        /// </summary>
        protected virtual void OnItemNeedCustomDraw(AdvancedListItemCancelPaintEventArgs args)
        {
            if (ItemNeedCustomDraw != null)
            {
                ItemNeedCustomDraw(this, args);
            }
        }

        protected virtual void OnItemPreDraw(AdvancedListItemPaintEventArgs e)
        {
            if (ItemPreDraw != null)
            {
                ItemPreDraw(this, e);
            }
        }

        protected virtual void OnItemPostDraw(AdvancedListItemPaintEventArgs e)
        {
            if (ItemPostDraw != null)
            {
                ItemPostDraw(this, e);
            }
        }

        protected virtual void OnItemDraw(AdvancedListItemPaintEventArgs e)
        {
            if (ItemDraw != null)
            {
                ItemDraw(this, e);
            }
        }

        #endregion

        #endregion

        /// <summary>
        /// Browsable(false) hides the property from the designer's property grid. The setter stores
        /// the given reference as is, and null is accepted.
        /// </summary>
        [Browsable(false)]
        public List<Control> ControlsSynced
        {
            get
            {
                return _controlsSynced;
            }
            set
            {
                _controlsSynced = value;
            }
        }

        private RightToLeft _isRightToLeft;

        /// <summary>
        /// Nullable, so "not set" stays distinct from an explicit width of 0.
        /// </summary>
        private int? _itemImageWidth;
        private int? _itemSecondImageWidth;

        private bool _showScrollBarAlways;

        private bool _scrollEnabled;

        private bool _isShowCheckBoxes;
        private bool _isShowRowNumbers;
        private bool _isShowRowNumbersAsRelative;

        private bool _itemAllowSecondImage;
        private bool _itemTextNoWrap;

        private StringAlignment _itemsHorizontalAlignment;

        /// <summary>
        /// Image objects are IDisposable. This field holds only a reference, and nothing in this
        /// declaration disposes it.
        /// </summary>
        private Image _backgroundIcon;

        private bool _isBusy;
        private Image _busyImage;

        private AdvancedListItem _editableItem;
        private bool _isAllowEdit;
        private ContextMenuStrip _emptyContextMenuStrip;

        private bool _isAllowMoving;
        private bool _isAllowDropOtherItems;

        private bool _isAllowTreeView;

        /// <summary>
        /// Shared by OnSelectionChanging and OnSelectionChanged. It is true from the first
        /// SelectionChanging of a batch until SelectionChanged has been raised.
        /// </summary>
        private bool _isSelectionChangeStarted;
        private List<AdvancedListItem> _lastSelectionChangedItems;

        private bool _isWorkingAsynchronously;

        #region Shadows

        private TextShadowProvider _textShadowProvider;

        #endregion

        #region Drag fields

        /// <summary>
        /// Holds the data object of the drag in progress. _draggedType records its kind as an
        /// EListDraggedType value.
        /// </summary>
        private IDataObject _draggedData;
        private EListDraggedType _draggedType;

        #endregion

        private Image _anchoredImage;

        #region Defaults

        /// <summary>
        /// Five separate providers keep the shadow settings for the normal, highlighted, pressed,
        /// disabled and selected appearances apart.
        /// </summary>
        private TextShadowProvider _defaultTextShadowProvider;
        private TextShadowProvider _defaultTextShadowProviderHighlighted;
        private TextShadowProvider _defaultTextShadowProviderPressed;
        private TextShadowProvider _defaultTextShadowProviderDisabled;
        private TextShadowProvider _defaultTextShadowProviderSelected;

        #endregion

        private bool _isTransparentItems;

        /// <summary>
        /// Nullable, so "no color set" is distinct from every real Color, including Color.Empty.
        /// </summary>
        private Color? _disabledColor;

        private Font _selectedFont;
        private Font _highlightedFont;
        private Font _pressedFont;
        private Font _disabledFont;

        /// <summary>
        /// As with _disabledColor, null means the color has not been assigned.
        /// </summary>
        private Color? _normalStartColor;
        private Color? _normalEndColor;
        private Color? _normalBorderColor;

        private EInfoBehavior _infoTextBehavior;
        private string _textEmptyList;
        private string _textInfoMessage;

        #region Disabled image

        /// <summary>
        /// Static, so a single ImageAttributes instance is shared by every AdvancedListBox in the
        /// process rather than one per control.
        /// </summary>
        private static ImageAttributes _imageAttributesDisabled;

        #endregion

        private ContextMenuStrip _shownStrip;
        private DragDropEffects _currentDragEffects;

        private ShDragImage _dragPreparedImage;

        private DateTime _movingHoverStartTime;
        private bool _movingHoverShouldCount;

        private int _safeInitCounter;

        /// <summary>
        /// Both scroll bars and the edit box are readonly, so the references are fixed after
        /// construction even though the controls' own state changes.
        /// </summary>
        private readonly AdvancedVScrollBar _scroller;
        private readonly AdvancedHScrollBar _horScroller;
        private readonly TextBox _editBox;

        /// <summary>
        /// With System.Windows.Forms imported and no other timer namespace, these are WinForms
        /// timers, whose Tick runs on the UI thread that owns the control.
        /// </summary>
        private readonly Timer _movingTimer;
        private readonly Timer _timerItemsModifiedAtTime;

        /// <summary>
        /// Paired with _cachedImage: a cached bitmap together with the window rectangle stored
        /// alongside it.
        /// </summary>
        private Rectangle _cachedWindowRect;
        private Image _cachedImage;

        /// <summary>
        /// Five independent bool flags. Each defaults to false and can be set without affecting the
        /// others.
        /// </summary>
        private bool _isDefferedUpdateAppearance;
        private bool _isDefferedClearCacheImage;
        private bool _isDefferedCheckStateChangedEvent;
        private bool _isDefferedSelectionChangedEvent;
        private bool _isDefferedSetFocus;

        private AdvancedListItem _lastActiveItem;
        private AdvancedListItem _lastKeyboardItem;

        /// <summary>
        /// Together with _isEndEditingRunning, this tracks when editing last ended and whether
        /// ending is still in progress.
        /// </summary>
        private DateTime _editingLastEndTime;
        private bool _isEndEditingRunning;

        private bool _isDoubleClick;
        /// <summary>
        /// Not readonly, unlike _movingTimer and _timerItemsModifiedAtTime, so this timer reference
        /// can be replaced or set to null after construction.
        /// </summary>
        private Timer _editingBeforeStartTimer;

        private int _editBoxTextLastLength;

        private Rectangle _editingInitialRect;

        /// <summary>
        /// _mouseDownPoint keeps the pointer location from a mouse-down. It can later be compared
        /// with the current position.
        /// </summary>
        private bool _isGriped;
        private Point _mouseDownPoint;

        private bool _isMovingItems;
        private bool _isExecuteMoving;

        /// <summary>
        /// A signed int. Its sign can therefore carry a direction as well as a magnitude.
        /// </summary>
        private int _manualScrollDirection;

        private AdvancedLabel lblInfo;

        private EInfoTextState _infoTextState;
        /// <summary>
        /// Pen is IDisposable. This field holds the instance used for grid lines.
        /// </summary>
        private Pen _gridPen;

    }
}
