/*
 * A WinForms ProgressBar that implements IAdvancedControl by exposing skin settings as
 * designer-visible properties in the "Skin Properties" category. The three properties only store
 * their values; none of them changes how the bar is drawn in this class.
 */
using NewUIControls.Properties;

namespace NewUIControls
{
    public class AdvancedProgressBar : System.Windows.Forms.ProgressBar, IAdvancedControl
    {
		#region IAdvancedControl Members

		/// <summary>
		/// Starts true, matching the DefaultValue attribute, so the designer treats true as the
		/// default and does not serialize it.
		/// </summary>
		private bool _isSkinAllowed = true;

		[System.ComponentModel.Category("Skin Properties"),
		System.ComponentModel.Browsable(true),
		System.ComponentModel.DefaultValue(true)]
		public bool IsSkinAllowed
		{
			get 
			{
				return _isSkinAllowed; 
			}
			set 
			{
				_isSkinAllowed = value; 
			}
		}

		/// <summary>
		/// Protected, so derived controls can read or set the backing values directly without going
		/// through the virtual properties.
		/// </summary>
		protected string _customSkinControlType = string.Empty;
		/// <summary>
		/// Starts as ProgressBar, matching the DefaultValue attribute on SkinControlType.
		/// </summary>
		protected ESkinControlType _skinControlType = ESkinControlType.ProgressBar;

		[System.ComponentModel.Category("Skin Properties"),
		System.ComponentModel.DefaultValue(ESkinControlType.ProgressBar),
		System.ComponentModel.Browsable(true)]
		public virtual ESkinControlType SkinControlType
		{
            get { return _skinControlType; }
            set
            {
                _skinControlType = value;
            }
		}

        // Only if it is nessceary. If SkinContronTpe is Others, then use CustomSkinControlType = "Something"; to determine more.
		[System.ComponentModel.Category("Skin Properties"),
		System.ComponentModel.Browsable(true),
		System.ComponentModel.DefaultValue("")]
		public virtual string CustomSkinControlType
		{
            get { return _customSkinControlType; }
            set
            {
                _customSkinControlType = value;
            }
		}

		public void ApplySkin(NewUIControls.SkinComponents.AdvancedSkinControl skinControl)
		{
			
		}


		#endregion
	}
}
