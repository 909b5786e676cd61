// Stand-in for Wintellect.PowerCollections.Pair, which no registry serves: only the members the
// controls call.
namespace Wintellect.PowerCollections
{
    /// <summary>
    /// Two values kept together; the fields can be changed in place.
    /// </summary>
    public struct Pair<TFirst, TSecond>
    {
        public TFirst First;

        public TSecond Second;

        public Pair(TFirst first, TSecond second)
        {
            First = first;
            Second = second;
        }
    }
}
