/*
 * Both enums number their members from 0. TotalCount equals 4, the count of states listed before
 * it.
 */
namespace NewUIControls {

    public enum EListBoxMovingDirection
    {
        Up,

        Down,

        Left,

        Right,
    }

    public enum EListBoxMovingState
    {
        InsideFirst,

        InsideLast,

        Before,

        After,

        TotalCount,
    }
}
