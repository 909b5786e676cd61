/*
 * Manages a set of tabs as a non-visual component, where each tab can pair a trigger button with a
 * control and an alternative item. A button click goes from the tab item to its parent's
 * SetSelectedTab, then to the SelectedIndex setter. That setter lets SelectedIndexChanging
 * handlers cancel the change, stores the index, and runs ProvideBehavior. ProvideBehavior shows
 * the selected tab's content, hides the rest, marks the buttons, and raises state events on the
 * component and on each tab. BeginInit and EndInit turn off index validation and behavior, then
 * apply the stored selection once.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;


namespace NewUIControls
{
    public class AdvancedTabBase : Component, ISupportInitialize
    {
        /// <summary>
        /// A single tab entry. Its Parent is set by the owning component when the item is added to
        /// Tabs, and its trigger button's clicks are routed through that parent.
        /// </summary>
        public class TabItemBase
        {
            #region Events

            [Category("Events")]
            public event EventHandler<TabItemEventArgs> TabSelected;

            [Category("Events")]
            public event EventHandler<TabItemEventArgs> TabDeselected;

            #endregion

            internal void InvokeTabSelected(TabItemEventArgs e)
            {
                // Copying the delegate to a local first means that an unsubscription made between
                // the null check and the call cannot leave a null delegate to invoke.
                EventHandler<TabItemEventArgs> tabSelected = TabSelected;
                if(tabSelected != null)
                    tabSelected(this, e);
            }

            internal void InvokeTabDeselected(TabItemEventArgs e)
            {
                EventHandler<TabItemEventArgs> tabDeselected = TabDeselected;
                if (tabDeselected != null)
                    tabDeselected(this, e);
            }

            ~TabItemBase()
            {
                _parent = null;
            }

            private string _name;
            private AdvancedButton _triggerButton;
            private Control _item;
            private IControlable _alternativeItem;
            private AdvancedTabBase _parent;

            [Browsable(false)]
            internal AdvancedTabBase Parent
            {
                get { return _parent; }
                set { _parent = value; }
            }

            [Category("Settings"), Description("Name is used for selecting active tab by item"), DefaultValue("")]
            public string Name
            {
                get { return _name; }
                set { _name = value; }
            }

            [Category("Settings"), DefaultValue(null)]
            public AdvancedButton TriggerButton
            {
                get { return _triggerButton; }
                set 
                {
                    // Moves the click handler from the previous button to the new one; assigning
                    // null only detaches the old one.
                    if(_triggerButton != null && _triggerButton != value)
                        _triggerButton.Click -= TriggerButtonOnClick;
                    _triggerButton = value;
                    if(_triggerButton != null)
                        _triggerButton.Click += TriggerButtonOnClick;
                }
            }

            [Category("Settings"), DefaultValue(null)]
            public Control Item
            {
                get { return _item; }
                set { _item = value; }
            }

            [Category("Settings"), DefaultValue(null)]
            public IControlable AlternativeItem
            {
                get { return _alternativeItem; }
                set { _alternativeItem = value; }
            }

            private void TriggerButtonOnClick(object sender, EventArgs e)
            {
                // Clicks do nothing when the tab is not in a component or when FreezeBehavior is
                // on; selecting by name or by index is not affected by FreezeBehavior.
                AdvancedTabBase parent = Parent;
                if(parent != null && !parent.FreezeBehavior)
                    parent.SetSelectedTab(this);
            }

            #region Overrides of Object

            /// <summary>
            /// Returns a string that represents the current object.
            /// </summary>
            /// <returns>
            /// A string that represents the current object.
            /// </returns>
            public override string ToString()
            {
                if(!String.IsNullOrEmpty(Name))
                    return Name;

                AdvancedTabBase parent = Parent;
                // An unnamed tab at index 2 of its parent shows as "Tab Item #2".
                if(parent != null)
                    return "Tab Item #" + parent.Tabs.IndexOf(this).ToString();

                return "Undefined Tab Item";
            }

            #endregion
        }

        /// <summary>
        /// Based on CancelEventArgs so that SelectedIndexChanging handlers can veto a change by
        /// setting Cancel.
        /// </summary>
        public class TabSelectedEventArgs : CancelEventArgs
        {
            private readonly int _oldIndex;
            private readonly int _newIndex;

            public TabSelectedEventArgs(int oldIndex, int newIndex)
            {
                _oldIndex = oldIndex;
                _newIndex = newIndex;
            }

            public int OldIndex
            {
                get { return _oldIndex; }
            }

            public int NewIndex
            {
                get { return _newIndex; }
            }
        }

        public class TabItemEventArgs : EventArgs
        {
            private readonly TabItemBase _tabItem;
            private readonly bool _selected;

            public TabItemEventArgs(TabItemBase tabItem, bool selected)
            {
                _tabItem = tabItem;
                _selected = selected;
            }

            public TabItemBase TabItem
            {
                get { return _tabItem; }
            }

            public bool Selected
            {
                get { return _selected; }
            }
        }

        /// <summary>
        /// The tab list; its ListChanged handler assigns parents to added items and resets the
        /// selection when items are removed or the list is reset.
        /// </summary>
        private BindingList<TabItemBase> _tabs;
        /// <summary>
        /// Only blocks selection by trigger-button clicks.
        /// </summary>
        private bool _freezeBehavior;
        /// <summary>
        /// When true, every assignment to SelectedIndex is ignored silently: no events are raised
        /// and no exception is thrown.
        /// </summary>
        private bool _freezeSelectedIndex;

        #region Events

        [Category("Events")]
        public event EventHandler<TabItemEventArgs> TabItemStateChanged;

        [Category("Events")]
        public event EventHandler<TabSelectedEventArgs> SelectedIndexChanging;

        [Category("Events")]
        public event EventHandler<TabSelectedEventArgs> SelectedIndexChanged;

        private void OnTabItemStateChanged(TabItemEventArgs args)
        {
            var tabItemStateChanged = TabItemStateChanged;
            if (tabItemStateChanged != null)
                tabItemStateChanged(this, args);
        }

        private void OnSelectedIndexChanged(TabSelectedEventArgs args)
        {
            var selectedIndexChanged = SelectedIndexChanged;
            if (selectedIndexChanged != null)
                selectedIndexChanged(this, args);
        }

        private void OnSelectedIndexChanging(TabSelectedEventArgs args)
        {
            var selectedIndexChanging = SelectedIndexChanging;
            if(selectedIndexChanging != null)
                selectedIndexChanging(this, args);
        }

        #endregion

        public void ProvideBehavior()
        {
            // Does nothing during initialisation; EndInit calls this method again to apply the
            // state.
            if (!_isInit)
            {
                TabItemBase selectedItem = null;
                // Every tab other than the selected one is processed first and the selected tab
                // last. Its events therefore follow all deselection events, and if two tabs share
                // a control, that control ends up visible.
                for(int i = 0; i < _tabs.Count; i++)
                {
                    TabItemBase curItem = _tabs[i];
                    bool selected = i == SelectedIndex;
                    if(!selected)
                        ProcessBehaviorForTab(curItem, false);
                    else
                        selectedItem = curItem;
                }
                if(selectedItem != null)
                    ProcessBehaviorForTab(selectedItem, true);
            }            
        }

        /// <summary>
        /// Sets visibility and button state, then raises the component-wide event before the tab's
        /// own Selected or Deselected event, with the same arguments object for both.
        /// </summary>
        private void ProcessBehaviorForTab(TabItemBase curItem, bool selected)
        {
            if(curItem.Item != null)
                curItem.Item.Visible = selected;
            if(curItem.AlternativeItem != null)
                curItem.AlternativeItem.Visible = selected;
            if(curItem.TriggerButton != null)
                curItem.TriggerButton.Selected = selected;

            TabItemEventArgs e = new TabItemEventArgs(curItem, selected);
            OnTabItemStateChanged(e);

            if(selected)
                curItem.InvokeTabSelected(e);
            else
                curItem.InvokeTabDeselected(e);
        }

        /// <summary>
        /// Matches by reference, so a tab that is not in the list leaves the selection unchanged.
        /// </summary>
        internal void SetSelectedTab(TabItemBase tab)
        {
            for(int i = 0; i < _tabs.Count; i++)
                if(ReferenceEquals(_tabs[i], tab))
                {
                    SelectedIndex = i;
                    return;
                }
        }

        public bool SetSelectedTabByName(string name)
        {
            // The first tab whose name matches case-sensitively is chosen. The result is true
            // whenever a name matched, even if the change was then frozen or cancelled.
            bool result = false;
            for(int i = 0; i < _tabs.Count; i++)
                if(String.Equals(_tabs[i].Name, name))
                {
                    SelectedIndex = i;
                    result = true;
                    break;
                }

            return result;
        }

        public TabItemBase GetTabByName(string name)
        {
            TabItemBase result = null;
            for(int i = 0; i < _tabs.Count; i++)
                if(String.Equals(_tabs[i].Name, name))
                {
                    result = _tabs[i];
                    break;
                }
            return result;
        }

        private bool CheckSelectedIndexForValidValue(int curIndex)
        {
            bool result = true;
            // Valid values run from -1, meaning no selection, to Count - 1; with no tabs only -1
            // passes.
            if (curIndex < -1 || curIndex >= _tabs.Count)
                result = false;
            return result;
        }

        [Category("Advanced")]
        [Browsable(true)]
        [DefaultValue(false)]
        public bool FreezeSelectedIndex
        {
            get { return _freezeSelectedIndex; }
            set { _freezeSelectedIndex = value; }
        }

        [Category("Advanced")]
        [Browsable(true)]
        [DefaultValue(false)]
        public bool FreezeBehavior
        {
            get { return _freezeBehavior; }
            set 
            { 
                _freezeBehavior = value;
            }
        }

        private int _selectedIndex=-1;
        [Category("Advanced")]
        [Browsable(true)]
        [DefaultValue(-1)]
        public int SelectedIndex
        {
            get { return _selectedIndex; }
            set 
            {
                if(FreezeSelectedIndex) return;
                
                // Validation is skipped during initialisation so the designer can set the index
                // before the tabs are added.
                if(!_isInit && !CheckSelectedIndexForValidValue(value))
                    throw new ArgumentOutOfRangeException("value", "SelectedIndex should be greater or equal than zero and less than count of Tabs");

                // Setting the current value again still raises both events and reapplies the
                // behavior.
                TabSelectedEventArgs e = new TabSelectedEventArgs(_selectedIndex, value);
                OnSelectedIndexChanging(e);
                // A cancelled change leaves the index and all tab visibility untouched.
                if(!e.Cancel)
                {
                    _selectedIndex = value;
                    ProvideBehavior();
                    // A new arguments object is passed so that a Cancel flag set by
                    // SelectedIndexChanging handlers is not carried into SelectedIndexChanged.
                    OnSelectedIndexChanged(new TabSelectedEventArgs(e.OldIndex, e.NewIndex));
                }

            }
        }

        [Category("Advanced")]
        [Browsable(true)]
        public string SelectedItemName
        {
            get
            {
                TabItemBase selectedItem = SelectedItem;
                if(selectedItem != null)
                    return selectedItem.Name;
                return String.Empty;
            }
        }

        [Category("Advanced")]
        [Browsable(true)]
        public TabItemBase SelectedItem
        {
            get
            {
                // Returns null when there are no tabs or nothing is selected.
                return _tabs.Count == 0 || SelectedIndex < 0 ? null : _tabs[SelectedIndex];
            }
        }

        [Category("Advanced")]
        [Browsable(true)]        
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Content)]
        [NotifyParentProperty(true)]
        public BindingList<TabItemBase> Tabs
        {
            get { return _tabs; }
            set 
            { 
                _tabs = value; 
            }
        }

        public AdvancedTabBase()
        {
            _tabs = new BindingList<TabItemBase>();
            _tabs.RaiseListChangedEvents = true;
            // The handler keeps Parent links and the selected index consistent as the list
            // changes.
            _tabs.ListChanged += TabsOnListChanged;
        }

        private void TabsOnListChanged(Object sender, ListChangedEventArgs e)
        {
            if (e.ListChangedType == ListChangedType.ItemAdded && e.NewIndex >= 0 && e.NewIndex < _tabs.Count)
            {
                // Links the new item back to this component so its trigger button can select it.
                _tabs[e.NewIndex].Parent = this;
            }

            // Selection resets to none when a removal leaves the stored index past the end or the
            // list is reset; removing other tabs keeps the stored index even if it now points elsewhere.
            if(e.ListChangedType == ListChangedType.ItemDeleted && (_tabs.Count == 0 || _selectedIndex >= _tabs.Count))
                _selectedIndex = -1;

            if(e.ListChangedType == ListChangedType.Reset)
                _selectedIndex = -1;
        }

        #region ISupportInitialize Members
        private bool _isInit;

        /// <summary>
        /// Until EndInit, SelectedIndex accepts any value and ProvideBehavior does nothing.
        /// </summary>
        public void BeginInit()
        {
            _isInit = true;
        }

        public void EndInit()
        {
            _isInit = false;
            // Applies visibility and button state for whatever index was stored during
            // initialisation.
            ProvideBehavior();
        }

        #endregion
    }
}
