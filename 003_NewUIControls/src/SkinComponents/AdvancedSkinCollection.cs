using System.ComponentModel;
using System.Collections.Generic;
using NewHelpers.Logging;

namespace NewUIControls.SkinComponents
{
    /// <summary>
    /// Skin elements keyed by control name; entries can be registered as loader delegates that run
    /// on first request or in batches.
    /// </summary>
    public class AdvancedSkinCollection
    {
        private readonly Dictionary<string, AdvancedSkinControl> _skinElements = new Dictionary<string, AdvancedSkinControl>();
        private readonly Dictionary<string, LoadSkinPartMethod> _postponedElements = new Dictionary<string, LoadSkinPartMethod>();

        public Dictionary<string, AdvancedSkinControl> SkinElements
        {
            get { return this._skinElements; }
        }


        /// <summary>
        /// Some skin items are loaded diring application start to decrease start-up delay.
        /// This property returns True if some skin items are not loaded yet.
        /// </summary>
        [Browsable(false)]
        public bool HasPostponedItems
        {
            get { return (this._postponedElements.Count > 0); }
        }


        public delegate AdvancedSkinControl LoadSkinPartMethod();


        /// <summary>
        /// Loads skin items which are still in "Postpone" collection.
        /// </summary>
        /// <param name="count">How many items to load at a time</param>
        public void LoadPostponedItems(int count)
        {
            // Loads at most count items; zero or negative counts do nothing.
            int numCount=System.Math.Min(this._postponedElements.Count, count);
            if(numCount==0) return;

            // Keys are copied first because the dictionary is modified inside the loop.
            List<string> names=new List<string>(this._postponedElements.Keys);
            for(int i=0;i<numCount;i++)
            {
                // get skin name and method
                string name=names[i];

                // load part the way a single request does, which lets a loader register its own
                // result
                GetSkinElement(name);
                // remove from postpone list, also for a name that was loaded already
                this._postponedElements.Remove(name);
            }
        }


        public AdvancedSkinControl GetSkinElement(string controlName)
        {
            if(this._skinElements.ContainsKey(controlName))
            {
                return this._skinElements[controlName];
            }
            else if(this._postponedElements.ContainsKey(controlName))
            {
                // get Load method, indexed by controlName
                LoadSkinPartMethod loadPart=this._postponedElements[controlName];
                // The entry is removed before the loader runs, so a loader that requests the same
                // name gets null instead of recursing.
                this._postponedElements.Remove(controlName);
                AdvancedSkinControl newSkinElement=loadPart();
                // A loader may register its own result; the duplicate Add is skipped in that case.
                if(!this._skinElements.ContainsKey(controlName))
                {
                    // if not added by loadPart handler
                    this._skinElements.Add(controlName, newSkinElement);
                }
                return newSkinElement;
            }
            else
            {
                return null;
            }
        }

        public AdvancedSkinControl GetSkinElement(ESkinControlType controlName)
        {
            return GetSkinElement(controlName.ToString());
        }


        public void AddSkinElement(AdvancedSkinControl skinControlElement)
        {
            // Duplicate names are reported with a clear message only in debug mode; otherwise
            // Dictionary.Add still throws, but only against the same dictionary.
            if(LogWriter.IsDebugMode)
            {
                if(this._skinElements.ContainsKey(skinControlElement.ControlName) || this._postponedElements.ContainsKey(skinControlElement.ControlName))
                {
                    throw new System.ArgumentException(string.Format("Skin collection already has skin for control type '{0}'", skinControlElement.ControlName));
                }
            }
            this._skinElements.Add(skinControlElement.ControlName, skinControlElement);
        }


        public void AddSkinElement(ESkinControlType controlType, LoadSkinPartMethod loadMethod)
        {
            AddSkinElement(controlType.ToString(), loadMethod);
        }


        public void AddSkinElement(string controlName, LoadSkinPartMethod loadMethod)
        {
            if(LogWriter.IsDebugMode)
            {
                if(this._skinElements.ContainsKey(controlName) || this._postponedElements.ContainsKey(controlName))
                {
                    throw new System.ArgumentException(string.Format("Skin collection already has skin for control type '{0}'", controlName));
                }
            }
            // A name already loaded in _skinElements is not checked outside debug mode, so it can
            // also sit here and will never be loaded.
            this._postponedElements.Add(controlName, loadMethod);
        }

    }
}
