/*
 * Holds Windows API structures laid out for interop, such as RECT, a rectangle given by its four
 * edge coordinates.
 */
using System.Runtime.InteropServices;

namespace NewHelpers
{
    /// <summary>
    /// Structures of the Windows API.
    /// </summary>
    public static class Win32
    {
        /// <summary>
        /// Sequential layout keeps the fields in declared order, matching the native RECT when
        /// marshalled.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct RECT
        {
            public int left;
            public int top;
            public int right;
            public int bottom;
        }
    }
}
