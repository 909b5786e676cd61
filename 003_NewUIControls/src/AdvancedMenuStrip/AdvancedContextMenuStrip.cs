/*
 * Provides a context menu strip that draws itself with an AdvancedMenuRenderer by default and
 * whose renderer a skin can replace. Every instance adds itself to a shared static list when it is
 * built and is removed from it on Dispose or in its finalizer, so other code in the assembly can
 * reach all live context menus through ExistContextMenuStrips.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using NewUIControls.SkinComponents;

namespace NewUIControls.AdvancedMenuStrip
{
    public class  AdvancedContextMenuStrip : ContextMenuStrip, IAdvancedControl
   {
       private string _customSkinControlType = String.Empty;
       private ESkinControlType _skinControlType = ESkinControlType.MenuContextStrip;
       private bool _isSkinAllowed = true;

       /// <summary>
       /// Registry of created strips, shared by the whole assembly. The constructor adds each
       /// instance once, and disposal removes it.
       /// </summary>
       internal static readonly List<AdvancedContextMenuStrip> ExistContextMenuStrips = new List<AdvancedContextMenuStrip>();

       public AdvancedContextMenuStrip()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            // Replaces the default renderer until ApplySkin installs the skin's renderer.
            Renderer = new AdvancedMenuRenderer();
            // The Contains check keeps the list free of duplicates.
            if (!ExistContextMenuStrips.Contains(this))
                ExistContextMenuStrips.Add(this);
        }

        ~AdvancedContextMenuStrip()
        {
            if (ExistContextMenuStrips.Contains(this))
                ExistContextMenuStrips.Remove(this);
        }

        protected override void CreateHandle()
        {
            base.CreateHandle();
        }

        protected override void Dispose(bool disposing)
        {
            // Removal happens only on explicit disposal, not when called from a finalizer.
            if (disposing)
                ExistContextMenuStrips.Remove(this);
            base.Dispose(disposing);
        }

       #region Skin

       [Browsable(true)]
       [Category("Skin Properties")]
       [DefaultValue(true)]
       public bool IsSkinAllowed 
      {
         get { return _isSkinAllowed; }
         set { _isSkinAllowed = value; }
      }

       [Category("Skin Properties")]
       [DefaultValue("")]
       [Browsable(true)]
       public virtual string CustomSkinControlType
       {
           get { return _customSkinControlType; }
           set { _customSkinControlType = value; }
       }

       [Category("Skin Properties")]
       [DefaultValue(ESkinControlType.MenuContextStrip)]
       [Browsable(true)]
       public virtual ESkinControlType SkinControlType 
      {
         get { return _skinControlType; }
         set { _skinControlType = value; }
      }

      /// <summary>
      /// Skin controls of other types are ignored. The skin's MenuRenderer must be a
      /// ToolStripRenderer, or the explicit cast throws.
      /// </summary>
      public void ApplySkin(AdvancedSkinControl skinControl)
      {
         var skinContextMenuStrip = skinControl as AdvancedSkinContextMenuStrip;
         if (skinContextMenuStrip != null)
         {
            Renderer = (ToolStripRenderer)skinContextMenuStrip.MenuRenderer;
         }
      }

      #endregion
   }     
}
