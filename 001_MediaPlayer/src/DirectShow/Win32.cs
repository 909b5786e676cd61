/*
 * Named integer constants for Windows message numbers and one COM HRESULT value, kept together as
 * public constants for interop code.
 */
namespace MediaPlayer.DirectShow
{
    public class Win32
    {
        public const int WM_USER = 0x400;
        /// <summary>
        /// A private message number taken from the block that starts at WM_USER, so it cannot
        /// collide with system-defined messages.
        /// </summary>
        public const int WM_GRAPHNOTIFY = WM_USER + 13;
        public const int WM_DESTROY = 0x0002;
        public const int E_NOINTERFACE = unchecked((int)0x80004002);
    }
}
