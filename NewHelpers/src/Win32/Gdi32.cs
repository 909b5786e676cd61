/*
 * Wraps a few GDI calls used for off-screen drawing: creating a memory DC and a bitmap, selecting
 * objects, copying pixels with BitBlt, and deleting DCs and objects. Each wrapper checks the
 * platform first and calls into gdi32.dll only on Windows, so the declarations in the nested class
 * are never called elsewhere. Off Windows, handle results are IntPtr.Zero and Boolean results are
 * false. DCs and bitmaps created here are freed by the caller through DeleteDC and DeleteObject.
 */
using System;
using System.Runtime.InteropServices;

namespace NewHelpers
{
    /// <summary>
    /// Calls into gdi32.dll on Windows. Elsewhere there are no GDI handles: each call answers with
    /// the failure value of the API.
    /// </summary>
    public static class Gdi32
    {
        public static IntPtr CreateCompatibleDC(IntPtr hdc)
        {
            // IntPtr.Zero is also what the API returns on failure, so callers test for one value
            // on every platform.
            return EnvironmentHelper.IsWindows ? NativeMethods.CreateCompatibleDC(hdc) : IntPtr.Zero;
        }

        public static IntPtr CreateCompatibleBitmap(IntPtr hdc, int width, int height)
        {
            return EnvironmentHelper.IsWindows ? NativeMethods.CreateCompatibleBitmap(hdc, width, height) : IntPtr.Zero;
        }

        public static IntPtr SelectObject(IntPtr hdc, IntPtr hObject)
        {
            // GDI returns the object that was selected before; callers select it back before
            // deleting what they selected.
            return EnvironmentHelper.IsWindows ? NativeMethods.SelectObject(hdc, hObject) : IntPtr.Zero;
        }

        public static bool BitBlt(IntPtr hdcDest, int xDest, int yDest, int width, int height, IntPtr hdcSrc, int xSrc, int ySrc, uint rop)
        {
            // The && short-circuits, so the native function is never reached off Windows; rop is
            // the raster operation code.
            return EnvironmentHelper.IsWindows && NativeMethods.BitBlt(hdcDest, xDest, yDest, width, height, hdcSrc, xSrc, ySrc, rop);
        }

        public static bool DeleteDC(IntPtr hdc)
        {
            return EnvironmentHelper.IsWindows && NativeMethods.DeleteDC(hdc);
        }

        public static bool DeleteObject(IntPtr hObject)
        {
            return EnvironmentHelper.IsWindows && NativeMethods.DeleteObject(hObject);
        }

        /// <summary>
        /// The extern declarations stay private here, so callers can reach gdi32 only through the
        /// platform-checking wrappers above.
        /// </summary>
        private static class NativeMethods
        {
            [DllImport("gdi32.dll")]
            public static extern IntPtr CreateCompatibleDC(IntPtr hdc);

            [DllImport("gdi32.dll")]
            public static extern IntPtr CreateCompatibleBitmap(IntPtr hdc, int width, int height);

            [DllImport("gdi32.dll")]
            public static extern IntPtr SelectObject(IntPtr hdc, IntPtr hObject);

            [DllImport("gdi32.dll")]
            public static extern bool BitBlt(IntPtr hdcDest, int xDest, int yDest, int width, int height, IntPtr hdcSrc, int xSrc, int ySrc, uint rop);

            [DllImport("gdi32.dll")]
            public static extern bool DeleteDC(IntPtr hdc);

            [DllImport("gdi32.dll")]
            public static extern bool DeleteObject(IntPtr hObject);
        }
    }
}
