/*
 * Relays item events, input and focus changes of the list box to its own events, redraw and
 * scrolling; applies a list-box skin; and defines the hit-test result type and enums the rest of
 * the control uses. Each item handler casts the sender to AdvancedListItem and wraps it in
 * list-box event args. The cancellable handlers copy the listener's Cancel back to the item.
 * ApplySkin brackets its assignments with BeginSafeInit and EndSafeInit, and IsInit also reads
 * true while the safe-init counter is positive. EndInit then runs whatever work was flagged as
 * deferred during initialization.
 */
using System;
using NewUIControls.Helpers;
using NewUIControls.SkinComponents;
using NewUIControls.SkinRenderers;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace NewUIControls {

    partial class AdvancedListBox {

        /// <summary>
        /// Immutable snapshot of the two init counters with value equality over both; IsInit and
        /// IsSafeInit are true only for a positive counter, so zero and negative counts both read
        /// false.
        /// </summary>
        public struct InitStruct {

            readonly int _isInitCounter;
            readonly int _isSafeInitCounter;

            /// <summary>
            /// Internal, so only this assembly can build a snapshot; outside code can only read and
            /// compare one.
            /// </summary>
            internal InitStruct( int isInitCounter, int isSafeInitCounter ) {
                _isInitCounter = isInitCounter;
                _isSafeInitCounter = isSafeInitCounter;
            }

            public bool IsInit {
                get { return _isInitCounter > 0; }
            }

            public bool IsSafeInit {
                get { return _isSafeInitCounter > 0; }
            }

            public Int32 IsInitCounter {
                get { return _isInitCounter; }
            }

            public Int32 IsSafeInitCounter {
                get { return _isSafeInitCounter; }
            }

            public bool Equals( InitStruct other ) {
                return other._isInitCounter == _isInitCounter && other._isSafeInitCounter == _isSafeInitCounter;
            }

            /// <summary>
            /// Only a boxed InitStruct of exactly this type can match; null or any other type gives
            /// false.
            /// </summary>
            public override bool Equals( object obj ) {
                if ( ReferenceEquals( null, obj ) ) {
                    return false;
                }
                if ( obj.GetType() != typeof ( InitStruct ) ) {
                    return false;
                }
                return Equals( ( InitStruct )obj );
            }

            /// <summary>
            /// Example: counters (1, 2) hash to 397 ^ 2 = 399, and (0, n) hashes to n.
            /// </summary>
            public override int GetHashCode() {
                return _isInitCounter * 397 ^ _isSafeInitCounter;
            }

            /// <summary>
            /// Both operators go through Equals(InitStruct), so two snapshots are equal exactly
            /// when both counters match.
            /// </summary>
            public static bool operator ==( InitStruct left, InitStruct right ) {
                return left.Equals( right );
            }

            public static bool operator !=( InitStruct left, InitStruct right ) {
                return !left.Equals( right );
            }

        }

        /// <summary>
        /// One ImageAttributes with no adjustments, created once and shared by every list box
        /// instance.
        /// </summary>
        private static readonly ImageAttributes _imageAttributesNormal = new ImageAttributes();

        /// <summary>
        /// Lets a handler on the list box veto an item's selection change: the list-box args carry
        /// the item, and their Cancel is written back to the item's CancelEventArgs. The sender
        /// must be an AdvancedListItem, or the cast throws.
        /// </summary>
        private void NewItemOnSelectedChanging( object sender, CancelEventArgs e ) {
            AdvancedListItem item = ( AdvancedListItem )sender;
            AdvancedListBoxCancelEventArgs args = new AdvancedListBoxCancelEventArgs( item );
            OnSelectedChanging( args );
            e.Cancel = args.Cancel;
        }

        /// <summary>
        /// Goes through ProcessSelectionEvent rather than raising the event directly.
        /// </summary>
        private void NewItemOnSelectedChanged( object sender, EventArgs e ) {
            AdvancedListItem item = ( AdvancedListItem )sender;
            ProcessSelectionEvent( new AdvancedListItemEventArgs( item ) );
        }

        /// <summary>
        /// Same veto path as selection, for an item's check state.
        /// </summary>
        private void NewItemOnCheckedChanging( object sender, CancelEventArgs e ) {
            AdvancedListItem item = ( AdvancedListItem )sender;
            AdvancedListBoxCancelEventArgs args = new AdvancedListBoxCancelEventArgs( item );
            OnCheckedChanging( args );
            e.Cancel = args.Cancel;
        }

        /// <summary>
        /// Goes through ProcessCheckEvent, as EndInit also does when a check event was deferred.
        /// </summary>
        private void NewItemOnCheckedChanged( object sender, EventArgs e ) {
            AdvancedListItem item = ( AdvancedListItem )sender;
            ProcessCheckEvent( new AdvancedListItemEventArgs( item ) );
        }

        private void NewItemOnInitializing( object sender, EventArgs e ) {
            AdvancedListItem item = ( AdvancedListItem )sender;
            OnItemInitializing( new AdvancedListItemEventArgs( item ) );
        }

        /// <summary>
        /// Redraws only when the changed item is visible, so changes to scrolled-out items cost no
        /// repaint.
        /// </summary>
        private void NewItemOnChanged( object sender, EventArgs e ) {
            if ( IsItemVisible( ( AdvancedListItem )sender ) ) {
                ForceRedraw();
            }
        }

        /// <summary>
        /// Does nothing when scrolling or the control is disabled. An open drop-down strip is
        /// closed first. Math.Sign discards the wheel magnitude: Delta 120 passes -1 and Delta -240
        /// passes +1, so every wheel notch moves by the same large change.
        /// </summary>
        protected override void OnMouseWheel( MouseEventArgs e ) {
            base.OnMouseWheel( e );
            if ( ScrollEnabled && Enabled ) {
                if ( _shownStrip != null && _shownStrip.Visible ) {
                    _shownStrip.Close( ToolStripDropDownCloseReason.CloseCalled );
                }
                _scroller.PerformLargeChange( Math.Sign( -e.Delta ) );
            }
        }

        /// <summary>
        /// Keys.F16 is used as a bit mask on the key code. Any key with one of those bits set,
        /// other than Tab and Shift+Tab, is reported unprocessed without calling the base. This
        /// keeps those keys from the parent's dialog-key handling. Tab and Shift+Tab still reach
        /// the base and move focus.
        /// </summary>
        protected override bool ProcessDialogKey( Keys keyData ) {
            if ( ( keyData & Keys.F16 ) != 0 && ( keyData != Keys.Tab ) && ( keyData != ( Keys.Tab | Keys.Shift ) ) ) {
                return false;
            }
            return base.ProcessDialogKey( keyData );
        }

        /// <summary>
        /// A size change re-lays out the whole appearance, not just a repaint.
        /// </summary>
        protected override void OnResize( EventArgs e ) {
            base.OnResize( e );
            UpdateAppearance();
        }

        /// <summary>
        /// Repaints on focus gain and on focus loss.
        /// </summary>
        protected override void OnGotFocus( EventArgs e ) {
            base.OnGotFocus( e );
            Invalidate();
        }

        protected override void OnLostFocus( EventArgs e ) {
            base.OnLostFocus( e );
            Invalidate();
        }

        /// <summary>
        /// When the scroll bar is always shown, it is also disabled if scrolling is off. Example:
        /// Enabled true and ScrollEnabled false give a visible but disabled scroller. Otherwise the
        /// scroller follows Enabled alone.
        /// </summary>
        protected override void OnEnabledChanged( EventArgs e ) {
            base.OnEnabledChanged( e );
            if ( ShowScrollBarAlways ) {
                _scroller.Enabled = Enabled && ScrollEnabled;
            } else {
                _scroller.Enabled = Enabled;
            }
            ForceRedraw();
        }

        /// <summary>
        /// Unlike the other overrides here, the redraw is requested before the base raises
        /// ForeColorChanged.
        /// </summary>
        protected override void OnForeColorChanged( EventArgs e ) {
            ForceRedraw();
            base.OnForeColorChanged( e );
        }

        /// <summary>
        /// Keeps the in-place edit box in the same font as the list.
        /// </summary>
        protected override void OnFontChanged( EventArgs e ) {
            base.OnFontChanged( e );
            _editBox.Font = Font;
        }

        #region Background Icon Support

        /// <summary>
        /// Setting the icon only repaints; the designer treats null as the default.
        /// </summary>
        [DefaultValue( null )]
        [Category( "Background Parameters" )]
        public Image BackgroundIcon {
            get { return _backgroundIcon; }
            set {
                _backgroundIcon = value;
                Invalidate();
            }
        }

        [DefaultValue( ContentAlignment.BottomRight )]
        [Category( "Background Parameters" )]
        public ContentAlignment BackgroundIconAlign {
            get { return _backgroundIconAlign; }
            set {
                _backgroundIconAlign = value;
                Invalidate();
            }
        }

        #endregion

        #region Control Skin Support

        /// <summary>
        /// True while the safe-init counter is positive; ApplySkin raises and lowers it through
        /// BeginSafeInit and EndSafeInit.
        /// </summary>
        protected bool IsSafeInit {
            get { return _safeInitCounter > 0; }
        }

        /// <summary>
        /// Only stores the value; changing it does not re-apply a skin or repaint.
        /// </summary>
        [DefaultValue( ESkinControlType.ListBox )]
        [Browsable( true )]
        [Category( "Skin Properties" )]
        public override ESkinControlType SkinControlType {
            get { return _skinControlType; }
            set { _skinControlType = value; }
        }

        [Category( "Skin Properties" )]
        [Browsable( true )]
        [DefaultValue( "" )]
        public override string CustomSkinControlType {
            get { return _customSkinControlType; }
            set { _customSkinControlType = value; }
        }

        /// <summary>
        /// Acts only for an AdvancedSkinListBox; any other skin type, or null, is ignored. The
        /// finally block makes EndSafeInit run even if an assignment throws. Without it the counter
        /// would stay raised and IsInit would keep reporting true.
        /// </summary>
        public override void ApplySkin( AdvancedSkinControl skinControl ) {
            AdvancedSkinListBox skin = skinControl as AdvancedSkinListBox;
            if ( skin != null ) {
                BeginSafeInit();
                try {
                    // The base receives the nested background skin, not the list-box skin itself.
                    base.ApplySkin( skin.BackgroundSkin );
                    GridSize = skin.GridSize;
                    GridColor = skin.GridColor;
                    ForeColor = skin.ForeColor;
                    SelectedColor = skin.SelectedColor;
                    HighlightedColor = skin.HighlightedColor;
                    PressedColor = skin.PressedColor;
                    DragColor = skin.DragColor;
                    // The font is replaced only when the skin has one, while the selected,
                    // highlighted and pressed fonts below are overwritten even with null.
                    if ( skin.Font != null ) {
                        Font = skin.Font;
                    }
                    SelectedFont = skin.SelectedFont;
                    HighlightedFont = skin.HighlightedFont;
                    PressedFont = skin.PressedFont;
                    ItemsBackgroundColor = skin.ItemsBackgroundColor;
                    AnchoredImage = skin.AnchoredImage;
                    IsTransparentItems = skin.TransparentItems;
                    // The normal-state shadow is kept when the skin has none; the other four state
                    // providers are overwritten unconditionally.
                    if ( skin.TextShadowProvider != null ) {
                        _defaultTextShadowProvider = skin.TextShadowProvider;
                    }
                    _defaultTextShadowProviderHighlighted = skin.TextShadowProviderHighlighted;
                    _defaultTextShadowProviderPressed = skin.TextShadowProviderPressed;
                    _defaultTextShadowProviderDisabled = skin.TextShadowProviderDisabled;
                    _defaultTextShadowProviderSelected = skin.TextShadowProviderSelected;
                    SelectedStartColor = skin.SelectedStartColor;
                    SelectedEndColor = skin.SelectedEndColor;
                    HighlightedStartColor = skin.HighlightedStartColor;
                    HighlightedEndColor = skin.HighlightedEndColor;
                    PressedStartColor = skin.PressedStartColor;
                    PressedEndColor = skin.PressedEndColor;
                    NormalStartColor = skin.NormalStartColor;
                    NormalEndColor = skin.NormalEndColor;
                    NormalBorderColor = skin.NormalBorderColor;
                    PressedBorderColor = skin.PressedBorderColor;
                    HighlightedBorderColor = skin.HighlightedBorderColor;
                    SelectedBorderColor = skin.SelectedBorderColor;
                    EditBackColor = skin.EditBackColor;
                    EditStartColor = skin.EditStartColor;
                    EditEndColor = skin.EditEndColor;
                    EditBorderColor = skin.EditBorderColor;
                    // A null padding in the skin keeps the current ContentPadding.
                    if ( skin.ContentPadding != null ) {
                        ContentPadding = skin.ContentPadding.Value;
                    }
                    Image = skin.BackgroundSkin.ImageRenderer.DefaultSkinImage;
                    _checkRenderer.DefaultSkinImage = skin.CheckImage;
                    // Renderer names derive from the skin's ControlName plus a suffix, e.g.
                    // "ListBox" becomes "ListBoxC" and "ListBoxCX". An unnamed skin falls back to
                    // its control type's name.
                    _checkRenderer.ControlName = skin.ControlName + "C";
                    _checkRenderer.ResetDefaultFinalSize();
                    _checkXRenderer.DefaultSkinImage = skin.CheckXImage;
                    _checkXRenderer.ControlName = skin.ControlName + "CX";
                    _checkXRenderer.ResetDefaultFinalSize();
                    // The node images replace the current ones only when the skin supplies them.
                    // The two check renderers above are always replaced.
                    if ( skin.NodeOpenedImage != null ) {
                        _nodeOpenedRenderer.DefaultSkinImage = skin.NodeOpenedImage;
                        _nodeOpenedRenderer.ControlName = skin.ControlName + "NO";
                        _nodeOpenedRenderer.ResetDefaultFinalSize();
                    }
                    if ( skin.NodeClosedImage != null ) {
                        _nodeClosedRenderer.DefaultSkinImage = skin.NodeClosedImage;
                        _nodeClosedRenderer.ControlName = skin.ControlName + "NC";
                        _nodeClosedRenderer.ResetDefaultFinalSize();
                    }
                    // Nullable, so a skin that leaves this unset keeps the control's current
                    // setting.
                    if ( skin.IsSupportSimpleOptimization != null ) {
                        IsSupportSimpleOptimization = skin.IsSupportSimpleOptimization.Value;
                    }
                } finally {
                    EndSafeInit();
                }
            }
        }

        [Browsable( true )]
        [DefaultValue( true )]
        [Category( "Skin Properties" )]
        public override bool IsSkinAllowed {
            get { return _isSkinAllowed; }
            set { _isSkinAllowed = value; }
        }

        #endregion

        #region Inited Member

        /// <summary>
        /// Clears the init flag, then replays deferred work in a fixed order. The cached image is
        /// cleared first. Then either a full UpdateAppearance runs, or only the info text is
        /// refreshed. Last come the check event and then the selection event, each only if it was
        /// deferred.
        /// </summary>
        public override void EndInit() {
            _isInit = false;
            if ( _isDefferedClearCacheImage ) {
                ClearCacheImage();
            }
            if ( _isDefferedUpdateAppearance ) {
                UpdateAppearance();
            } else {
                InfoTextRefresh( true, true );
            }
            if ( _isDefferedCheckStateChangedEvent ) {
                ProcessCheckEvent();
            }
            if ( _isDefferedSelectionChangedEvent ) {
                ProcessSelectionEvent();
            }
        }

        /// <summary>
        /// True during either kind of initialization: the base's, or a safe-init such as
        /// ApplySkin's.
        /// </summary>
        public override bool IsInit {
            get { return base.IsInit || IsSafeInit; }
        }
        #endregion

        /// <summary>
        /// True when the item can be either moved or dragged.
        /// </summary>
        private static bool IsMoveableOrDrageable( AdvancedListItem item ) {
            return item.IsMoveable || item.IsDrageable;
        }

        #region Info EventArgs

        /// <summary>
        /// Immutable result of hit-testing a point. It holds the area hit, the item and its index,
        /// the mouse location, and whether the tree control or check box was under the point.
        /// </summary>
        public class HitListBoxArea {
            readonly EHitListBoxArea _mouseArea;
            readonly AdvancedListItem _item;
            readonly bool _treeControlPointed;
            readonly bool _checkBoxPointed;
            readonly int _itemIndex;
            /// <summary>
            /// The constructors overwrite this initializer; only Empty's private constructor keeps
            /// Point.Empty.
            /// </summary>
            readonly Point _mouseLocation = Point.Empty;

            public HitListBoxArea( EHitListBoxArea mouseArea, AdvancedListItem item, int index, Point mouseLocation, bool treeControlPointed, bool checkBoxPointed ) {
                _itemIndex = index;
                _checkBoxPointed = checkBoxPointed;
                _treeControlPointed = treeControlPointed;
                _mouseArea = mouseArea;
                _item = item;
                _mouseLocation = mouseLocation;
            }

            /// <summary>
            /// Area-only hit: no item, index -1, empty location, neither flag set.
            /// </summary>
            public HitListBoxArea( EHitListBoxArea mouseArea ) : this( mouseArea, null, -1, Point.Empty, false, false ) {
            }

            /// <summary>
            /// Used only for Empty. Its index is 0, not -1, so Empty does not equal new
            /// HitListBoxArea(EHitListBoxArea.None).
            /// </summary>
            private HitListBoxArea() {
            }

            internal int ItemIndex {
                get { return _itemIndex; }
            }

            public Point MouseLocation {
                get { return _mouseLocation; }
            }

            public EHitListBoxArea MouseArea {
                get { return _mouseArea; }
            }

            public AdvancedListItem Item {
                get { return _item; }
            }

            public bool TreeControlPointed {
                get { return _treeControlPointed; }
            }

            public bool CheckBoxPointed {
                get { return _checkBoxPointed; }
            }

            /// <summary>
            /// Compares the area, the index, the item by reference and both pointed flags.
            /// MouseLocation is not compared, so hits at two points on the same part of an item are
            /// equal.
            /// </summary>
            public bool Equals( HitListBoxArea obj ) {
                if ( ReferenceEquals( null, obj ) ) {
                    return false;
                }
                if ( ReferenceEquals( this, obj ) ) {
                    return true;
                }
                return Equals( obj._mouseArea, _mouseArea ) && obj._itemIndex == _itemIndex && ReferenceEquals( obj._item, _item ) && obj._treeControlPointed == _treeControlPointed && obj._checkBoxPointed == _checkBoxPointed;
            }

            public override bool Equals( object obj ) {
                if ( ReferenceEquals( null, obj ) ) {
                    return false;
                }
                if ( ReferenceEquals( this, obj ) ) {
                    return true;
                }
                // Requires exactly this type, so an instance of a derived class never equals a
                // base instance.
                if ( obj.GetType() != typeof ( HitListBoxArea ) ) {
                    return false;
                }
                return Equals( ( HitListBoxArea )obj );
            }

            public override int GetHashCode() {
                int result = _mouseArea.GetHashCode();
                result = ( result * 397 ) ^ _mouseLocation.GetHashCode();
                result = ( result * 397 ) ^ _itemIndex;
                return result;
            }

            /// <summary>
            /// Static object.Equals handles nulls on either side: both null are equal, one null is
            /// not.
            /// </summary>
            public static bool operator ==( HitListBoxArea left, HitListBoxArea right ) {
                return Equals( left, right );
            }

            public static bool operator !=( HitListBoxArea left, HitListBoxArea right ) {
                return !Equals( left, right );
            }

            /// <summary>
            /// Like Equals but ignores the tree-control and check-box flags. A pointer moving
            /// between an item's check box and its text still counts as the same item hit.
            /// </summary>
            internal bool EqualsByItems( HitListBoxArea obj ) {
                if ( ReferenceEquals( null, obj ) ) {
                    return false;
                }
                if ( ReferenceEquals( this, obj ) ) {
                    return true;
                }
                return Equals( obj._mouseArea, _mouseArea ) && obj._itemIndex == _itemIndex && ReferenceEquals( obj._item, _item );
            }

            /// <summary>
            /// Shared read-only instance for "no hit"; compare against it with Equals or ==.
            /// </summary>
            public static readonly HitListBoxArea Empty = new HitListBoxArea();
        }

        #endregion

        /// <summary>
        /// Bit flags, so sides combine. Example: Left | Top = 0x5 marks a top-left corner.
        /// </summary>
        [Serializable]
        [Flags]
        public enum EHitBorderSide {
            None = 0x0,
            Left = 0x1,
            Right = 0x2,
            Top = 0x4,
            Bottom = 0x8
        }

        public enum EHitListBoxArea {
            None,
            Scroller,
            Item,
            Border,
            EmptyPlace
        }

        public enum EInfoBehavior {
            Auto,
            Manual
        }

        private enum EInfoTextState {
            None,
            ShowEmptyMessage,
            Manual,
            ManualForced
        }
    }
}
