/*
 * None is -1, so DaysAgo takes 0 and Date takes 1.
 */
namespace NewUIControls {

    public enum EDateFilter
    {
        None = -1,

        DaysAgo,
        
        Date,
    }
}
