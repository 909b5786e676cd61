namespace NewUIControls
{
	/// <summary>
	/// Poradi prvku vykreslovanych na jednotlive polozce v seznamu, liste, stromu.
	/// </summary>
    public enum EListElementOrder : int
	{
        /// <summary>
        /// Declaration order is the left-to-right drawing order of the elements on an item.
        /// </summary>
        CheckBoxLeftAligned,
		TreeLines,
        TreeControl, 
        RowNumber,
        Image,
        SecondImage,
        Text,
        Anchor,
        CheckBoxRightAligned
	};
}
