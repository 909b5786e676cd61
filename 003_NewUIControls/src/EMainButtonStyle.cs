/*
 * Five button styles with explicit int values 0 through 4.
 */
namespace NewUIControls
{
	public enum EMainButtonStyle : int
	{
		OneLineShort	= 0,
		OneLineLong		= 1,
		OneLineExtra	= 2,
		TwoLineShort	= 3,
		TwoLineLong		= 4,
	}
}
