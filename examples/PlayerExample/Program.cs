namespace PlayerExample
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;

	using MediaPlayer.DirectShow;
	using MediaPlayer.SplitAudio;

	/// <summary>
	/// Plays the media file named on the command line in a panel, printing the player's state
	/// changes, position and completion, then splits the same file into syllables and exits.
	/// </summary>
	internal static class Program
	{
		[STAThread]
		private static int Main(string[] args)
		{
			if (args.Length != 1)
			{
				Console.WriteLine("Usage: PlayerExample <media file>");
				return 1;
			}

			var form = new Form { Text = "PlayerExample", ClientSize = new Size(320, 240) };
			var panel = new VideoPanel { Dock = DockStyle.Fill, BackColor = Color.Black };
			form.Controls.Add(panel);

			using (var player = new MediaPlayerDS())
			{
				player.Video.OutputControl = panel;
				panel.Video = (MediaPlayerVideoBase)player.Video;

				player.InfoReceived += (s, e) => Console.WriteLine("Opened {0}: {1} ms", e.Item.Name, e.Duration);
				player.PlayStateChanged += (s, e) => Console.WriteLine("State: {0}", player.PlayState);
				player.PositionChanged += (s, e) => Console.WriteLine("Position: {0} ms", e.Value);
				player.CompletePlayBack += (s, e) =>
				{
					Console.WriteLine("Playback complete");
					form.BeginInvoke(new MethodInvoker(form.Close));
				};

				// With IsAutoStart on, Open starts playing at once.
				player.Open(args[0]);
				Application.Run(form);
			}

			foreach (FileSyllable file in new SyllableAnaliser().Start(args))
			{
				if (!file.IsValid)
				{
					Console.WriteLine("No syllables: the file could not be analysed");
					continue;
				}
				Console.WriteLine("Syllables: {0}", file.Syllables.Count);
				foreach (SyllableDuration syllable in file.Syllables)
					Console.WriteLine("  {0} - {1} ({2})", syllable.Start, syllable.End, syllable.Duration);
			}

			return 0;
		}
	}

	/// <summary>
	/// The owner window of the video: hands its messages to the player's video part, as a
	/// DirectShow host does, so the graph's notify message reaches the player.
	/// </summary>
	internal class VideoPanel : Panel
	{
		public MediaPlayerVideoBase Video { get; set; }

		protected override void WndProc(ref Message m)
		{
			if (Video != null)
				Video.ProcessMessage(ref m);
			base.WndProc(ref m);
		}
	}
}
