/*
 * Tests LongOperationWorker2.DoOperation, which shows a progress dialog, runs the given work and
 * returns the Result the work sets, or null when the work is aborted or fails. Each work delegate
 * gets the dialog from its LongOperationWorkerArgs2.Owner and waits until the dialog is bound to
 * the UI thread. It then drives the dialog through IProgressHandler and reads the dialog's
 * controls back with InvokeDelegate, so the reads run on the UI thread. Its answer is joined into
 * one string that DoOperation returns. Opening, closing and error-box handling come from the
 * helpers in LongOperationWorkerTests.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using NewUIControls.Forms;
using Xunit;

namespace NewUIControls.Tests
{
    public class LongOperationWorker2Tests
    {
        /// <summary>
        /// Searches nested children too; a name with no match gives an empty array, so indexing it
        /// throws rather than returning null.
        /// </summary>
        private static Control Part(Form form, string name)
        {
            return form.Controls.Find(name, true)[0];
        }

        [Fact]
        public void DoOperationShowsTheWorksProgressAndMessagesAndReturnsItsResult()
        {
            UiTestHelper.Run(() =>
            {
                UIEnvironment.SetRunningMode();
                object result = LongOperationWorker2.DoOperation("Copying", (sender, e) =>
                {
                    var args = (LongOperationWorkerArgs2)e.Argument;
                    IProgressHandler handler = args.Owner;
                    // The handler calls below rely on InvokeRequired being true, so they must not
                    // start before the dialog's window is bound to the UI thread.
                    LongOperationWorkerTests.WaitUntilBound(args.Owner);
                    handler.SetProgressCaption(EProgressLine.One, "Files:");
                    handler.SetMessage(EProgressLine.One, "notes.txt");
                    handler.SetProgress(EProgressLine.One, 3, 8);
                    handler.SetProgress(EProgressLine.Two, EProgressState.NotDeterminated);
                    handler.SetAttentionMessage("Disk almost full");
                    // The controls are read inside InvokeDelegate, so the string is built on the
                    // UI thread after the handler calls above have been applied.
                    e.Result = handler.InvokeDelegate(new Func<string>(() =>
                    {
                        Form form = args.Owner;
                        var first = (ProgressBar)Part(form, "pbFirst");
                        return string.Join(" ", args.Arguments, Part(form, "lblTProgress").Text, Part(form, "lblFirstMessage").Text,
                            first.Value, first.Maximum, Part(form, "lblFirstTaskPercent").Text, ((ProgressBar)Part(form, "pbSecond")).Style,
                            Part(form, "lblSecondTaskPercent").Visible, Part(form, "lbAttentionMessage").Visible, Part(form, "lbAttentionMessage").Text);
                    }));
                }, "files", EProgressLine.Two);
                // The expected string reads as follows: the "files" argument, the caption, the
                // message, Value 3 and Maximum 8, and "37%" for 3 of 8. That is 37.5 cut down, not
                // rounded to 38. Next come the Marquee style for NotDeterminated and the hidden
                // second percent label. Last are the visible attention label and its text.
                Assert.Equal("files Files: notes.txt 3 8 37% Marquee False True Disk almost full", result);
            });
        }

        /// <summary>
        /// With EProgressLine.One the second bar is hidden and a message for line Two is refused
        /// with ArgumentOutOfRangeException. With Two the bar shows and the call succeeds.
        /// </summary>
        [Theory]
        [InlineData(EProgressLine.One, false, "ArgumentOutOfRangeException")]
        [InlineData(EProgressLine.Two, true, "accepted")]
        public void AOneLineDialogHidesTheSecondLineAndRejectsIt(EProgressLine lines, bool isSecondShown, string second)
        {
            UiTestHelper.Run(() =>
            {
                UIEnvironment.SetRunningMode();
                object result = LongOperationWorker2.DoOperation("Copying", (sender, e) =>
                {
                    LongOperationWorker2 owner = ((LongOperationWorkerArgs2)e.Argument).Owner;
                    LongOperationWorkerTests.WaitUntilBound(owner);
                    // The result starts as "True " or "False " from the second bar's visibility,
                    // and the outcome of SetMessage is appended to it.
                    e.Result = owner.InvokeDelegate(new Func<bool>(() => Part(owner, "pbSecond").Visible)) + " ";
                    try
                    {
                        owner.InvokeDelegate(new Action(() => owner.SetMessage(EProgressLine.Two, "notes.txt")));
                        e.Result += "accepted";
                    }
                    catch (TargetInvocationException error)
                    {
                        // GetBaseException unwraps the invocation wrapper, so the name recorded is
                        // that of the exception SetMessage itself threw.
                        e.Result += error.GetBaseException().GetType().Name;
                    }
                }, null, lines);
                Assert.Equal(isSecondShown + " " + second, result);
            });
        }

        [Fact]
        public void ClosingAnAbortableDialogAbortsTheWorkAndGivesNull()
        {
            UiTestHelper.Run(() =>
            {
                UIEnvironment.SetRunningMode();
                // Closes the dialog as soon as it is visible. The final true passed to DoOperation
                // allows abort, so WorkUntilCancelled sees the cancellation and DoOperation gives
                // null instead of "done".
                LongOperationWorkerTests.WhenOpen<LongOperationWorker2>(dialog => dialog.Close());
                Assert.Null(LongOperationWorker2.DoOperation("Copying", LongOperationWorkerTests.WorkUntilCancelled, null, true));
            });
        }

        [Fact]
        public void AnErrorInTheWorkIsShownInAMessageBoxWithTheErrorCaptionAndGivesNull()
        {
            UiTestHelper.Run(() =>
            {
                UIEnvironment.SetRunningMode();
                // Fail throws "Disk full". ErrorShownBy clicks the box's OK button and returns
                // "caption: text", so the caption set here must appear before the colon.
                LongOperationWorker2.ErrorCaption = "Copy failed";
                Assert.Equal("Copy failed: Disk full", LongOperationWorkerTests.ErrorShownBy(() =>
                    LongOperationWorker2.DoOperation("Copying", LongOperationWorkerTests.Fail, null)));
            });
        }
    }
}
