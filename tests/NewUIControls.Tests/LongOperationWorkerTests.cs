using System;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using NewUIControls.Forms;
using Xunit;
using WorkerArgs = NewUIControls.Forms.LongOperationWorker.LongOperationWorkerArgs;

namespace NewUIControls.Tests
{
    public class LongOperationWorkerTests
    {
        /// <summary>
        /// Runs the action on the first visible form of type T once it has opened (a modal one too).
        /// </summary>
        internal static void WhenOpen<T>(Action<T> action) where T : Form
        {
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (sender, e) =>
            {
                T form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                if (form == null)
                    return;
                timer.Dispose();
                action(form);
            };
            timer.Start();
        }

        /// <summary>
        /// Called by work that uses its dialog: waits until the dialog's window belongs to the UI
        /// thread. Mono raises Load, which starts the work, while it still creates that window, and
        /// until it is done InvokeRequired says false, so the dialog's calls would run on the worker.
        /// </summary>
        internal static void WaitUntilBound(Control dialog)
        {
            SpinWait.SpinUntil(() => dialog.InvokeRequired, 5000);
        }

        /// <summary>
        /// Work that runs until it is cancelled or half a second has passed, then returns "done".
        /// </summary>
        internal static void WorkUntilCancelled(object sender, DoWorkEventArgs e)
        {
            var worker = (BackgroundWorker)sender;
            for (int i = 0; i < 25 && !worker.CancellationPending; i++)
                Thread.Sleep(20);
            e.Cancel = worker.CancellationPending;
            e.Result = "done";
        }

        internal static void Fail(object sender, DoWorkEventArgs e)
        {
            throw new InvalidOperationException("Disk full");
        }

        /// <summary>
        /// Runs an operation that fails, checks that it gives null and returns what the error box
        /// showed ("caption: text") before its OK button closed it.
        /// </summary>
        internal static string ErrorShownBy(Func<object> operation)
        {
            string shown = null;
            WhenOpen<MessageBoxEx>(box =>
            {
                shown = box.Caption + ": " + box.Controls.Find("textLabel", true)[0].Text;
                ((IButtonControl)box.AcceptButton).PerformClick();
            });
            Assert.Null(operation());
            return shown;
        }

        private static string Label(Form form, string name)
        {
            return form.Controls.Find(name, true)[0].Text;
        }

        [Fact]
        public void DoOperationRunsTheWorkBehindTheDialogShowsItsProgressAndReturnsItsResult()
        {
            UiTestHelper.Run(() =>
            {
                UIEnvironment.SetRunningMode();
                object result = LongOperationWorker.DoOperation("Copying", (sender, e) =>
                {
                    var args = (WorkerArgs)e.Argument;
                    LongOperationWorker owner = args.Owner;
                    WaitUntilBound(owner);
                    owner.SendProgress(1, 4, 3, 6);
                    owner.SendMessageTotal("Copying files");
                    owner.SendMessageCurrent("notes.txt");
                    e.Result = owner.InvokeDelegate(new Func<string>(() => string.Join(" ", owner.InvokeRequired, args.Arguments,
                        owner.TotalProgressCurrent, owner.TotalProgressMaximum, owner.CurrentProgressCurrent, owner.CurrentProgressMaximum,
                        Label(owner, "lblTotalTaskPercent"), Label(owner, "lblCurrentTaskPercent"),
                        Label(owner, "lblTotalProgress"), Label(owner, "lblCurrentProgress")))) + " " + owner.InvokeRequired;
                }, "files");
                Assert.Equal("False files 1 4 3 6 25% 50% Copying files notes.txt True", result);
            });
        }

        [Theory]
        [InlineData(5, true, 0, 5, ProgressBarStyle.Blocks)]
        [InlineData(347, false, 30, 47, ProgressBarStyle.Blocks)]
        [InlineData(1000, false, 100, 100, ProgressBarStyle.Blocks)]
        [InlineData(-1, false, 0, 0, ProgressBarStyle.Marquee)]
        public void ReportProgressGivesTheTotalInHundredsAndTheCurrentInUnitsOrAMarquee(int progress, bool isShowAnimation, int total, int current, ProgressBarStyle style)
        {
            UiTestHelper.Run(() =>
            {
                UIEnvironment.SetRunningMode();
                string expected = string.Join(" ", total, current, style);
                object result = LongOperationWorker.DoOperation("Copying", (sender, e) =>
                {
                    LongOperationWorker owner = ((WorkerArgs)e.Argument).Owner;
                    WaitUntilBound(owner);
                    owner.IsShowAnimation = isShowAnimation;
                    ((BackgroundWorker)sender).ReportProgress(progress);
                    // The report reaches the dialog some time after this call returns.
                    for (int i = 0; i < 50 && !expected.Equals(e.Result); i++)
                    {
                        Thread.Sleep(20);
                        e.Result = owner.InvokeDelegate(new Func<string>(() => string.Join(" ", owner.TotalProgressCurrent, owner.CurrentProgressCurrent,
                            ((ProgressBar)owner.Controls.Find("pbCurrent", true)[0]).Style)));
                    }
                }, null);
                Assert.Equal(expected, result);
            });
        }

        [Theory]
        [InlineData(true, null)]
        [InlineData(false, "done")]
        public void ClosingTheDialogWhileTheWorkRunsAbortsItOnlyWhenAbortIsSupported(bool isSupportAbort, string expected)
        {
            UiTestHelper.Run(() =>
            {
                UIEnvironment.SetRunningMode();
                bool isAbortShown = !isSupportAbort;
                WhenOpen<LongOperationWorker>(dialog =>
                {
                    isAbortShown = dialog.IsAbortVisible;
                    dialog.Close();
                });
                Assert.Equal(expected, LongOperationWorker.DoOperation("Copying", WorkUntilCancelled, null, isSupportAbort));
                Assert.Equal(isSupportAbort, isAbortShown);
            });
        }

        [Fact]
        public void AnErrorInTheWorkIsShownInAMessageBoxWithTheErrorCaptionAndGivesNull()
        {
            UiTestHelper.Run(() =>
            {
                UIEnvironment.SetRunningMode();
                LongOperationWorker.ErrorCaption = "Copy failed";
                Assert.Equal("Copy failed: Disk full", ErrorShownBy(() => LongOperationWorker.DoOperation("Copying", Fail, null)));
            });
        }
    }
}
