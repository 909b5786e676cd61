namespace NewUIControls 
{
	/// <summary>
	/// Defines, which part of vector drawing won't be stretched.
	/// </summary>
	public enum ENotResizedPart : int
	{
		/// <summary>
		/// The method EButtonStretchableDescription.NoStretchedPartFormat must be defined.
		/// </summary>
		Custom,
		/// <summary>
		/// Custom is 0 and so is the default value of this enum.
		/// </summary>
		Start,
		End,
		Middle,
	}
}
