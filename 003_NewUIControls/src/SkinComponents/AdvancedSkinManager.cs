/*
 * Walks a tree of controls and tool strip items and, for every IAdvancedControl it finds, asks a
 * skin provider for a matching element and passes it to that control's ApplySkin. The provider is
 * this instance's SkinProvider, or the static DefaultSkinProvider when that is null. Provider
 * change events and EndInit rerun the whole walk through ForceApplySkin. During the walk,
 * containers and tool strips are hooked so that controls and items added later are skinned as they
 * arrive. The containerControls table keeps each hook single and lets Dispose remove them. A
 * static registry maps theme keys to providers that LoadThemeMethod loads on demand.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Design;
using System.Security.Permissions;
using NewUIControls.Design;
using System.Collections;
using NewUIControls.Skin;
using NewUIControls.SkinCommon;

namespace NewUIControls.SkinComponents
{
    [Designer(typeof(AdvancedSkinManagerDesigner))]
    [ToolboxBitmap(typeof(AdvancedSkinManager), "AdvancedSkinManager.bmp")]
    public class AdvancedSkinManager : Component, ISupportInitialize, IExtenderProvider
    {
        static IAdvancedSkinCollectionProvider _defaultSkinProvider = new BaseSkinProvider();
        /// <summary>
        /// The shared manager behind the static ApplySkinForItem helpers; it starts with no
        /// ContainerControl.
        /// </summary>
        static readonly AdvancedSkinManager _defaultSkinManager = new AdvancedSkinManager();

        /// <summary>
        /// Maps a theme key to its provider; a null value means the key is registered but no
        /// provider is stored for it.
        /// </summary>
        static readonly Dictionary<String, IAdvancedSkinCollectionProvider> _providers = new Dictionary<string, IAdvancedSkinCollectionProvider>();

        public delegate IAdvancedSkinCollectionProvider LoadThemeDelegate(string themeGuid);

        /// <summary>
        /// GetTheme calls this to build the provider for a theme key; if it is null when GetTheme
        /// calls it, NullReferenceException is thrown.
        /// </summary>
        public static LoadThemeDelegate LoadThemeMethod;
        public static bool IsAllowCaching;
        /// <summary>
        /// Запретить кастомных провайдеров. Например, если необходимо внедрить скин в уже анаксированную программу.
        /// </summary>
        public static bool IsBlockCustomProviders;

        bool _isProvideSkin = true;
        bool _isInit, _isSuspendWork;

        IAdvancedSkinCollectionProvider _skinProvider;
        /// <summary>
        /// Used as a set. The keys are the controls and tool strips this manager has hooked, and
        /// every value is true.
        /// </summary>
        readonly Hashtable containerControls;
        ContainerControl parentControl;
        private IContainer components;

        public AdvancedSkinManager()
        {
            InitializeComponent();

            containerControls = new Hashtable();
        }

        public AdvancedSkinManager(ContainerControl parentControl)
            : this()
        {
            // The field is assigned directly, bypassing the ContainerControl setter, so no skin is
            // applied at construction.
            this.parentControl = parentControl;
        }

        public AdvancedSkinManager(IContainer container)
            : this()
        {
            container.Add(this);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null) components.Dispose();
                // Provider events are detached, so a disposed manager no longer reacts to skin
                // changes.
                if (_skinProvider != null) UnsubscribeOnEvents();

                foreach (object key in containerControls.Keys)
                {
                    // ToolStrip is tested first because a ToolStrip is also a Control, but it was
                    // hooked through ItemAdded and ItemRemoved rather than ControlAdded and
                    // ControlRemoved.
                    if (key is ToolStrip) UnsubscribeOnToolStripEvents((ToolStrip)key);
                    else if (key is Control) UnsubscribeOnEvents((Control)key);
                }

                containerControls.Clear();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        #region VisualManager Static Functions
        public static void ApplySkinForItem(Control item)
        {
            _defaultSkinManager.ApplySkinForControl(item);
        }

        public static void ApplySkinForItem(Control item, IAdvancedSkinCollectionProvider provider)
        {
            // The provider is set on the shared manager only for this call and then reset to null,
            // after which that manager uses DefaultSkinProvider. Each assignment also runs
            // ForceApplySkin. With IsBlockCustomProviders set, the assignment is ignored and the
            // default provider is used.
            _defaultSkinManager.SkinProvider = provider;
            ApplySkinForItem(item);

            _defaultSkinManager.SkinProvider = null;
        }
        #endregion

        #region VisualManager Static Properties

        public static IAdvancedSkinCollectionProvider DefaultSkinProvider
        {
            get { return _defaultSkinProvider; }
            set
            {
                // GlobalCache is cleared on every assignment, even when the same provider is set
                // again.
                GlobalCache.Clear();
                _defaultSkinProvider = value;
            }
        }
        public static AdvancedSkinManager DefaultSkinManager
        {
            get { return _defaultSkinManager; }
        }
        #endregion

        #region VisualManager Public Static Functions
        /// <summary>
        /// Именяет список доступных тем
        /// </summary>
        /// <param name="avaliableThemesGuids">Список доступных тем</param>
        public static void AddThemesInfo(String[] avaliableThemesGuids)
        {
            // Replaces the whole list, dropping earlier keys and any stored providers. A key
            // repeated in the array makes Dictionary.Add throw ArgumentException after the keys
            // before it have been added.
            _providers.Clear();

            foreach (string themesGuid in avaliableThemesGuids)
            {
                _providers.Add(themesGuid, null);
            }
        }
        /// <summary>
        /// Получает тему из указанного маркера
        /// </summary>
        /// <param name="currentGuid">Guid темы</param>
        /// <returns>Экземпляр темы</returns>
        public static IAdvancedSkinCollectionProvider GetTheme(string currentGuid)
        {
            // Only keys registered through AddThemesInfo are accepted; any other key throws
            // ArgumentException.
            if (!_providers.ContainsKey(currentGuid))
            {
                throw new ArgumentException(String.Format("Theme '{0}' is not exist in list", currentGuid));
            }

            IAdvancedSkinCollectionProvider provider;

            if (IsAllowCaching)
            {
                // With caching on, the first call loads and stores the provider and later calls
                // return the stored one. A null result from LoadThemeMethod is stored as null, so
                // the next call loads again.
                if (_providers[currentGuid] != null) return _providers[currentGuid];

                provider = LoadThemeMethod(currentGuid);
                _providers[currentGuid] = provider;
            }
            else
            {
                // Without caching, every call loads a fresh provider and the registry is left
                // untouched.
                provider = LoadThemeMethod(currentGuid);
            }

            return provider;
        }
        #endregion

        #region VisualManager Public Properties
        [DefaultValue(null)]
        [Category("Advanced")]
        [Browsable(true)]
        public ContainerControl ContainerControl
        {
            [UIPermission(SecurityAction.LinkDemand, Window = UIPermissionWindow.AllWindows)]
            [UIPermission(SecurityAction.InheritanceDemand, Window = UIPermissionWindow.AllWindows)]
            get { return parentControl; }
            set
            {
                // Skins are reapplied only when the reference changes to a non-null container.
                // Setting null detaches the container but leaves already skinned controls as they
                // are.
                if (!ReferenceEquals(parentControl, value))
                {
                    parentControl = value;

                    if (parentControl != null)
                    {
                        ForceApplySkin();
                    }
                }
            }
        }
        [DefaultValue(true)]
        [Category("Advanced")]
        [Browsable(true)]
        public bool IsProvideSkin
        {
            get { return _isProvideSkin; }
            set { _isProvideSkin = value; }
        }
        [Browsable(true)]
        [DefaultValue(null)]
        [Category("Advanced")]
        public IAdvancedSkinCollectionProvider SkinProvider
        {
            get { return _skinProvider; }
            set
            {
                // With IsBlockCustomProviders on, the new value is dropped and the current
                // provider kept, yet skins are still reapplied below.
                if (!IsBlockCustomProviders)
                {
                    // The old provider is detached before it is replaced, so its events no longer
                    // reach this manager.
                    if (_skinProvider != null)
                    {
                        UnsubscribeOnEvents();
                    }

                    _skinProvider = value;

                    if (_skinProvider != null)
                    {
                        SubscribeOnEvents();
                    }
                }

                ForceApplySkin();
            }
        }

        private void SubscribeOnEvents()
        {
            _skinProvider.SkinCollectionChanged += skinProvider_OnSkinCollectionChanged;
            _skinProvider.IsReadyChanged += skinProvider_OnIsReadyChanged;
        }

        private void UnsubscribeOnEvents()
        {
            _skinProvider.SkinCollectionChanged -= skinProvider_OnSkinCollectionChanged;
            _skinProvider.IsReadyChanged -= skinProvider_OnIsReadyChanged;
        }

        #endregion

        #region VisualManager Public Functions
        public virtual void ForceApplySkin()
        {
            // The container walk is skipped while initializing or suspended, or when IsProvideSkin
            // is off.
            if (parentControl != null && _isProvideSkin && !IsInit)
            {
                ApplySkinForControl(parentControl);
            }

            // Every strip in ExistContextMenuStrips is walked too, even when the container walk
            // above was skipped. IsInit and IsProvideSkin are still checked further down.
            foreach (AdvancedMenuStrip.AdvancedContextMenuStrip item in AdvancedMenuStrip.AdvancedContextMenuStrip.ExistContextMenuStrips)
            {
                ApplySkinForControl(item);
            }
        }
        public void ApplySkinForControl(Control curControl)
        {
            // Each control is skinned, hooked if it is a container, and then its children are
            // walked depth-first. Tool strip items come last, since they are components and not
            // part of Controls.
            if (!IsInit)
            {
                CheckAndSetSkinForComponent(curControl);
                CheckEventSubscribes(curControl);

                foreach (Control childControl in curControl.Controls)
                {
                    ApplySkinForControl(childControl);
                }

                if (curControl is ToolStrip) ApplySkinForToolStrip(curControl);
            }
        }

        void ApplySkinForToolStrip(IComponent toolItem)
        {
            CheckAndSetSkinForComponent(toolItem);
            CheckToolStripSubscribes(toolItem); 

            // Recursion follows both the Items of a ToolStrip and the DropDownItems of a drop-down
            // item, so nested submenus are reached at any depth.
            if (toolItem is ToolStrip)
            {
                foreach (ToolStripItem childItem in (toolItem as ToolStrip).Items)
                {
                    ApplySkinForToolStrip(childItem);
                }
            }

            if (toolItem is ToolStripItem)
            {
                ToolStripDropDownItem childItem = toolItem as ToolStripDropDownItem;

                if (childItem != null)
                {
                    foreach (ToolStripItem dropDownItem in childItem.DropDownItems)
                    {
                        ApplySkinForToolStrip(dropDownItem);
                    }
                }
            }
        }

        private void CheckToolStripSubscribes(IComponent toolItem)
        {
            ToolStrip ts = toolItem as ToolStrip;

            // Only ToolStrip instances are hooked; other items pass through. The set check keeps a
            // strip from being hooked twice, which would run the ItemAdded handler twice per added
            // item.
            if (ts != null && !containerControls.Contains(toolItem))
            {
                containerControls[toolItem] = true;
                SubscribeOnToolStripEvents(ts);
            }
        }

        private void SubscribeOnToolStripEvents(ToolStrip curToolStrip)
        {
            curToolStrip.ItemAdded += ToolStrip_OnItemAdded;
            curToolStrip.ItemRemoved += ToolStrip_OnItemRemoved;
        }

        private void UnsubscribeOnToolStripEvents(ToolStrip curToolStrip)
        {
            curToolStrip.ItemAdded -= ToolStrip_OnItemAdded;
            curToolStrip.ItemRemoved -= ToolStrip_OnItemRemoved;
        }

        void ToolStrip_OnItemRemoved(object sender, ToolStripItemEventArgs e)
        {
            if (containerControls.Contains(e.Item))
            {
                containerControls.Remove(e.Item);
            }
        }

        void ToolStrip_OnItemAdded(object sender, ToolStripItemEventArgs e)
        {
            // Only the added item itself is skinned; its DropDownItems are not walked here.
            CheckToolStripSubscribes(e.Item);

            CheckAndSetSkinForComponent(e.Item);
        }

        private void CheckEventSubscribes(Control curControl)
        {
            // Only ContainerControl, Panel and GroupBox are watched for new children; other
            // controls are skinned but not hooked.
            if (curControl is ContainerControl || curControl is Panel || curControl is GroupBox)
            {
                if (!containerControls.Contains(curControl))
                {
                    containerControls[curControl] = true;
                    SubscribeOnEvents(curControl);
                }
            }
        }

        private void SubscribeOnEvents(Control curContainer)
        {
            curContainer.ControlAdded += Container_OnControlAdded;
            curContainer.ControlRemoved += Container_OnControlRemoved;
        }

        private void UnsubscribeOnEvents(Control curContainer)
        {
            curContainer.ControlAdded -= Container_OnControlAdded;
            curContainer.ControlRemoved -= Container_OnControlRemoved;
        }

        void Container_OnControlRemoved(object sender, ControlEventArgs e)
        {
            // The control is unhooked and dropped from the set, so if it is added back somewhere,
            // CheckEventSubscribes hooks it again.
            if (containerControls.Contains(e.Control))
            {
                containerControls.Remove(e.Control);
                UnsubscribeOnEvents(e.Control);
            }
        }

        void Container_OnControlAdded(object sender, ControlEventArgs e)
        {
            // The new control is hooked before its subtree is walked. ApplySkinForControl repeats
            // the hook check, which the set turns into a no-op.
            CheckEventSubscribes(e.Control);
            ApplySkinForControl(e.Control);
        }

        public virtual bool ContainsSkinPart(ESkinControlType skinControlType)
        {
            // The enum name is used as the key, so ESkinControlType.Picture is looked up as
            // "Picture".
            return ContainsSkinPart(skinControlType.ToString());
        }

        public virtual bool ContainsSkinPart(string skinControlType)
        {
            IAdvancedSkinCollectionProvider provider = GetCurrentSkinProvider();

            // False when no provider is available, when the provider is not ready, or when its
            // collection has no element for that key.
            return provider != null && provider.IsReady && provider.SkinCollection.GetSkinElement(skinControlType) != null;
        }

        protected virtual bool CheckAndSetSkinForComponent(IComponent component)
        {
            // With IsProvideSkin off nothing is skinned, although the callers still walk and hook
            // controls.
            return _isProvideSkin && SetSkinForComponent(component);
        }

        #region IExtenderProvider Members

        public virtual bool SetSkinForComponent(IComponent component)
        {
            if (IsInit) return false;

            bool isSuccess = false;

            IAdvancedSkinCollectionProvider skinProvider = GetCurrentSkinProvider();

            if (skinProvider != null && skinProvider.IsReady)
            {
                IAdvancedControl editor = component as IAdvancedControl;

                if (editor != null && editor.IsSkinAllowed)
                {
                    AdvancedSkinControl skinElement = null;

                    ESkinControlType skinControlType = editor.SkinControlType;
                    string customSkinControlType = editor.CustomSkinControlType;

                    // A non-empty custom type is tried first. If the provider has no element for
                    // it, the lookup falls back to the enum type, for example Picture.
                    if (!String.IsNullOrEmpty(customSkinControlType))
                    {
                        skinElement = skinProvider.GetSkinElement(customSkinControlType, editor);
                    }

                    if (skinElement == null)
                    {
                        skinElement = skinProvider.GetSkinElement(skinControlType, editor);
                    }

                    // True only when an element was found and handed to ApplySkin. Init or
                    // suspend, no ready provider, a component that is not an IAdvancedControl, or
                    // IsSkinAllowed being false all give false.
                    isSuccess = (skinElement != null);

                    if (isSuccess)
                    {
                        editor.ApplySkin(skinElement);
                    }

                    return isSuccess;
                }
            }
            return isSuccess;
        }

        #endregion

        public IAdvancedSkinCollectionProvider GetCurrentSkinProvider()
        {
            IAdvancedSkinCollectionProvider currentSkinProvider = _skinProvider;
            // The instance provider takes priority, and the static default is used only when it is
            // null. The result is null when both are null.
            if (_skinProvider == null && _defaultSkinProvider != null)
            {
                currentSkinProvider = _defaultSkinProvider;
            }
            return currentSkinProvider;
        }

        public virtual bool SetSkinForControl(Control control)
        {
            return SetSkinForComponent(control);
        }

        /// <summary>
        /// Both provider events reapply skins across the container and the context menu strips.
        /// </summary>
        void skinProvider_OnSkinCollectionChanged(object sender, EventArgs e)
        {
            ForceApplySkin();
        }

        void skinProvider_OnIsReadyChanged(object sender, EventArgs e)
        {
            ForceApplySkin();
        }

        public bool CanExtend(object extendee)
        {
            // Every Control can be extended; all other objects cannot.
            if (extendee is Control) return true;
            return false;
        }
        #endregion

        #region VisualManager Public Performance Helper Functions
        public void SuspendWork()
        {
            _isSuspendWork = true;
        }

        public void ResumeWork()
        {
            // Only clears the flag. Controls passed over while suspended stay unskinned until
            // ForceApplySkin or EndInit runs.
            _isSuspendWork = false;
        }

        public bool IsSuspendWork
        { get { return _isSuspendWork; } }

        #endregion


        #region ISupportInitialize Members

        public void BeginInit()
        {
            _isInit = true;
        }

        public void EndInit()
        {
            // Clears the init flag and reapplies skins. If SuspendWork is still in effect, IsInit
            // stays true and ForceApplySkin skins nothing.
            _isInit = false;
            ForceApplySkin();
        }
        [Browsable(false)]
        public bool IsInit
        {
            // True between BeginInit and EndInit or while suspended. ApplySkinForControl and
            // SetSkinForComponent both skip their work while it holds.
            get { return _isInit || _isSuspendWork; }
        }
        #endregion
    }
}
