using System;
using System.Collections.Concurrent;
using System.Drawing;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using Xunit.Sdk;

[assembly: NewUIControls.Tests.UiTestHelper.UiThreadFirst]

namespace NewUIControls.Tests
{
    /// <summary>
    /// Runs the tests' Windows Forms work on one STA thread, as a program's UI thread would, and
    /// shows, pumps and paints forms there (under Xvfb on Linux).
    /// </summary>
    public static class UiTestHelper
    {
        private static BlockingCollection<Action> _work = StartThread();
        [ThreadStatic]
        private static Exception _loopError;

        /// <summary>
        /// Starts a UI thread that runs what is added to the returned queue.
        /// </summary>
        private static BlockingCollection<Action> StartThread()
        {
            var work = new BlockingCollection<Action>();
            var started = new ManualResetEventSlim();
            var thread = new Thread(() =>
            {
                // Mono hands the work of every WindowsFormsSynchronizationContext (BackgroundWorker's
                // events too) to the thread that made the process's first control, so the first UI
                // thread makes it here, before any test can make one on its own thread.
                SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
                started.Set();
                Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
                Application.ThreadException += (sender, e) => _loopError = _loopError ?? e.Exception;
                foreach (Action action in work.GetConsumingEnumerable())
                {
                    action();
                }
            });
            thread.IsBackground = true;
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            started.Wait();
            return work;
        }

        /// <summary>
        /// Starts the UI thread and puts the pointer away before each test: some tests make their
        /// controls before they call Run, and a pointer left over a form changes what it paints.
        /// </summary>
        [AttributeUsage(AttributeTargets.Assembly)]
        internal sealed class UiThreadFirstAttribute : BeforeAfterTestAttribute
        {
            public override void Before(MethodInfo methodUnderTest)
            {
                Run(MoveCursorAway);
            }
        }

        /// <summary>
        /// Runs the action on the UI thread and rethrows what it, or the message loop meanwhile,
        /// throws; fails after a minute, and then leaves that thread to the action and starts a new
        /// one for the tests after it.
        /// </summary>
        public static void Run(Action action)
        {
            ExceptionDispatchInfo error = null;
            var done = new ManualResetEventSlim();
            _work.Add(() =>
            {
                try
                {
                    _loopError = null;
                    action();
                    if (_loopError != null)
                    {
                        throw new InvalidOperationException("The message loop threw.", _loopError);
                    }
                }
                catch (Exception e)
                {
                    error = ExceptionDispatchInfo.Capture(e);
                }
                finally
                {
                    done.Set();
                }
            });
            if (!done.Wait(TimeSpan.FromMinutes(1)))
            {
                _work.CompleteAdding();
                _work = StartThread();
                throw new TimeoutException("The UI thread did not finish in a minute.");
            }
            error?.Throw();
        }

        /// <summary>
        /// Puts UIEnvironment back to the design mode it starts in; it offers no way back itself.
        /// </summary>
        public static void SetDesignMode()
        {
            typeof(UIEnvironment).GetField("_designMode", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);
        }

        public static void Show(Form form)
        {
            form.Show();
            DoEvents();
        }

        /// <summary>
        /// Puts the pointer above and left of where new forms are cascaded from, so a form shown
        /// next gets no hover from it: controls read the pointer as they paint.
        /// </summary>
        public static void MoveCursorAway()
        {
            Cursor.Position = new Point(10, 10);
        }

        public static void DoEvents()
        {
            for (int i = 0; i < 5; i++)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// Calls a control's protected On... handler, as Windows Forms does when the window system
        /// delivers that input or activation (Xvfb has no user and no window manager).
        /// </summary>
        public static void Raise(Control control, string handler, EventArgs args)
        {
            control.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { args.GetType() }, null)
                .Invoke(control, new object[] { args });
        }

        /// <summary>
        /// What the screen shows of the control. Mono's DrawToBitmap paints the control alone,
        /// without its children.
        /// </summary>
        public static Bitmap Capture(Control control)
        {
            Rectangle bounds = control.RectangleToScreen(control.ClientRectangle);
            var bitmap = new Bitmap(bounds.Width, bounds.Height);
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                graphics.CopyFromScreen(bounds.Location, Point.Empty, bounds.Size);
            }
            return bitmap;
        }

        public static Bitmap Paint(Control control)
        {
            var bitmap = new Bitmap(Math.Max(1, control.Width), Math.Max(1, control.Height));
            control.DrawToBitmap(bitmap, new Rectangle(Point.Empty, bitmap.Size));
            return bitmap;
        }
    }
}
