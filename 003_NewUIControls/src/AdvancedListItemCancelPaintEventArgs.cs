/*
 * Carries the data for a notification raised before one list item is painted: the item, its state,
 * whether it is being drawn during a drag, and a flag a handler can set. IsAllowCustomDraw is the
 * only value that can change after construction.
 */
using System;

namespace NewUIControls {
    #region AdvancedListItemPaintPreEventArgs

    public class AdvancedListItemCancelPaintEventArgs : EventArgs {
        #region Vars

        private readonly AdvancedListItem _item;
        private readonly EListItemState _itemState;
        private bool _isAllowCustomDraw;
        private readonly bool  _isDragDraw;
        
        #endregion Vars

        public AdvancedListItemCancelPaintEventArgs(AdvancedListItem item, EListItemState itemState, bool isDragDraw) {
            _item = item;
            _itemState = itemState;
            _isDragDraw = isDragDraw;
        }

        /// <summary>
        /// Leaves _isDragDraw at its default of false, so items built this way never report drag
        /// drawing.
        /// </summary>
        public AdvancedListItemCancelPaintEventArgs(AdvancedListItem item, EListItemState itemState) {
            _item = item;
            _itemState = itemState;
        }

        /// <summary>
        /// Defaults the state to EListItemState.Normal and, through the chained constructor, drag
        /// drawing to false.
        /// </summary>
        public AdvancedListItemCancelPaintEventArgs(AdvancedListItem item) :  this(item, EListItemState.Normal) {
            
        }

        #region Properties

        /// <summary>
        /// Starts false; a handler sets it to true on the shared args instance.
        /// </summary>
        public bool IsAllowCustomDraw {
            get { return _isAllowCustomDraw; }
            set { _isAllowCustomDraw = value; }
        }

        public AdvancedListItem Item { get { return _item; } }

        public EListItemState ItemState { get { return _itemState; } }

        public bool IsDragDraw {  get { return _isDragDraw; } }
        #endregion Properties
    }

    #endregion AdvancedListItemPaintEventArgs
}
