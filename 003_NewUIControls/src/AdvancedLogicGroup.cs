/*
 * Pushes one Enabled and one Visible value onto every control held in a list of items, limited to
 * the aspects chosen in LogicBehavior. Setting Enabled or Visible stores the value and then calls
 * ReApplyBehavior with the matching flag, which writes the group's current values to each item's
 * control. Between BeginInit and EndInit the flags are only accumulated in
 * _postponeRefreshSettings, and EndInit applies them in one pass. Items whose Control is null are
 * skipped, and changing LogicBehavior by itself writes nothing to the controls.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using NewUIControls.Design;
using System.ComponentModel;
using System.Drawing;

namespace NewUIControls
{
    /// <summary>
    /// Управляет доступностью и видимостью группы контролов
    /// </summary>
    [Designer(typeof(AdvancedLogicGroupDesigner))]
    [ToolboxBitmap(typeof (AdvancedLogicGroup), "AdvancedLogicGroup.bmp")]
    public class AdvancedLogicGroup : Component, ISupportInitialize, IControlable
    {
        /// <summary>
        /// Returned as is by LogicItems, so callers and the designer edit this very list; there is
        /// no setter.
        /// </summary>
        private readonly List<DesignerLogicItem> _logicItems = new List<DesignerLogicItem>();

        /// <summary>
        /// By default only visibility reaches the controls, so setting Enabled changes nothing on
        /// them until LogicBehavior includes ControlEnable.
        /// </summary>
        private ELogicBehavior _logicBehavior = ELogicBehavior.ControlVisible;
        private bool _enabled = true;
        private bool _visible = true;

        public AdvancedLogicGroup()
        {
            InitializeComponent();
        }

        public AdvancedLogicGroup(IContainer container)
        {
            // The container must be non-null, or this call throws; the component is registered
            // before its own components container is created.
            container.Add(this);
            InitializeComponent();
        }

        #region Private members

        /// <summary>
        /// An aspect is written only if it is both requested and allowed by LogicBehavior. Example:
        /// LogicBehavior = ControlVisible (2) and a call with ControlEnable (1) gives affectEnabled
        /// = (1&amp;1)!=0 &amp;&amp; (2&amp;1)!=0 = false, so nothing is written.
        /// </summary>
        private void ReApplyBehavior(ELogicBehavior currentSettings)
        {
            if (IsInit)
            {
                _postponeRefreshSettings |= currentSettings;
                return;
            }

            // The pending mask is cleared before the None check, so an EndInit with nothing
            // pending still leaves it reset.
            _postponeRefreshSettings = ELogicBehavior.None;

            if (currentSettings == ELogicBehavior.None)
                return;

            bool affectVisible = (currentSettings & ELogicBehavior.ControlVisible) != 0 && (LogicBehavior & ELogicBehavior.ControlVisible) != 0;
            bool affectEnabled = (currentSettings & ELogicBehavior.ControlEnable) != 0 && (LogicBehavior & ELogicBehavior.ControlEnable) != 0;

            // The current Enabled and Visible values are read here rather than passed in, so any
            // reapply writes the group's whole present state.
            foreach (var logicItem in LogicItems)
                if (logicItem.Control != null)
                {
                    if (affectEnabled)
                        logicItem.Control.Enabled = Enabled;
                    if (affectVisible)
                        logicItem.Control.Visible = Visible;
                }
        }

        #endregion

        #region Designer bound properties


        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Category("Advanced Behavior")]
        public List<DesignerLogicItem> LogicItems
        {
            get { return _logicItems; }
        }

        [DefaultValue(ELogicBehavior.ControlVisible)]
        [Category("Advanced Behavior")]
        public ELogicBehavior LogicBehavior
        {
            get { return _logicBehavior; }
            // No reapply here; a new mask takes effect on the next Enabled or Visible set, or on
            // EndInit.
            set { _logicBehavior = value; }
        }

        [Category("Advanced Behavior")]
        [DefaultValue(true)]
        public bool Enabled
        {
            get { return _enabled; }
            set
            {
                // The value is stored first because ReApplyBehavior reads it back through the
                // Enabled property.
                _enabled = value;
                ReApplyBehavior(ELogicBehavior.ControlEnable);
            }
        }

        [DefaultValue(true)]
        [Category("Advanced Behavior")]
        public bool Visible
        {
            get { return _visible; }
            set
            {
                _visible = value;
                ReApplyBehavior(ELogicBehavior.ControlVisible);
            }
        }

        #endregion

        #region Additional Properties

        [Browsable(false)]
        public bool IsInit { get { return _isInit; } }
        #endregion

        #region ISupportInitialize

        private bool _isInit;
        private ELogicBehavior _postponeRefreshSettings;

        public void BeginInit()
        {
            // A plain flag with no nesting count, so the first EndInit ends the init phase even
            // after several BeginInit calls.
            _isInit = true;
        }

        public void EndInit()
        {
            // The flag is cleared before the reapply, or ReApplyBehavior would postpone the work
            // again. Example: Enabled and Visible are both set during init, so pending = 1|2 = 3,
            // and both are applied here.
            _isInit = false;
            ReApplyBehavior(_postponeRefreshSettings);
        }

        #endregion

        #region Designer generated code

        private IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        #endregion

        #region Designer subtypes

        /// <summary>
        /// Flags values combine bitwise: ControlBoth (3) equals ControlEnable | ControlVisible.
        /// </summary>
        [Flags]
        [System.Serializable]
        public enum ELogicBehavior
        {
            None = 0x00,
            ControlEnable = 0x01,
            ControlVisible = 0x02,
            ControlBoth = 0x3
        }

        public class DesignerLogicItem
        {
            private Control _control;

            public DesignerLogicItem()
            {
            }

            public DesignerLogicItem(Control control)
                : this()
            {
                _control = control;

            }

            public Control Control
            {
                get { return _control; }
                set { _control = value; }
            }

            /// <summary>
            /// Shows the control's Name, with "; Text: " and its Text added when Text is non-empty,
            /// e.g. name okButton and text OK give "okButton; Text: OK". With no control it shows
            /// "Logic Item".
            /// </summary>
            public override string ToString()
            {
                if (_control != null)
                {
                    var text = _control.Name;
                    if (!string.IsNullOrEmpty(_control.Text))
                        text += "; Text: " + _control.Text;
                    return text;
                }
                return "Logic Item";
            }
        }
        #endregion
    }
}
