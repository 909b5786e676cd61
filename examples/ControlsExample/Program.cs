namespace ControlsExample
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Threading;
	using System.Windows.Forms;

	using NewUIControls;
	using NewUIControls.Forms;

	/// <summary>
	/// Opens a skinned form with a few of the controls: a button that opens a message box, one
	/// that runs a short operation behind the progress dialog, a list box, a check box, a combo
	/// box, a track bar and a text box.
	/// </summary>
	internal static class Program
	{
		[STAThread]
		private static void Main()
		{
			UIEnvironment.SetRunningMode();
			// The progress dialog's captions are static and empty until the program sets them.
			LongOperationWorker.TotalProgressCaption = "Total progress";
			LongOperationWorker.CurrentProgressCaption = "Current step";
			LongOperationWorker.CurrentProgressValueCaption = "Please wait";
			LongOperationWorker.AbortCaption = "Abort";
			LongOperationWorker.AbortMessageCaption = "Aborting...";
			LongOperationWorker.ErrorCaption = "Error";
			Application.Run(new ControlsForm());
		}
	}

	internal sealed class ControlsForm : AdvancedForm
	{
		private readonly AdvancedTextBox _text = new AdvancedTextBox { Location = new Point(12, 12), Size = new Size(200, 24), Text = "Some text" };
		private readonly AdvancedComboBox _combo = new AdvancedComboBox { Location = new Point(12, 48), Size = new Size(200, 24) };
		private readonly AdvancedCheckBox _check = new AdvancedCheckBox { Location = new Point(12, 84), Size = new Size(200, 20), Text = "Loop the list" };
		private readonly AdvancedTrackBar _track = new AdvancedTrackBar { Location = new Point(12, 116), Size = new Size(200, 30), Maximum = 100, Value = 40 };
		private readonly AdvancedListBox _list = new AdvancedListBox { Location = new Point(230, 12), Size = new Size(180, 200) };
		private readonly AdvancedButton _message = new AdvancedButton { Location = new Point(12, 160), Size = new Size(95, 24), Caption = "Message" };
		private readonly AdvancedButton _work = new AdvancedButton { Location = new Point(117, 160), Size = new Size(95, 24), Caption = "Long work" };

		public ControlsForm()
		{
			Text = "Controls example";
			ClientSize = new Size(430, 260);
			IsShowStatusBar = true;

			_combo.Items.AddRange(new object[] { "First", "Second", "Third" });
			_combo.SelectedIndex = 0;
			foreach (string name in new[] { "Intro", "Verse", "Chorus", "Bridge", "Outro" })
				_list.Items.Add(new AdvancedListItem(name));

			_message.Click += (sender, e) =>
			{
				using (var box = new MessageBoxEx(_text.Text, MessageBoxButtons.OKCancel) { Caption = Text, Icon = MessageBoxExIcon.Information })
					box.ShowDialog(this);
			};
			_work.Click += (sender, e) =>
			{
				object result = LongOperationWorker.DoOperation(this, "Working", Count, 20, true, "Counting", "Step");
				_text.Text = result == null ? "Aborted" : "Counted to " + result;
			};

			ContentPanel.Controls.AddRange(new Control[] { _text, _combo, _check, _track, _list, _message, _work });
		}

		/// <summary>
		/// Counts to the given number in the background, reporting each step.
		/// </summary>
		private static void Count(object sender, DoWorkEventArgs e)
		{
			var worker = (BackgroundWorker)sender;
			var args = (LongOperationWorker.LongOperationWorkerArgs)e.Argument;
			int count = (int)args.Arguments;
			for (int i = 1; i <= count; i++)
			{
				if (worker.CancellationPending)
				{
					e.Cancel = true;
					return;
				}
				Thread.Sleep(100);
				args.Owner.SendProgress(i, count, i, count);
			}
			e.Result = count;
		}
	}
}
