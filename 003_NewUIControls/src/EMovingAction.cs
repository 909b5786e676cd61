/*
 * Three moving actions with implicit int values 0, 1 and 2.
 */
namespace NewUIControls
{   
	public enum EMovingAction : int
	{
        ByButtonsUpDown,
        ByDragDrop,
        ByCopy,
	}
}
