/*
 * Declares the structures and COM interfaces of the shell's drag-image helper, and a wrapper that
 * creates the shell object by class id. The structs use sequential layout, so they marshal field
 * by field as SHDRAGIMAGE, POINT and SIZE. The wrapper implements both helper interfaces and casts
 * its one shell object to whichever interface a call needs. Off Windows no object is created, so
 * every call returns without effect.
 */
using System;
using System.Runtime.InteropServices;
using ComTypes = System.Runtime.InteropServices.ComTypes;

namespace NewHelpers
{
    [StructLayout(LayoutKind.Sequential)]
    public struct Win32Point
    {
        public int x;
        public int y;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct Win32Size
    {
        public int cx;
        public int cy;
    }

    /// <summary>
    /// The drag image the shell shows under the cursor (SHDRAGIMAGE).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct ShDragImage
    {
        /// <summary>
        /// Size of the drag bitmap in pixels.
        /// </summary>
        public Win32Size sizeDragImage;
        /// <summary>
        /// Where the cursor sits within the image.
        /// </summary>
        public Win32Point ptOffset;
        /// <summary>
        /// GDI bitmap handle shown while dragging.
        /// </summary>
        public IntPtr hbmpDragImage;
        /// <summary>
        /// A COLORREF; pixels of this color are drawn transparent.
        /// </summary>
        public int crColorKey;
    }

    /// <summary>
    /// The drag source side of the shell's drag image helper.
    /// </summary>
    [ComImport, Guid("DE5BF786-477A-11D2-839D-00C04FD918D0"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IDragSourceHelper
    {
        /// <summary>
        /// These are IUnknown-based COM interfaces, so the order of the methods must follow the
        /// native vtable; reordering them would call the wrong native method.
        /// </summary>
        void InitializeFromBitmap(ref ShDragImage pshdi, [MarshalAs(UnmanagedType.Interface)] ComTypes.IDataObject pDataObject);

        void InitializeFromWindow(IntPtr hwnd, ref Win32Point ppt, [MarshalAs(UnmanagedType.Interface)] ComTypes.IDataObject pDataObject);
    }

    /// <summary>
    /// The drop target side of the shell's drag image helper.
    /// </summary>
    [ComImport, Guid("4657278B-411B-11D2-839A-00C04FD918D0"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IDropTargetHelper
    {
        /// <summary>
        /// Same rule as above: the declaration order maps to vtable slots.
        /// </summary>
        void DragEnter(IntPtr hwndTarget, [MarshalAs(UnmanagedType.Interface)] ComTypes.IDataObject ifData, ref Win32Point ppt, int dwEffect);

        void DragLeave();

        void DragOver(ref Win32Point ppt, int dwEffect);

        void Drop([MarshalAs(UnmanagedType.Interface)] ComTypes.IDataObject ifData, ref Win32Point ppt, int dwEffect);

        void Show(bool fShow);
    }

    /// <summary>
    /// The shell's drag image helper for both sides of a drag. On Windows each call goes on to the
    /// shell object; elsewhere there is no shell drag image and the calls do nothing.
    /// </summary>
    public class DragDropHelper : IDragSourceHelper, IDropTargetHelper
    {
        /// <summary>
        /// Class id of the one shell object that the wrapper casts to both helper interfaces.
        /// </summary>
        private static readonly Guid ClsidDragDropHelper = new Guid("4657278A-411B-11D2-839A-00C04FD918D0");

        /// <summary>
        /// Kept as object so that each call can cast it to the interface it needs; it stays null
        /// off Windows.
        /// </summary>
        private readonly object _shellHelper;

        public DragDropHelper()
        {
            // Created only on Windows; elsewhere the null field makes every method do nothing.
            if (EnvironmentHelper.IsWindows)
                _shellHelper = Activator.CreateInstance(Type.GetTypeFromCLSID(ClsidDragDropHelper));
        }

        /// <summary>
        /// The struct is passed by ref straight through, so the shell sees the caller's own values.
        /// </summary>
        public void InitializeFromBitmap(ref ShDragImage pshdi, ComTypes.IDataObject pDataObject)
        {
            if (_shellHelper != null)
                ((IDragSourceHelper)_shellHelper).InitializeFromBitmap(ref pshdi, pDataObject);
        }

        public void InitializeFromWindow(IntPtr hwnd, ref Win32Point ppt, ComTypes.IDataObject pDataObject)
        {
            if (_shellHelper != null)
                ((IDragSourceHelper)_shellHelper).InitializeFromWindow(hwnd, ref ppt, pDataObject);
        }

        public void DragEnter(IntPtr hwndTarget, ComTypes.IDataObject ifData, ref Win32Point ppt, int dwEffect)
        {
            if (_shellHelper != null)
                ((IDropTargetHelper)_shellHelper).DragEnter(hwndTarget, ifData, ref ppt, dwEffect);
        }

        public void DragLeave()
        {
            if (_shellHelper != null)
                ((IDropTargetHelper)_shellHelper).DragLeave();
        }

        public void DragOver(ref Win32Point ppt, int dwEffect)
        {
            if (_shellHelper != null)
                ((IDropTargetHelper)_shellHelper).DragOver(ref ppt, dwEffect);
        }

        public void Drop(ComTypes.IDataObject ifData, ref Win32Point ppt, int dwEffect)
        {
            if (_shellHelper != null)
                ((IDropTargetHelper)_shellHelper).Drop(ifData, ref ppt, dwEffect);
        }

        /// <summary>
        /// Like the other drop-side calls, this does nothing when no shell object exists.
        /// </summary>
        public void Show(bool fShow)
        {
            if (_shellHelper != null)
                ((IDropTargetHelper)_shellHelper).Show(fShow);
        }
    }
}
