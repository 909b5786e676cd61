/*
 * Carries the data for painting one list item: the item, the Graphics surface, the item's
 * rectangle and its state. AdvancedListDragItemPaintEventArgs adds drag context: the item under
 * the pointer, the dragged type, a text and the mouse position. The derived class is built from an
 * existing instance by copying its four read-only values, so its TextClippingRectangle starts null
 * whatever the source instance held. TextClippingRectangle is the only settable value.
 */
using System;
using System.Drawing;

namespace NewUIControls
{
    #region AdvancedListItemPaintEventArgs

    public class AdvancedListItemPaintEventArgs : EventArgs {
        #region Vars
        private readonly AdvancedListItem _item;
        private readonly Graphics _graphics;
        private readonly Rectangle _clientRectangle;
        private Rectangle? _textClippingRectangle;
        private readonly EListItemState _itemState;
        #endregion Vars

        public AdvancedListItemPaintEventArgs(AdvancedListItem item, Graphics graphics, Rectangle clientRectangle, EListItemState itemState) {
            _item = item;
            _graphics = graphics;
            _clientRectangle = clientRectangle;
            _itemState = itemState;
        }

        /// <summary>
        /// Defaults the state to EListItemState.Normal.
        /// </summary>
        public AdvancedListItemPaintEventArgs(AdvancedListItem item, Graphics graphics, Rectangle clientRectangle)
            : this(item, graphics, clientRectangle, EListItemState.Normal) {
        }

        #region Properties

        public Rectangle ClientRectangle { get { return _clientRectangle; } }

        /// <summary>
        /// Nullable so that "not set" (null, the starting value) stays distinct from any real
        /// rectangle, including an empty one.
        /// </summary>
        public Rectangle? TextClippingRectangle {
            get { return _textClippingRectangle; }
            set { _textClippingRectangle = value; }
        }

        public AdvancedListItem Item { get { return _item; } }

        public Graphics Graphics { get { return _graphics; } }

        public EListItemState ItemState { get { return _itemState; } }

        #endregion
    }
    #endregion AdvancedListItemPaintEventArgs

    #region AdvancedListDragItemPaintEventArgs
    
    public class AdvancedListDragItemPaintEventArgs : AdvancedListItemPaintEventArgs {
        #region Vars

        private readonly AdvancedListItem _overedItem;
        private readonly EListDraggedType _overedType;
        private readonly string _draggedString;
        private readonly Point _mouseLocation;

        #endregion Vars

        /// <summary>
        /// Reads Item, Graphics, ClientRectangle and ItemState from argsBase, so argsBase must not
        /// be null or a NullReferenceException is thrown. TextClippingRectangle is not carried
        /// over.
        /// </summary>
        public AdvancedListDragItemPaintEventArgs(AdvancedListItemPaintEventArgs argsBase, EListDraggedType overedType, AdvancedListItem overedItem, string draggedString, Point mouseLocation)
            : base(argsBase.Item, argsBase.Graphics, argsBase.ClientRectangle, argsBase.ItemState) {
            _overedItem = overedItem;
            _mouseLocation = mouseLocation;
            _overedType = overedType;
            _draggedString = draggedString;
        }

        #region Properties

        public Point MouseLocation { get { return _mouseLocation; } }

        public string DraggedString { get { return _draggedString; } }

        public EListDraggedType OveredType { get { return _overedType; } }

        public AdvancedListItem OveredItem { get { return _overedItem; } }

        #endregion Properties
    }

    #endregion AdvancedListDragItemPaintEventArgs
}
