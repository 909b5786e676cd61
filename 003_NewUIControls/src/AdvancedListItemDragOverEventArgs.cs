/*
 * Carries the data for a drag-over notification in the list: the item being moved, the item it is
 * over, the destination states proposed by the raiser, and the kind of content being dragged.
 * SupposedStates is exposed read-only. NewStates starts null and is the one settable collection,
 * so a handler can supply its own list of states beside the proposed ones.
 */
using System;
using System.Collections.ObjectModel;
using NewHelpers;

namespace NewUIControls {

    #region AdvancedListItemDragOverEventArgs
    public class AdvancedListItemDragOverEventArgs : EventArgs {
        #region Vars

        private ReadOnlyCollection<EListBoxMovingState> _supposedStates;
        private System.Collections.Generic.List<EListBoxMovingState> _newStates;
        private AdvancedListItem _movingItem;
        private AdvancedListItem _destinationItem;

        #endregion Vars

        #region Constructor

        /// <summary>
        /// The destination item comes before the moving item in the parameter list. This overload
        /// defaults the dragged type to EListDraggedType.Items.
        /// </summary>
        public AdvancedListItemDragOverEventArgs(AdvancedListItem destinationItem ,AdvancedListItem movingItem,  ReadOnlyCollection<EListBoxMovingState> supposedStates ) : this(destinationItem, movingItem, supposedStates, EListDraggedType.Items) {
        }

        /// <summary>
        /// Every constructor reaches the four-argument one, which overwrites this initializer with
        /// its draggedType argument.
        /// </summary>
        private EListDraggedType _draggedType = EListDraggedType.Items;
        public AdvancedListItemDragOverEventArgs(AdvancedListItem destinationItem, AdvancedListItem movingItem, ReadOnlyCollection<EListBoxMovingState> supposedStates, EListDraggedType draggedType) {
            _supposedStates = supposedStates;
            _movingItem = movingItem;
            _destinationItem = destinationItem;
            _draggedType = draggedType;
        }

        #endregion Constructor

        #region Properties

        public EListDraggedType DraggedType { get { return _draggedType; } }

        public ReadOnlyCollection<EListBoxMovingState> SupposedStates {
            get { return _supposedStates; }
        }

        public AdvancedListItem MovingItem {
            get { return _movingItem; }
        }

        public AdvancedListItem DestinationItem {
            get { return _destinationItem; }
        }

        /// <summary>
        /// Null until a handler assigns a list; the list is stored by reference, so later changes
        /// to it are visible through this property.
        /// </summary>
        public System.Collections.Generic.List<EListBoxMovingState> NewStates {
            get { return _newStates; }
            set { _newStates = value; }
        }

        #endregion Properties
    }

    #endregion AdvancedListItemDragOverEventArgs
}
