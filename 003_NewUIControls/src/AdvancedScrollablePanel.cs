/*
 * A Windows Forms panel that scrolls its child controls with its own skinned vertical and
 * horizontal scroll bars. It does not use the built-in auto-scroll. Each tracked child's position
 * is kept in content coordinates (on-screen location plus scroll offset), and children are moved
 * whenever a bar value changes. Child add, remove, move, resize and visibility events, and panel
 * resizes, run a recursive pass that decides which bars are needed and then sizes and shows them.
 * Wheel input and scroll messages step the bars by 20 pixels, clamped to each bar's range.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using NewHelpers.Helpers;

namespace NewUIControls
{
    [Designer(typeof(ParentControlDesigner))]
    public class AdvancedScrollablePanel : AdvancedPanel
    {
        #region private fields

        /// <summary>
        /// Set while UpdateControlsPositions runs from a bar change, so the LocationChanged handler
        /// does not treat those moves as user moves and overwrite the stored content positions.
        /// </summary>
        private bool _scrollingInProcess;
        /// <summary>
        /// Bar values seen by the last ValueChanged, used to detect which axis actually moved.
        /// </summary>
        private int _horzScrollBarLastValue;
        private int _vertScrollBarLastValue;
        /// <summary>
        /// True only while the constructor runs InitializeComponent, so the panel's own scroll bars
        /// are not tracked as scrollable content.
        /// </summary>
        private readonly bool _initialization;
        /// <summary>
        /// Guards the public UpdateScrollablePanel against re-entry, for example when a bar
        /// visibility change or a listener moves or resizes a child.
        /// </summary>
        private bool _shieldLoop;
        public event EventHandler<ScrollPanelVisibleArgs> ScrollBarsVisibleChanged;
        /// <summary>
        /// Tracked children in insertion order; each one is also a key in _controlsLocation.
        /// </summary>
        private readonly System.Collections.Generic.List<Control> _controls = new System.Collections.Generic.List<Control>();
        /// <summary>
        /// Content-space position of each tracked child: its on-screen location plus the scroll
        /// offset at the time it was recorded.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<Control, Point> _controlsLocation = new System.Collections.Generic.Dictionary<Control, Point>();
        private bool _isAllowWheelScroll = true;
        /// <summary>
        /// Depth of the nested visibility passes; only the outermost pass (depth 0) raises the
        /// event and applies the bars.
        /// </summary>
        private int _recursiveShield = 0;
        /// <summary>
        /// Set during the extra layout pass that a ScrollBarsVisibleChanged listener can request,
        /// so that pass neither raises the event again nor applies bars itself.
        /// </summary>
        private bool _recalcShield;

        private IContainer components;
        public AdvancedVScrollBar vertScrollBar;
        public AdvancedHScrollBar horzScrollBar;

        #endregion

        /// <summary>
        /// Copies the delegate to a local first, so a handler that unsubscribes between the null
        /// check and the call cannot cause a null invocation.
        /// </summary>
        private void OnScrollBarsVisibleChanged(ScrollPanelVisibleArgs e)
        {
            EventHandler<ScrollPanelVisibleArgs> h = ScrollBarsVisibleChanged;
            if (h != null) h(this, e);
        }

        #region poroperties
        /// <summary>
        /// Panel area not covered by visible bars; e.g. a 289x348 panel with only the 14-wide
        /// vertical bar gives 275x348.
        /// </summary>
        public Rectangle ClientVisibleRectangle
        {
            get
            {
                return new Rectangle(0, 0, Width - (IsVerticalScrollVisible ? ScrollBarSize : 0), Height - (IsHorizontalScrollVisible ? ScrollBarHorSize : 0));
            }
        }

        [DefaultValue(true)]
        public bool IsAllowWheelScroll
        {
            get
            {
                return _isAllowWheelScroll;
            }
            set
            {
                _isAllowWheelScroll = value;
            }
        }

        public int ScrollBarSize
        {
            get
            {
                return vertScrollBar.Width;
            }
        }

        public int ScrollBarHorSize
        {
            get
            {
                return horzScrollBar.Height;
            }
        }

        [Category("Behavior")]
        [DefaultValue(typeof(Point), "0; 0")]
        [Browsable(true)]
        public Point ScrollPositionMaximum
        {
            get
            {
                int x = (horzScrollBar.Visible) ? horzScrollBar.Maximum : 0;
                int y = (vertScrollBar.Visible) ? vertScrollBar.Maximum : 0;
                return new Point(x, y);
            }
        }

        /// <summary>
        /// An axis whose bar is hidden reports 0, even if that bar still holds a non-zero Value.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(true)]
        [Category("Behavior")]
        [DefaultValue(typeof(Point), "0, 0")]
        public Point ScrollPosition
        {
            get
            {
                int x = (horzScrollBar.Visible) ? horzScrollBar.Value : 0;
                int y = (vertScrollBar.Visible) ? vertScrollBar.Value : 0;
                return new Point(x, y);
            }
            set
            {
                // Does nothing when no bar is visible or both maxima are 0; otherwise each axis is
                // clamped to [0, max], e.g. (-5, 500) with max (0, 300) becomes (0, 300).
                Point max = ScrollPositionMaximum;
                if (max == Point.Empty)
                {
                    return;
                }
                int x = value.X;
                int y = value.Y;
                if (x < 0)
                {
                    x = 0;
                }
                if (x > max.X)
                {
                    x = max.X;
                }
                horzScrollBar.Value = x;
                if (y < 0)
                {
                    y = 0;
                }
                if (y > max.Y)
                {
                    y = max.Y;
                }
                vertScrollBar.Value = y;
            }
        }

        [Browsable(true)]
        [Category("Behavior")]
        [DefaultValue(typeof(Point), "20, 20")]
        public Point ScrollSmallChange
        {
            get
            {
                return new Point(horzScrollBar.SmallChange, vertScrollBar.SmallChange);
            }
            set
            {
                horzScrollBar.SmallChange = value.X;
                vertScrollBar.SmallChange = value.Y;
            }
        }

        [Browsable(true)]
        [Category("Behavior")]
        [DefaultValue(typeof(Point), "100, 100")]
        public Point ScrollLargeChange
        {
            get
            {
                return new Point(horzScrollBar.LargeChange, vertScrollBar.LargeChange);
            }
            set
            {
                horzScrollBar.LargeChange = value.X;
                vertScrollBar.LargeChange = value.Y;
            }
        } 
        #endregion

        /// <summary>
        /// _initialization stays true across InitializeComponent, so the two bars it adds skip
        /// tracking in OnControlAdded; the final call sizes nothing and hides both bars.
        /// </summary>
        public AdvancedScrollablePanel()
        {
            _initialization = true;
            InitializeComponent();
            _initialization = false;
            UpdateScrollBars(Size, false, false);
        }

        #region overriden panel

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Bars are recalculated first, because a smaller range can clamp a bar Value; children
            // are then repositioned from their stored content positions.
            UpdateScrollablePanel();
            UpdateControlsPositions();
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            if (!_initialization)
            {
                // Converts the child's on-screen location to content coordinates; e.g. a child
                // placed at (10, 20) while scrolled to (0, 50) is stored as (10, 70).
                // Dictionary.Add throws if the same control is already tracked.
                Point scrollLocation = ScrollPosition;
                Point controlLocation = e.Control.Location;
                _controlsLocation.Add(e.Control, new Point(controlLocation.X + scrollLocation.X, controlLocation.Y + scrollLocation.Y));
                _controls.Add(e.Control);
                e.Control.LocationChanged += ControlLocationChanged;
                e.Control.SizeChanged += ControlSizeChanged;
                e.Control.VisibleChanged += ControlVisibleChanged;
                UpdateScrollablePanel();
            }
        }

        protected override void OnControlRemoved(ControlEventArgs e)
        {
            base.OnControlRemoved(e);
            // Runs without the _initialization check; removing an untracked control is a no-op for
            // both collections and for the handler unsubscriptions.
            _controlsLocation.Remove(e.Control);
            _controls.Remove(e.Control);
            e.Control.LocationChanged -= ControlLocationChanged;
            e.Control.SizeChanged -= ControlSizeChanged;
            e.Control.VisibleChanged -= ControlVisibleChanged;
            UpdateScrollablePanel();
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            // Positive delta scrolls up, otherwise down, by a fixed 20 pixels rather than
            // SmallChange; the vertical bar is preferred and the horizontal one is used only when
            // the vertical is hidden.
            if (IsAllowWheelScroll && ClientRectangle.Contains(e.Location))
            {
                if (e.Delta > 0)
                {
                    AdvancedScrollBarBase scroll = (vertScrollBar.Visible) ? (AdvancedScrollBarBase)vertScrollBar : horzScrollBar;
                    PerformScrollUp(scroll);
                }
                else
                {
                    AdvancedScrollBarBase scroll = (vertScrollBar.Visible) ? (AdvancedScrollBarBase)vertScrollBar : horzScrollBar;
                    PerformScrollDown(scroll);
                }
            }
            base.OnMouseWheel(e);
        }

        protected override void WndProc(ref Message m)
        {
            // Line-up and line-down requests for this message code step the vertical bar and are
            // consumed; any other request code falls through to base handling.
            if (m.Msg == 0x115)
            {
                IntPtr value = m.WParam;
                int number = value.ToInt32();

                #region seeking a number

                switch (number)
                {
                    case 0 /* SB_LINEUP */:
                        PerformScrollUp(vertScrollBar);
                        return;
                    case 1 /* SB_LINEDOWN */:
                        PerformScrollDown(vertScrollBar);
                        return;
                }
                #endregion
            }

            // The same two request codes on this message step the horizontal bar instead.
            if (m.Msg == 0x114)
            {
                IntPtr value = m.WParam;
                int number = value.ToInt32();

                switch (number)
                {
                    case 0 /* SB_LINEUP */:
                        PerformScrollUp(horzScrollBar);
                        return;
                    case 1 /* SB_LINEDOWN */:
                        PerformScrollDown(horzScrollBar);
                        return;
                }
            }

            base.WndProc(ref m);
        }

        #endregion

        #region private methods

        /// <summary>
        /// Entry point for all layout triggers: it resets the recursion depth and starts the pass
        /// assuming neither bar is shown.
        /// </summary>
        private void UpdateScrollablePanel()
        {
            if (_shieldLoop)
            {
                return;
            }
            _shieldLoop = true;
            {
                _recursiveShield = 0;
                UpdateScrollablePanel(false, false);
            }
            _shieldLoop = false;
        }

        /// <summary>
        /// Parameters are the assumed bar visibility: each assumed bar's thickness is added to the
        /// content size, and the needed bars are recomputed; if a result contradicts the
        /// assumption, the method recurses with the new one. E.g. 280x400 content in the default
        /// 289x348 panel: vertical needed, so recurse with width 294 &gt; 289, horizontal needed,
        /// recurse again with 294x414, both bars agree. Returns (size, horizontal, vertical).
        /// </summary>
        private Triple<Size, bool, bool> UpdateScrollablePanel(bool vertScrollBarVisible, bool horzScrollBarVisible)
        {
            Size controlsSize = CalcScrollableControlsSize();
            if (vertScrollBarVisible) controlsSize.Width += ScrollBarSize;
            if (horzScrollBarVisible) controlsSize.Height += ScrollBarHorSize;

            bool verticalScrollVisible = this.Height < controlsSize.Height, horizontalScrollVisible = (Width < controlsSize.Width);

            if (verticalScrollVisible != vertScrollBarVisible)
            {
                _recursiveShield++;
                {
                    var result = UpdateScrollablePanel(verticalScrollVisible, horizontalScrollVisible);
                    controlsSize = result.First;
                    horizontalScrollVisible = result.Second;
                    verticalScrollVisible = result.Third;
                }
                _recursiveShield--;
            }

            if (horizontalScrollVisible != horzScrollBarVisible)
            {
                _recursiveShield++;
                {
                    var result = UpdateScrollablePanel(verticalScrollVisible, horizontalScrollVisible);
                    controlsSize = result.First;
                    horizontalScrollVisible = result.Second;
                    verticalScrollVisible = result.Third;
                }
                _recursiveShield--;
            }

            // Only the outermost, non-recalculation pass raises ScrollBarsVisibleChanged, and only
            // when the result differs from the bars' current visibility. If a listener sets
            // IsNeedRecalculateLayout, the layout is recomputed from scratch before the bars are
            // applied.
            if (_recursiveShield == 0 && !_recalcShield)
            {
                if (IsVerticalScrollVisible != verticalScrollVisible || IsHorizontalScrollVisible != horizontalScrollVisible)
                {
                    ScrollPanelVisibleArgs args = new ScrollPanelVisibleArgs(horizontalScrollVisible, verticalScrollVisible);
                    OnScrollBarsVisibleChanged(args);
                    if (args.IsNeedRecalculateLayout)
                    {
                        _recalcShield = true;
                        {
                            var result = UpdateScrollablePanel(false, false);
                            controlsSize = result.First;
                            horizontalScrollVisible = result.Second;
                            verticalScrollVisible = result.Third;
                        }
                        _recalcShield = false;
                    }
                }
                UpdateScrollBars(controlsSize, verticalScrollVisible, horizontalScrollVisible);
            }

            return new Triple<Size, bool, bool>(controlsSize, horizontalScrollVisible, verticalScrollVisible);
        }

        /// <summary>
        /// maxSize is the content extent, including bar thickness added by the visibility pass.
        /// </summary>
        private void UpdateScrollBars(Size maxSize, bool vertScrollVisible, bool horzScrollVisible)
        {
            if (vertScrollVisible)
            {
                int scrollXPos = Width - ScrollBarSize;
                int scrollHeight = (horzScrollVisible) ? Height - ScrollBarSize : Height;

                // Ratio of content to viewport, e.g. 600 content in a 300-high panel gives 2.0 and
                // a Maximum of 300; ratios at or below 1 are replaced with 1.04.
                float trackersCount = (maxSize.Height) / ((float)Height);
                int scrollMax = maxSize.Height - Height;
                Rectangle vertScrollBarRect = new Rectangle(scrollXPos, 0, ScrollBarSize, scrollHeight);
                vertScrollBar.Minimum = 0;
                vertScrollBar.Maximum = scrollMax;
                vertScrollBar.TrackersCount = trackersCount <= 1 ? 1.04f : trackersCount;
                // Clamps the existing Value into the new range, which can shrink after a resize or
                // child removal.
                if (vertScrollBar.Value < 0)
                {
                    vertScrollBar.Value = 0;
                }
                else if (vertScrollBar.Value > vertScrollBar.Maximum)
                {
                    vertScrollBar.Value = vertScrollBar.Maximum;
                }
                vertScrollBar.Bounds = vertScrollBarRect;
                vertScrollBar.Invalidate();
                vertScrollBar.BringToFront();
            }

            if (horzScrollVisible)
            {
                // The horizontal bar's thickness and corner offset come from ScrollBarSize, the
                // vertical bar's width, not from ScrollBarHorSize.
                int scrollYPos = Height - ScrollBarSize;
                int scrollWidth = vertScrollVisible ? Width - ScrollBarSize : Width;
                float trackersCount = (maxSize.Width) / ((float)Width);
                int scrollMax = maxSize.Width - Width;
                Rectangle horzScrollBarRect = new Rectangle(0, scrollYPos, scrollWidth, ScrollBarSize);
                horzScrollBar.Minimum = 0;
                horzScrollBar.Maximum = scrollMax;
                horzScrollBar.TrackersCount = trackersCount <= 1 ? 1.04f : trackersCount;

                if (horzScrollBar.Value < 0)
                {
                    horzScrollBar.Value = 0;
                }
                else if (horzScrollBar.Value > horzScrollBar.Maximum)
                {
                    horzScrollBar.Value = horzScrollBar.Maximum;
                }
                horzScrollBar.Bounds = horzScrollBarRect;
                horzScrollBar.Invalidate();
                horzScrollBar.BringToFront();
            }

            // Captured before Visible is changed so that only a bar going from shown to hidden is
            // detected.
            bool dropVertScrollToMinimum = !vertScrollVisible && vertScrollBar.Visible;
            bool dropHorzScrollToMinimum = !horzScrollVisible && horzScrollBar.Visible;

            vertScrollBar.Visible = vertScrollVisible;
            horzScrollBar.Visible = horzScrollVisible;


            // Values are zeroed after hiding, so the axis returns to offset 0 and its children can
            // move back to their stored content positions.
            if (dropHorzScrollToMinimum) horzScrollBar.Value = 0;
            if (dropVertScrollToMinimum) vertScrollBar.Value = 0;
        }

        public bool IsVerticalScrollVisible
        {
            get
            {
                return vertScrollBar.Visible;
            }
        }

        public bool IsHorizontalScrollVisible
        {
            get
            {
                return horzScrollBar.Visible;
            }
        }

        /// <summary>
        /// Extent measured from the content origin over visible tracked children, using stored
        /// content positions; e.g. a 100x50 child stored at (10, 70) gives 110x120. With no visible
        /// children the result is Size.Empty, and no bars are shown.
        /// </summary>
        private Size CalcScrollableControlsSize()
        {
            Size maxSize = Size.Empty;

            foreach (Control ctrl in _controls)
            {
                if (!ctrl.Visible) continue;
                Rectangle r = ctrl.Bounds;
                r.Location = _controlsLocation[ctrl];

                maxSize.Width = Math.Max(r.Right, maxSize.Width);
                maxSize.Height = Math.Max(r.Bottom, maxSize.Height);
            }

            return maxSize;
        }

        #endregion

        #region events

        void ControlVisibleChanged(object sender, EventArgs e)
        {
            UpdateScrollablePanel();
        }

        /// <summary>
        /// Records a user or code move in content coordinates by adding the current scroll offset
        /// back to the new location.
        /// </summary>
        private void ControlLocationChanged(object sender, EventArgs e)
        {
            if (_scrollingInProcess) return;
            Control ctrl = (Control)sender;
            Point scrollLocation = ScrollPosition;

            _controlsLocation[ctrl] = new Point(ctrl.Left + scrollLocation.X, ctrl.Top + scrollLocation.Y);

            UpdateScrollablePanel();
        }

        private void ControlSizeChanged(object sender, EventArgs e)
        {
            UpdateScrollablePanel();
        }

        #endregion

        #region scrollbar events

        /// <summary>
        /// Compares each bar with its last seen value; the offset is used only to tell whether
        /// anything moved before repositioning children.
        /// </summary>
        private void ScrollBars_ValueChanged(object sender, EventArgs e)
        {
            Point offset = Point.Empty;
            // Must be set before UpdateControlsPositions so the LocationChanged events it triggers
            // are ignored.
            _scrollingInProcess = true;
            if (_horzScrollBarLastValue != horzScrollBar.Value)
            {
                offset.X = _horzScrollBarLastValue - horzScrollBar.Value;
                _horzScrollBarLastValue = horzScrollBar.Value;
            }

            if (_vertScrollBarLastValue != vertScrollBar.Value)
            {
                offset.Y = _vertScrollBarLastValue - vertScrollBar.Value;
                _vertScrollBarLastValue = vertScrollBar.Value;
            }

            if (offset != Point.Empty)
            {
                UpdateControlsPositions();
            }

            _scrollingInProcess = false;
        }
        #endregion

        /// <summary>
        /// Places every tracked child at its content position minus the current scroll offset, e.g.
        /// stored (10, 70) at scroll (0, 80) is shown at (10, -10); layout is suspended to batch
        /// the moves.
        /// </summary>
        private void UpdateControlsPositions()
        {
            SuspendLayout();

            Point scrollLocation = ScrollPosition;
            foreach (Control ctrl in _controls)
            {
                Point originalScrollableLocation = _controlsLocation[ctrl];

                ctrl.Location = new Point(originalScrollableLocation.X - scrollLocation.X, originalScrollableLocation.Y - scrollLocation.Y);
            }
            ResumeLayout(true);
        }

        /// <summary>
        /// Fixed 20-pixel steps; a hidden bar is ignored.
        /// </summary>
        private static void PerformScrollUp(AdvancedScrollBarBase scroll)
        {
            if (!scroll.Visible) return;
            PerformScrollTo(scroll, scroll.Value - 20);
        }
        private static void PerformScrollDown(AdvancedScrollBarBase scroll)
        {
            if (!scroll.Visible) return;
            PerformScrollTo(scroll, scroll.Value + 20);
        }

        /// <summary>
        /// Clamps the target into [0, Maximum] before assigning, so wheel and message steps never
        /// push a bar out of its range.
        /// </summary>
        private static void PerformScrollTo(AdvancedScrollBarBase scroll, int value)
        {
            if (!scroll.Visible) return;

            if (value < 0)
            {
                value = 0;
            }
            else if (value > scroll.Maximum)
            {
                value = scroll.Maximum;
            }
            scroll.Value = value;
        }

        /// <summary>
        /// Disposes the designer component container when it exists, then runs the base cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-style setup: creates both bars hidden, with 14-pixel thickness and step sizes
        /// 20 and 100, and wires their ValueChanged to ScrollBars_ValueChanged before adding them
        /// to the panel.
        /// </summary>
        private void InitializeComponent()
        {
            this.vertScrollBar = new AdvancedVScrollBar();
            this.horzScrollBar = new AdvancedHScrollBar();
            ((ISupportInitialize)(this.vertScrollBar)).BeginInit();
            ((ISupportInitialize)(this.horzScrollBar)).BeginInit();
            ((ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // vertScrollBar
            // 
            this.vertScrollBar.LargeChange = 100;
            this.vertScrollBar.Location = new Point(226, 112);
            this.vertScrollBar.Maximum = 100;
            this.vertScrollBar.MaximumSize = new Size(14, 10000);
            this.vertScrollBar.MinimumSize = new Size(14, 42);
            this.vertScrollBar.Name = "vertScrollBar";
            this.vertScrollBar.Size = new Size(14, 182);
            this.vertScrollBar.SkinControlType = ESkinControlType.ScrollVertical;
            this.vertScrollBar.SmallChange = 20;
            this.vertScrollBar.TabIndex = 0;
            this.vertScrollBar.TabStop = false;
            this.vertScrollBar.Text = "skinnedVerticalScrollbarSkin11";
            this.vertScrollBar.Visible = false;
            this.vertScrollBar.ValueChanged += new EventHandler(this.ScrollBars_ValueChanged);
            // 
            // horzScrollBar
            // 
            this.horzScrollBar.LargeChange = 100;
            this.horzScrollBar.Location = new Point(71, 216);
            this.horzScrollBar.Maximum = 100;
            this.horzScrollBar.MaximumSize = new Size(10000, 14);
            this.horzScrollBar.MinimumSize = new Size(42, 14);
            this.horzScrollBar.Name = "horzScrollBar";
            this.horzScrollBar.Size = new Size(172, 14);
            this.horzScrollBar.SkinControlType = ESkinControlType.ScrollHorizontal;
            this.horzScrollBar.SmallChange = 20;
            this.horzScrollBar.TabIndex = 1;
            this.horzScrollBar.TabStop = false;
            this.horzScrollBar.Text = "skinnedHorizontalScrollbarSkin11";
            this.horzScrollBar.Visible = false;
            this.horzScrollBar.ValueChanged += new EventHandler(this.ScrollBars_ValueChanged);
            // 
            // AdvancedScrollablePanel
            // 
            this.Controls.Add(this.horzScrollBar);
            this.Controls.Add(this.vertScrollBar);
            this.Name = "SkinnedScrollablePanel";
            this.Size = new Size(289, 348);
            ((ISupportInitialize)(this.vertScrollBar)).EndInit();
            ((ISupportInitialize)(this.horzScrollBar)).EndInit();
            ((ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);
        }

    }
}
