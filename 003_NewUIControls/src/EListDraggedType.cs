namespace NewUIControls
{
	/// <summary>
	/// Udava nosnost prenaseneho objektu u helperu.
	/// </summary>
    public enum EListDraggedType : int 
	{
        /// <summary>
        /// Implicit values 0..3 follow declaration order.
        /// </summary>
        None, 
        Items, 
        File,
        OtherItems,
	}
}
