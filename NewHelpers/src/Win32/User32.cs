/*
 * Wraps a few user32.dll calls for window menus, window DCs, window rectangles and messages. Each
 * call checks EnvironmentHelper.IsWindows when it runs. On Windows it goes straight to the
 * matching declaration in NativeMethods, and off Windows user32.dll is never reached. The class
 * keeps no state, so calls may come in any order, though a DC from GetWindowDC goes back through
 * ReleaseDC.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace NewHelpers
{
    /// <summary>
    /// Calls into user32.dll on Windows. Elsewhere each call answers through Windows Forms where
    /// it can, otherwise with the failure value of the API (no window menu, no window DC).
    /// </summary>
    public static class User32
    {
        public static IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert)
        {
            // Off Windows the zero handle stands for no menu; EnableMenuItem and TrackPopupMenu
            // then give their own failure values whatever handle they get.
            return EnvironmentHelper.IsWindows ? NativeMethods.GetSystemMenu(hWnd, bRevert) : IntPtr.Zero;
        }

        /// <summary>
        /// The item's previous state, -1 when there is no such item.
        /// </summary>
        public static int EnableMenuItem(IntPtr hMenu, uint uIDEnableItem, uint uEnable)
        {
            return EnvironmentHelper.IsWindows ? NativeMethods.EnableMenuItem(hMenu, uIDEnableItem, uEnable) : -1;
        }

        /// <summary>
        /// The short coordinates widen with their sign to the int of the native call, so a point
        /// left of or above the primary screen stays negative, but only -32768 to 32767 fits.
        /// </summary>
        public static int TrackPopupMenu(IntPtr hMenu, uint uFlags, short x, short y, int nReserved, IntPtr hWnd, ref Win32.RECT prcRect)
        {
            return EnvironmentHelper.IsWindows ? NativeMethods.TrackPopupMenu(hMenu, uFlags, x, y, nReserved, hWnd, ref prcRect) : 0;
        }

        public static bool IsWindowEnabled(IntPtr hWnd)
        {
            if (EnvironmentHelper.IsWindows)
                return NativeMethods.IsWindowEnabled(hWnd);
            // Control.FromHandle gives null for a handle that is no Windows Forms control of this
            // process, which then counts as disabled.
            Control control = Control.FromHandle(hWnd);
            return control != null && control.Enabled;
        }

        public static IntPtr GetWindowDC(IntPtr hWnd)
        {
            return EnvironmentHelper.IsWindows ? NativeMethods.GetWindowDC(hWnd) : IntPtr.Zero;
        }

        public static int ReleaseDC(IntPtr hWnd, IntPtr hDC)
        {
            return EnvironmentHelper.IsWindows ? NativeMethods.ReleaseDC(hWnd, hDC) : 0;
        }

        public static bool GetWindowRect(IntPtr hWnd, ref Win32.RECT lpRect)
        {
            if (EnvironmentHelper.IsWindows)
                return NativeMethods.GetWindowRect(hWnd, ref lpRect);
            Control control = Control.FromHandle(hWnd);
            if (control == null)
                return false;
            // A child's Bounds are in its parent's client coordinates, and RectangleToScreen turns
            // them into the screen ones the native call gives: a 100x30 control at (10, 20) in a
            // parent whose client area starts at (200, 150) gives 210, 170, 310, 200.
            Rectangle bounds = control.Parent == null ? control.Bounds : control.Parent.RectangleToScreen(control.Bounds);
            lpRect.left = bounds.Left;
            lpRect.top = bounds.Top;
            lpRect.right = bounds.Right;
            lpRect.bottom = bounds.Bottom;
            return true;
        }

        public static IntPtr SendMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam)
        {
            return EnvironmentHelper.IsWindows ? NativeMethods.SendMessage(hWnd, msg, wParam, lParam) : IntPtr.Zero;
        }

        public static IntPtr SendMessage(IntPtr hWnd, uint msg, int wParam, IntPtr lParam)
        {
            // Casting the int sign-extends in a 64-bit process, so -1 stays -1.
            return SendMessage(hWnd, msg, (IntPtr)wParam, lParam);
        }

        /// <summary>
        /// Packs two 16-bit values into an lParam: low word first, high word second.
        /// </summary>
        public static IntPtr MakeLong(int low, int high)
        {
            // Low is cut to 16 bits, high is not: MakeLong(10, 20) gives 0x0014000A; a high of
            // 0x8000 or more makes the int negative, and the cast then sign-extends it.
            return (IntPtr)((high << 16) | (low & 0xFFFF));
        }

        private static class NativeMethods
        {
            /// <summary>
            /// P/Invoke binds on first call, so user32.dll is loaded only when one of the Windows
            /// branches above runs.
            /// </summary>
            [DllImport("user32.dll")]
            public static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);

            [DllImport("user32.dll")]
            public static extern int EnableMenuItem(IntPtr hMenu, uint uIDEnableItem, uint uEnable);

            [DllImport("user32.dll")]
            public static extern int TrackPopupMenu(IntPtr hMenu, uint uFlags, int x, int y, int nReserved, IntPtr hWnd, ref Win32.RECT prcRect);

            [DllImport("user32.dll")]
            public static extern bool IsWindowEnabled(IntPtr hWnd);

            [DllImport("user32.dll")]
            public static extern IntPtr GetWindowDC(IntPtr hWnd);

            [DllImport("user32.dll")]
            public static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

            [DllImport("user32.dll")]
            public static extern bool GetWindowRect(IntPtr hWnd, ref Win32.RECT lpRect);

            [DllImport("user32.dll")]
            public static extern IntPtr SendMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);
        }
    }
}
