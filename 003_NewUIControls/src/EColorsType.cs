namespace NewUIControls
{
	/// <summary>
	/// Definuje, zda-li pouziva vlastni barvy, nebo barvy ze spolecneho nastaveni.
	/// </summary>
    public enum EColorsType : int
    {
        /// <summary>
        /// Common uses the shared color settings; Own uses the control's own colors.
        /// </summary>
        Common		= 0,
        Own			= 1,
    }
}
