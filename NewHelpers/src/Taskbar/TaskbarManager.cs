using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace NewHelpers.Taskbar
{
    public enum TaskbarProgressBarState
    {
        NoProgress = 0,
        Indeterminate = 0x1,
        Normal = 0x2,
        Error = 0x4,
        Paused = 0x8
    }

    /// <summary>
    /// Shows progress on the taskbar button of a window (Windows 7 and later). Without a window the
    /// main window of the process is used. Elsewhere there is no such taskbar and nothing is shown.
    /// </summary>
    public class TaskbarManager
    {
        private static TaskbarManager _instance;

        private readonly ITaskbarList3 _taskbarList;

        private TaskbarManager()
        {
            if (EnvironmentHelper.IsRunningOnWindows7)
            {
                _taskbarList = (ITaskbarList3)new CTaskbarList();
                _taskbarList.HrInit();
            }
        }

        public static TaskbarManager Instance
        {
            get { return _instance ?? (_instance = new TaskbarManager()); }
        }

        public void SetProgressState(TaskbarProgressBarState state, IWin32Window window)
        {
            if (_taskbarList != null)
                _taskbarList.SetProgressState(GetHandle(window), state);
        }

        public void SetProgressValue(int currentValue, int maximumValue, IWin32Window window)
        {
            if (_taskbarList != null)
                _taskbarList.SetProgressValue(GetHandle(window), (ulong)currentValue, (ulong)maximumValue);
        }

        private static IntPtr GetHandle(IWin32Window window)
        {
            return window != null ? window.Handle : Process.GetCurrentProcess().MainWindowHandle;
        }

        [ComImport, Guid("56FDF344-FD6D-11d0-958A-006097C9A090"), ClassInterface(ClassInterfaceType.None)]
        private class CTaskbarList
        {
        }

        /// <summary>
        /// The taskbar list up to the progress methods, in the order of its vtable.
        /// </summary>
        [ComImport, Guid("ea1afb91-9e28-4b86-90e9-9e9f8a5eefaf"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        private interface ITaskbarList3
        {
            void HrInit();

            void AddTab(IntPtr hwnd);

            void DeleteTab(IntPtr hwnd);

            void ActivateTab(IntPtr hwnd);

            void SetActiveAlt(IntPtr hwnd);

            void MarkFullscreenWindow(IntPtr hwnd, [MarshalAs(UnmanagedType.Bool)] bool fFullscreen);

            void SetProgressValue(IntPtr hwnd, ulong ullCompleted, ulong ullTotal);

            void SetProgressState(IntPtr hwnd, TaskbarProgressBarState tbpFlags);
        }
    }
}
