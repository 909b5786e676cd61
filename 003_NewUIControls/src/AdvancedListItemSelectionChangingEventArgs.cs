/*
 * Defines the event argument types for the advanced list box: a plain item event, cancellable item
 * events including editing and edit commit, pre- and post-notifications for node state operations,
 * permission queries for dragging files and items and for moving, pre- and post-notifications for
 * item moves, data insertion, and context menu display. The cancellable types derive from
 * CancelEventArgs, so a handler stops the action by setting Cancel. The permission queries use a
 * nullable IsAllow that stays null until a handler answers, next to a proposal supplied by the
 * raiser. Pre-notification types expose settable values a handler can rewrite, while the matching
 * post-notification types keep everything read-only.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace NewUIControls {

    #region AdvancedListItemSelectionChangedEventArgs

    /// <summary>
    /// Holds one item, fixed at construction; the constructor's selectedItem argument is what
    /// ListItem returns.
    /// </summary>
    public class AdvancedListItemEventArgs : EventArgs {
        #region Vars

        private readonly AdvancedListItem _listItem;

        #endregion Vars

        public AdvancedListItemEventArgs(AdvancedListItem selectedItem) {
            _listItem = selectedItem;
        }

        #region Properties

        public AdvancedListItem ListItem {
            get { return _listItem; }
        }
        #endregion Properties
    }

    #endregion AdvancedListItemSelectionChangedEventArgs

    #region AdvancedListBoxCancelEventArgs

    /// <summary>
    /// Cancellable notification for one item. The parameterless CancelEventArgs base constructor
    /// runs, so Cancel starts false.
    /// </summary>
    public class AdvancedListBoxCancelEventArgs : CancelEventArgs {
        #region Vars

        private readonly AdvancedListItem _listItem;

        #endregion Vars

        #region New/Clear

        public AdvancedListBoxCancelEventArgs(AdvancedListItem listItem) {
            _listItem = listItem;
        }

        #endregion New/Clear

        #region Properties

        public AdvancedListItem ListItem {
            get { return _listItem; }
        }

        #endregion Properties
    }

    #endregion AdvancedListBoxCancelEventArgs

	#region AdvancedListBoxEditingEventArgs
	/// <summary>
	/// Extends the cancellable item event with a rectangle and a flag, both of which a handler may
	/// change before the raiser reads them back.
	/// </summary>
	public class AdvancedListBoxEditingEventArgs : AdvancedListBoxCancelEventArgs
	{
		#region Vars

		/// <summary>
		/// Starts as the rectangle passed by the raiser; settable so a handler can move or resize
		/// it.
		/// </summary>
		private Rectangle _editRectangle;
		/// <summary>
		/// False until a handler sets it; a separate switch from Cancel, so a handler can set it
		/// without cancelling the event.
		/// </summary>
		private bool _supressDefaultRealization;

		#endregion Vars

		#region New/Clear

		public AdvancedListBoxEditingEventArgs(AdvancedListItem listItem, Rectangle editRectangle) : base(listItem)
		{
			_editRectangle = editRectangle;
		}

		#endregion New/Clear

		#region Properties


		public Rectangle EditRectangle
		{
			get { return _editRectangle; }
			set { _editRectangle = value; }
		}

		public bool SupressDefaultRealization
		{
			get { return _supressDefaultRealization; }
			set { _supressDefaultRealization = value; }
		}
		#endregion Properties
	}

	#endregion AdvancedListBoxEditingEventArgs

    #region AdvancedListNodeStateCancelEventArgs
    /// <summary>
    /// Cancellable notification about an operation on a node item. AdvancedListNodeStateEventArgs
    /// carries the same two values without Cancel.
    /// </summary>
    public class AdvancedListNodeStateCancelEventArgs : CancelEventArgs{
        #region Vars

        private readonly AdvancedListItem _expandedItem;
        private readonly ENodeOperationType _itemOperationType;

        #endregion Vars

        #region Constructor

        /// <summary>
        /// Cancel starts false here.
        /// </summary>
        public AdvancedListNodeStateCancelEventArgs(AdvancedListItem expandedItem, ENodeOperationType itemOperationType) {
            _expandedItem = expandedItem;
            _itemOperationType = itemOperationType;
        }

        /// <summary>
        /// Lets the raiser preset Cancel: passing true means the operation counts as cancelled
        /// unless a handler sets Cancel back to false.
        /// </summary>
        public AdvancedListNodeStateCancelEventArgs(bool cancel, AdvancedListItem expandedItem, ENodeOperationType itemOperationType)
            : base(cancel) {
            _expandedItem = expandedItem;
            _itemOperationType = itemOperationType;
        }

        #endregion Constructor

        #region Properties

        public AdvancedListItem ExpandedItem {
            get { return _expandedItem; }
        }

        public ENodeOperationType ItemOperationType {
            get { return _itemOperationType; }
        }

        #endregion Properties
    }
    #endregion AdvancedListNodeStateCancelEventArgs
	
    #region AdvancedListNodeStateEventArgs
	/// <summary>
	/// Non-cancellable counterpart of the node state event; the item is exposed as ListItem rather
	/// than ExpandedItem.
	/// </summary>
	public class AdvancedListNodeStateEventArgs : EventArgs{

        #region Vars

        private readonly AdvancedListItem _listItem;
        private readonly ENodeOperationType _itemOperationType;
        
        #endregion Vars

        public AdvancedListNodeStateEventArgs(AdvancedListItem expandedItem, ENodeOperationType itemOperationType) {
            _listItem = expandedItem;
            _itemOperationType = itemOperationType;
        }

        #region Properties

        public AdvancedListItem ListItem{get { return _listItem; }}

        public ENodeOperationType ItemOperationType { get { return _itemOperationType; } }

        #endregion Properties
    }
    #endregion AdvancedListNodeStateEventArgs

	#region AdvancedListBoxEditCancelEventArgs
	/// <summary>
	/// Cancellable edit commit carrying the new and the previous text. Both are read-only, so a
	/// handler can compare them or cancel, but cannot rewrite the new text through these args.
	/// </summary>
	public class AdvancedListBoxEditCancelEventArgs : AdvancedListBoxCancelEventArgs
	{
		#region Vars

		private readonly string _newText;
		private readonly string _oldtext;
		
		#endregion Vars

		public AdvancedListBoxEditCancelEventArgs(AdvancedListItem editingItem, string newText, string oldtext) : base(editingItem)
		{
			_newText = newText;
			_oldtext = oldtext;
		}
	
		#region Properties

		public string NewText	{get { return _newText; }}

		public string Oldtext {	get { return _oldtext; } }

		#endregion Properties
	}
	#endregion AdvancedListBoxEditCancelEventArgs

    #region AdvancedListBoxIsAllowDraggingFileEventArgs
    /// <summary>
    /// Carries a full file path and the hit area it is over, and collects a handler's answer in
    /// IsAllow plus an optional explanation in BlockedReason.
    /// </summary>
    public class AdvancedListBoxIsAllowDraggingFileEventArgs : EventArgs
    {
        #region Vars
        
        private readonly string _fullFilePath;
        private readonly AdvancedListBox.HitListBoxArea _currentHitArea;
        /// <summary>
        /// Null means no handler answered; true or false is an explicit decision, so callers must
        /// handle three cases.
        /// </summary>
        private bool? _isAllow;
        /// <summary>
        /// Starts as an empty string rather than null, so it can be read without a null check
        /// unless a handler assigns null.
        /// </summary>
        private string _blockedReason = string.Empty;
        #endregion Vars

        public AdvancedListBoxIsAllowDraggingFileEventArgs(string fullFilePath, AdvancedListBox.HitListBoxArea currentHitArea)
        {
            _fullFilePath = fullFilePath;
            _currentHitArea = currentHitArea;
        }

        #region Properties

        public bool? IsAllow
        {
            get { return _isAllow;}
            set { _isAllow = value; }
        }

        public string BlockedReason { get { return _blockedReason; } set { _blockedReason = value; } }

        public AdvancedListBox.HitListBoxArea CurrentHitArea {get { return _currentHitArea;}}

        public string FullFilePath {get { return _fullFilePath; }}

        #endregion Properties
    }
    #endregion AdvancedListBoxIsAllowDraggingFileEventArgs

    #region AdvancedListBoxIsAllowDraggingItemsEventArgs
    /// <summary>
    /// Permission query for dragging list items, carrying the moving items, the hit area and the
    /// raiser's proposed drop effects. A handler can answer yes or no through IsAllow, or propose
    /// different effects.
    /// </summary>
    public class AdvancedListBoxIsAllowDraggingItemsEventArgs : EventArgs
    {
        #region Vars

        private readonly System.Collections.Generic.List<AdvancedListItem> _movingItems;
        private bool? _isAllow;
        /// <summary>
        /// Null until a handler sets it, which keeps "no proposal" distinct from an explicit
        /// DragDropEffects.None.
        /// </summary>
        private DragDropEffects? _proposedEffects;
        private readonly AdvancedListBox.HitListBoxArea _currentHitArea;
        private string _blockedReason = string.Empty;
        /// <summary>
        /// Set only by the constructor; no setter is exposed, so handlers cannot change the
        /// raiser's proposal.
        /// </summary>
        private DragDropEffects _supposedEffects;

        #endregion Vars

        public AdvancedListBoxIsAllowDraggingItemsEventArgs(DragDropEffects supposedEffects, System.Collections.Generic.List<AdvancedListItem> movingItems, AdvancedListBox.HitListBoxArea currentHitArea)
        {
            _movingItems = movingItems;
            _currentHitArea = currentHitArea;
            _supposedEffects = supposedEffects;
        }
        #region Properties
        
        /// <summary>
        /// True when any effect is proposed. For example Copy, Move or Copy | Move give true, and
        /// only DragDropEffects.None gives false.
        /// </summary>
        public bool SupposedDecision {get { return _supposedEffects != DragDropEffects.None; }}

        public DragDropEffects SupposedEffects
        {
            get { return _supposedEffects; }
        }

        public bool? IsAllow
        {
            get { return _isAllow;}
            set { _isAllow = value; }
        }

        public DragDropEffects? ProposedEffects
        {
            get { return _proposedEffects; }
            set { _proposedEffects = value; }
        }

        public string BlockedReason { get { return _blockedReason; } set { _blockedReason = value; } }

        public AdvancedListBox.HitListBoxArea CurrentHitArea { get { return _currentHitArea;}}
        
        public System.Collections.Generic.List<AdvancedListItem> MovingItems {get { return _movingItems; }}

        #endregion Properties
    }
    #endregion AdvancedListBoxIsAllowDraggingItemsEventArgs

    #region AdvancedListBoxIsAllowMovingEventArgs
    /// <summary>
    /// Permission query for moving items in a direction relative to a reference item. Unlike the
    /// item drag query, the raiser's proposal is a plain bool passed in rather than derived from
    /// drop effects.
    /// </summary>
    public class AdvancedListBoxIsAllowMovingEventArgs : EventArgs
    {
        #region Vars
    
        private bool? _isAllow;
        private readonly AdvancedListItem _movingReferenceItem;
        private readonly EListBoxMovingDirection _direction;
        private readonly bool _supposedDecision;
        
        #endregion Vars

        public AdvancedListBoxIsAllowMovingEventArgs(bool supposedDecision, AdvancedListItem movingReferenceItem, EListBoxMovingDirection direction)
        {
            _supposedDecision = supposedDecision;
            _movingReferenceItem = movingReferenceItem;
            _direction = direction;
        }
        #region Properties
        
        public bool? IsAllow
        {
            get { return _isAllow;}
            set { _isAllow = value; }
        }

        public AdvancedListItem MovingReferenceItem {get { return _movingReferenceItem; }}

        public bool SupposedDecision { get { return _supposedDecision; } }

        public EListBoxMovingDirection Direction {get { return _direction; }}

        #endregion Properties
    }
    #endregion AdvancedListBoxIsAllowMovingEventArgs

    #region AdvancedListBoxMovingEventArgs
    /// <summary>
    /// Cancellable pre-notification for a move. Apart from Direction and the assembly-restricted
    /// MovingActionType, every value has a public setter, so a handler can redirect the move,
    /// change the items involved or set the suppression flags.
    /// </summary>
    public class AdvancedListBoxMovingEventArgs : CancelEventArgs
    {
        #region Vars

		/// <summary>
		/// This flag and the two after it start false and are only changed by handlers.
		/// </summary>
		private bool _supressMessages;
        private bool _supressAction;
        private bool _isSkipDelete;
        private AdvancedListItem _destinationItem;
        private System.Collections.Generic.List<AdvancedListItem> _movingItems;
        /// <summary>
        /// The list a move actually acts on. It can differ from MovingItems when passed separately;
        /// otherwise it is the same list instance.
        /// </summary>
        private System.Collections.Generic.List<AdvancedListItem> _effectiveItems;
        private readonly EListBoxMovingDirection _direction;
        private EListBoxMovingState _destinationState;
        private EMovingAction _movingActionType;

        #endregion Vars

        #region New/Clear
        /// <summary>
        /// Every constructor funnels into one of two full constructors, one without and one with a
        /// preset Cancel. Overloads without a moving action use EMovingAction.ByButtonsUpDown.
        /// Overloads without an effective list pass movingItems for both lists, so MovingItems and
        /// EffectiveItems refer to one List instance until either is reassigned.
        /// </summary>
        public AdvancedListBoxMovingEventArgs(AdvancedListItem destinationItem, System.Collections.Generic.List<AdvancedListItem> movingItems,
            EListBoxMovingDirection direction, EListBoxMovingState destinationState) : this(EMovingAction.ByButtonsUpDown, destinationItem, movingItems, direction, destinationState) {
        }

        public AdvancedListBoxMovingEventArgs(EMovingAction movingAction, AdvancedListItem destinationItem, System.Collections.Generic.List<AdvancedListItem> movingItems,
            EListBoxMovingDirection direction, EListBoxMovingState destinationState) : this(movingAction, destinationItem, movingItems, movingItems, direction, destinationState) {
        }

        public AdvancedListBoxMovingEventArgs(AdvancedListItem destinationItem, System.Collections.Generic.List<AdvancedListItem> movingItems, System.Collections.Generic.List<AdvancedListItem> effectiveItems,
            EListBoxMovingDirection direction, EListBoxMovingState destinationState) : this(EMovingAction.ByButtonsUpDown, destinationItem, movingItems, effectiveItems, direction, destinationState) {}

        public AdvancedListBoxMovingEventArgs(EMovingAction movingAction, AdvancedListItem destinationItem, System.Collections.Generic.List<AdvancedListItem> movingItems, System.Collections.Generic.List<AdvancedListItem> effectiveItems,
        EListBoxMovingDirection direction, EListBoxMovingState destinationState)
        {
            _movingActionType = movingAction;
            _destinationItem = destinationItem;
            _movingItems = movingItems;
            _effectiveItems = effectiveItems;
            _direction = direction;
            _destinationState = destinationState;
        }

        /// <summary>
        /// The bool-first overloads mirror the four above but pass cancel to CancelEventArgs, so
        /// the raiser can start with the move already cancelled.
        /// </summary>
        public AdvancedListBoxMovingEventArgs(bool cancel, AdvancedListItem destinationItem, System.Collections.Generic.List<AdvancedListItem> movingItems,  
            EListBoxMovingDirection direction, EListBoxMovingState destinationState) : this(EMovingAction.ByButtonsUpDown, cancel,destinationItem, movingItems,direction, destinationState) {
        }

        public AdvancedListBoxMovingEventArgs(EMovingAction movingAction, bool cancel, AdvancedListItem destinationItem, System.Collections.Generic.List<AdvancedListItem> movingItems, 
            EListBoxMovingDirection direction, EListBoxMovingState destinationState) : this(movingAction, cancel, destinationItem, movingItems, movingItems, direction, destinationState) {}

        public AdvancedListBoxMovingEventArgs(bool cancel, AdvancedListItem destinationItem, System.Collections.Generic.List<AdvancedListItem> movingItems, System.Collections.Generic.List<AdvancedListItem> effectiveItems, 
            EListBoxMovingDirection direction, EListBoxMovingState destinationState) : this(EMovingAction.ByButtonsUpDown, cancel, destinationItem, movingItems, effectiveItems, direction, destinationState) {
        }

        public AdvancedListBoxMovingEventArgs(EMovingAction movingAction, bool cancel, AdvancedListItem destinationItem, System.Collections.Generic.List<AdvancedListItem> movingItems, System.Collections.Generic.List<AdvancedListItem> effectiveItems,
        EListBoxMovingDirection direction, EListBoxMovingState destinationState) : base(cancel) {
                _movingActionType = movingAction;
            _destinationItem = destinationItem;
            _movingItems = movingItems;
            _effectiveItems = effectiveItems;
            _direction = direction;
            _destinationState = destinationState;
        }

        #endregion New/Clear

        #region Properties

        public bool IsSkipDelete
        {
            get { return _isSkipDelete; }
            set { _isSkipDelete = value; }
        }

        /// <summary>
        /// Publicly readable, but only code in this assembly can change the action type after
        /// construction.
        /// </summary>
        public EMovingAction MovingActionType {get { return _movingActionType; } internal set { _movingActionType = value; }}

        public EListBoxMovingState DestinationState {get { return _destinationState; } set { _destinationState = value; }}

        public AdvancedListItem DestinationItem {get { return _destinationItem; } set { _destinationItem = value; }}

        /// <summary>
        /// Reassigning MovingItems does not update EffectiveItems, even when both started as the
        /// same list.
        /// </summary>
        public System.Collections.Generic.List<AdvancedListItem> MovingItems { get { return _movingItems; } set { _movingItems = value; } }

        public System.Collections.Generic.List<AdvancedListItem> EffectiveItems { get { return _effectiveItems; } set { _effectiveItems = value; } }

		public bool SupressMessages { get { return _supressMessages; } set { _supressMessages = value; } }
        
        /// <summary>
        /// The only value with no setter at all: the direction is fixed at construction.
        /// </summary>
        public EListBoxMovingDirection Direction {get { return _direction;}}

        public bool SupressAction {get { return _supressAction; } set { _supressAction = value; }}

        #endregion Properties
    }
    #endregion AdvancedListBoxMovingEventArgs

    #region AdvancedListBoxMovedEventArgs
    /// <summary>
    /// Read-only post-notification matching AdvancedListBoxMovingEventArgs, with the same
    /// constructor defaults: ByButtonsUpDown when no action is given, and movingItems reused as
    /// effectiveItems when no separate list is given.
    /// </summary>
    public class AdvancedListBoxMovedEventArgs : EventArgs
    {
        #region Vars

        private readonly AdvancedListItem _destinationItem;
        private readonly System.Collections.Generic.List<AdvancedListItem> _movingItems;
        private readonly System.Collections.Generic.List<AdvancedListItem> _effectiveItems;
        private readonly EListBoxMovingDirection _direction;
        private readonly EListBoxMovingState _destinationState;
        private readonly EMovingAction _movingActionType;
        #endregion Vars

         #region New/Clear
        public AdvancedListBoxMovedEventArgs(AdvancedListItem destinationItem, System.Collections.Generic.List<AdvancedListItem> movingItems,
            EListBoxMovingDirection direction, EListBoxMovingState destinationState) : this(EMovingAction.ByButtonsUpDown, destinationItem, movingItems, direction, destinationState) {
        }

        public AdvancedListBoxMovedEventArgs(EMovingAction movingAction, AdvancedListItem destinationItem, System.Collections.Generic.List<AdvancedListItem> movingItems,
            EListBoxMovingDirection direction, EListBoxMovingState destinationState)
            : this(movingAction, destinationItem, movingItems, movingItems, direction, destinationState) {
        }

        public AdvancedListBoxMovedEventArgs(AdvancedListItem destinationItem, System.Collections.Generic.List<AdvancedListItem> movingItems, System.Collections.Generic.List<AdvancedListItem> effectiveItems,
                       EListBoxMovingDirection direction, EListBoxMovingState destinationState) : this(EMovingAction.ByButtonsUpDown, destinationItem, movingItems, effectiveItems, direction, destinationState) { }

        public AdvancedListBoxMovedEventArgs(EMovingAction movingAction, AdvancedListItem destinationItem, System.Collections.Generic.List<AdvancedListItem> movingItems, System.Collections.Generic.List<AdvancedListItem> effectiveItems,
        EListBoxMovingDirection direction, EListBoxMovingState destinationState) {
            _movingActionType = movingAction;
            _destinationItem = destinationItem;
            _movingItems = movingItems;
            _effectiveItems = effectiveItems;
            _direction = direction;
            _destinationState = destinationState;
        }
        #endregion New/Clear

        #region Properties

        public EMovingAction MovingActionType { get { return _movingActionType; } }

        public System.Collections.Generic.List<AdvancedListItem> EffectiveItems { get { return _effectiveItems; } }

        public EListBoxMovingState DestinationState {get { return _destinationState; }}

        public AdvancedListItem DestinationItem {get { return _destinationItem; }}

        public System.Collections.Generic.List<AdvancedListItem> MovingItems {get { return _movingItems; }}

        public EListBoxMovingDirection Direction {get { return _direction; }}
        #endregion Properties
    }
    #endregion AdvancedListBoxMovedEventArgs

    #region  AdvancedListBoxFileInsertedEventArgs
    public class AdvancedListBoxFileInsertedEventArgs : EventArgs
    {
        #region Vars

        private readonly AdvancedListItem _destinationItem;
        /// <summary>
        /// Kept as the IDataObject it was constructed with; handlers query its formats themselves.
        /// </summary>
        private readonly System.Windows.Forms.IDataObject _insertedData;
        private readonly EListBoxMovingState _destinationState;

        #endregion Vars

        public AdvancedListBoxFileInsertedEventArgs(AdvancedListItem destinationItem, System.Windows.Forms.IDataObject insertedData, EListBoxMovingState destinationState)
        {
            _destinationItem = destinationItem;
            _insertedData = insertedData;
            _destinationState = destinationState;
        }

        #region Properties

        public AdvancedListItem DestinationItem {get { return _destinationItem; }}

        public System.Windows.Forms.IDataObject InsertedData {get { return _insertedData; }}

        public EListBoxMovingState DestinationState {get { return _destinationState; }}

        #endregion Properties
    }
    #endregion  AdvancedListBoxFileInsertedEventArgs


    #region AdvancedListBoxContextMenuShowingEventArgs
    /// <summary>
    /// Pre-notification for showing a context menu. Every value is settable: a handler can suppress
    /// showing, change the item the menu is for, or swap the menu, position or direction.
    /// </summary>
    public class AdvancedListBoxContextMenuShowingEventArgs : EventArgs
    {
        #region Vars
        private bool _supressAction;
        private AdvancedListItem _proposedItem;
        private System.Windows.Forms.ContextMenuStrip _contextMenuStrip;
        private Point _showPoint;
        private System.Windows.Forms.ToolStripDropDownDirection _showDirection;

        #endregion Vars

        #region New/Clear

        /// <summary>
        /// Seeds the item, menu, point and direction passed by the raiser; SupressAction starts
        /// false.
        /// </summary>
        public AdvancedListBoxContextMenuShowingEventArgs(AdvancedListItem proposedItem, System.Windows.Forms.ContextMenuStrip menuStrip, Point showPoint, System.Windows.Forms.ToolStripDropDownDirection showDirection)
        {
            _proposedItem = proposedItem;
            _contextMenuStrip = menuStrip;
            _showPoint = showPoint;
            _showDirection = showDirection;
        }

        #endregion New/Clear

        #region Properties
        
        public bool SupressAction { get { return _supressAction; } set { _supressAction = value; } }

        public AdvancedListItem ProposedItem {get { return _proposedItem; } set { _proposedItem = value; }}

        public System.Windows.Forms.ContextMenuStrip ContextMenuStrip {get { return _contextMenuStrip; } set { _contextMenuStrip = value; }}

        public Point ShowPoint {get { return _showPoint; } set { _showPoint = value; }}

        public System.Windows.Forms.ToolStripDropDownDirection ShowDirection {get { return _showDirection; } set { _showDirection = value; }}
        #endregion Properties
    }
    #endregion AdvancedListBoxContextMenuShowingEventArgs
}
