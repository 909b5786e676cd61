/*
 * Base for skin descriptions. Each subclass reports its control type, and ControlName falls back
 * to that type's name whenever no name, or an empty one, is set.
 */
using System;

namespace NewUIControls.SkinComponents {

    [Serializable]
    public abstract class AdvancedSkinControl {
        private string _skinControlName = String.Empty;
        protected abstract ESkinControlType ControlType { get; }

        public virtual string ControlName {
            get { return string.IsNullOrEmpty( _skinControlName ) ? ControlType.ToString() : _skinControlName; }
            set { _skinControlName = value; }
        }
    }
}
