/*
 * Exercises the DirectShow player against a short WAV and a short AVI. Each test opens a file on a
 * fresh player, drives it through its public members and events, and checks the resulting open and
 * play state, position, volume on the graph, or video window placement. A nested subclass exposes
 * the protected graph interfaces, so tests can read what the player pushed into DirectShow.
 * Handlers are attached after Open where only later transitions should be counted. Every test
 * except the finalizer test disposes its player.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using DirectShowLib;
using MediaPlayer.Exceptions;
using MediaPlayer.Helpers;
using Xunit;

namespace MediaPlayer.DirectShow.Tests
{
	public class MediaPlayerDSTests
	{
		/// <summary>
		/// Both paths are resolved against the working directory once; tests that take a relative
		/// name resolve it themselves.
		/// </summary>
		private static readonly string Wav = Path.GetFullPath("Media/tone.wav");
		private static readonly string Avi = Path.GetFullPath("Media/clip.avi");

		/// <summary>
		/// The player without autostart, with the graph interfaces it keeps for its subclasses.
		/// </summary>
		private class Player : MediaPlayerDS
		{
			public Player()
			{
				// With autostart off, playback begins only where a test calls Play, so recorded
				// states and positions start from a known point.
				IsAutoStart = false;
			}

			/// <summary>
			/// Lets a test read the attenuation the player set on the graph.
			/// </summary>
			public IBasicAudio Audio
			{
				get { return BasicAudio; }
			}

			/// <summary>
			/// Lets a test read where the player placed the video window.
			/// </summary>
			public IVideoWindow Window
			{
				get { return VideoWindow; }
			}
		}

		[Theory]
		[InlineData("Media/tone.wav", EContentType.Audio)]
		[InlineData("Media/clip.avi", EContentType.Audio | EContentType.Video)]
		public void OpenReportsDurationAndContentType(string file, EContentType contentType)
		{
			using (var player = new Player())
			{
				long duration = 0;
				// The duration arrives through InfoReceived in milliseconds, and both files are
				// expected to last 500 ms.
				player.InfoReceived += (s, e) => duration = e.Duration;
				player.Open(Path.GetFullPath(file));
				Assert.Equal(EOpenState.Open, player.OpenState);
				Assert.Equal(500, duration);
				Assert.Equal(contentType, player.ContentType);
				Assert.Equal(contentType.HasFlag(EContentType.Video), player.HasVideoStream);
			}
		}

		[Fact]
		public void PlayPauseResumeStopDriveTheStateAndThePosition()
		{
			using (var player = new Player())
			{
				var states = new List<EPlayState>();
				player.Open(Wav);
				// Subscribed after Open, so the list holds only the four transitions caused by the
				// calls below.
				player.PlayStateChanged += (s, e) => states.Add(player.PlayState);
				player.Play();
				Thread.Sleep(100);
				player.Pause();
				long paused = player.Position;
				Thread.Sleep(100);
				// After 100 ms of play, a position between 50 and 499 shows that playback moved
				// without reaching the 500 ms end.
				Assert.InRange(paused, 50, 499);
				// A paused position must not advance during the second sleep.
				Assert.Equal(paused, player.Position);
				player.Resume();
				player.Stop();
				Assert.Equal(new[] { EPlayState.Playing, EPlayState.Paused, EPlayState.Playing, EPlayState.Stopped }, states.ToArray());
				// Stop rewinds to the start rather than staying where Resume left off.
				Assert.Equal(0, player.Position);
			}
		}

		[Theory]
		[InlineData(false, 200)]
		[InlineData(true, 0)]
		public void SeekMovesThePositionUnlessCancelled(bool cancel, long expected)
		{
			using (var player = new Player())
			{
				player.Open(Wav);
				player.NewPositionSetting += (s, e) => e.Cancel = cancel;
				player.Position = 200;
				// A cancelled seek leaves the position at 0, where Open put it; otherwise it lands
				// on 200 ms.
				Assert.Equal(expected, player.Position);
			}
		}

		[Theory]
		[InlineData(1000, false, false, 0)]
		[InlineData(500, true, false, -10000)]
		[InlineData(500, false, true, -111)]
		public void VolumeAndMuteReachTheGraphUnlessCancelled(int volume, bool mute, bool cancel, int attenuation)
		{
			using (var player = new Player())
			{
				player.Open(Wav);
				player.VolumeChanging += (s, e) => e.Cancel = cancel;
				player.Volume = volume;
				player.IsMute = mute;
				// IBasicAudio volume is an attenuation in hundredths of a decibel. Full volume
				// 1000 maps to 0, and mute maps to -10000, the DirectShow silent value. The
				// cancelled case expects -111.
				player.Audio.get_Volume(out int actual);
				Assert.Equal(attenuation, actual);
			}
		}

		[Fact]
		public void PlaybackCompletesStoppedAndLoops()
		{
			var states = new List<EPlayState>();
			var twice = new ManualResetEventSlim();
			using (var player = new Player())
			{
				player.Open(Wav);
				player.IsLoop = true;
				player.CompletePlayBack += (s, e) =>
				{
					states.Add(player.PlayState);
					// With looping on, the 500 ms file must end twice; two passes fit well inside
					// the 5 s wait below.
					if (states.Count == 2)
						twice.Set();
				};
				player.Play();
				Assert.True(twice.Wait(5000));
				// Each completion is expected to see the player Stopped, even though looping
				// carries on.
				Assert.Equal(new[] { EPlayState.Stopped, EPlayState.Stopped }, states.ToArray());
			}
		}

		/// <summary>
		/// A player whose format gives no duration, as a stream's does.
		/// </summary>
		private class NoDurationPlayer : Player
		{
			public override long Duration
			{
				// -1 is also the duration a closed player reports, as the close test checks.
				get { return -1; }
			}
		}

		[Fact]
		public void WithNoDurationPlaybackGoesOnAndStopRewinds()
		{
			using (var player = new NoDurationPlayer())
			{
				bool completed = false;
				player.CompletePlayBack += (s, e) => completed = true;
				player.Open(Wav);
				player.Play();
				Thread.Sleep(200);
				// Without a duration, 200 ms of play, less than the file's 500 ms, raises no
				// completion.
				Assert.False(completed);
				Assert.Equal(EPlayState.Playing, player.PlayState);
				player.Stop();
				Assert.Equal(EPlayState.Stopped, player.PlayState);
				Assert.Equal(0, player.Position);
				// Stop must also leave IsInit false, beyond rewinding the position.
				Assert.False(player.IsInit);
			}
		}

		[Fact]
		public void AFinalizedPlayerIsNotClosedOnTheFinalizerThread()
		{
			bool closed = false;
			// The player is created in a separate method, so no local in this frame keeps it
			// reachable when the collector runs.
			LeaveAnOpenPlayer(() => closed = true);
			GC.Collect();
			GC.WaitForPendingFinalizers();
			// Finalizing the player must not raise OpenStateChanged.
			Assert.False(closed);
		}

		/// <summary>
		/// NoInlining keeps the player local out of the test's own frame; if inlined, the JIT could
		/// keep the player alive through GC.Collect.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void LeaveAnOpenPlayer(Action onClose)
		{
			var player = new Player();
			player.Open(Wav);
			// Attached after Open, so it fires only if something changes the open state later,
			// which here could only be finalization.
			player.OpenStateChanged += (s, e) => onClose();
		}

		/// <summary>
		/// The clip's frames are 160 x 90. Original centres them unscaled: (320-160)/2 = 80 and
		/// (240-90)/2 = 75. Fit fills the panel. Zoom keeps the aspect, so 320 wide gives 180 high,
		/// with top (240-180)/2 = 30. FitIfBig leaves 160 x 90 alone in a panel that holds it, but
		/// in 80 x 60 scales it to 80 x 45, with top (60-45)/2 = 7.
		/// </summary>
		[Theory]
		[InlineData(EZoomMode.Original, 320, 240, 80, 75, 160, 90)]
		[InlineData(EZoomMode.Fit, 320, 240, 0, 0, 320, 240)]
		[InlineData(EZoomMode.Zoom, 320, 240, 0, 30, 320, 180)]
		[InlineData(EZoomMode.FitIfBig, 320, 240, 80, 75, 160, 90)]
		[InlineData(EZoomMode.FitIfBig, 80, 60, 0, 7, 80, 45)]
		public void ZoomModePlacesTheVideoOnTheOutputControl(EZoomMode mode, int width, int height, int left, int top, int videoWidth, int videoHeight)
		{
			using (var panel = new Panel { Width = width, Height = height })
			using (var player = new Player())
			{
				player.Video.OutputControl = panel;
				player.Open(Avi);
				// The mode is set after Open, so the test checks that a later mode change
				// repositions the window.
				player.Video.ZoomMode = mode;
				player.Window.GetWindowPosition(out int l, out int t, out int w, out int h);
				Assert.Equal(new[] { left, top, videoWidth, videoHeight }, new[] { l, t, w, h });
				Assert.Equal(new Size(160, 90), player.Video.SourceSize);
			}
		}

		[Fact]
		public void CloseEmptiesThePlayerAndTheNextOpenWorks()
		{
			using (var player = new Player())
			{
				player.Open(Avi);
				player.Play();
				player.Close();
				Assert.Equal(EOpenState.Empty, player.OpenState);
				// -1 is the duration of an empty player.
				Assert.Equal(-1, player.Duration);
				player.Open(Wav);
				Assert.Equal(EOpenState.Open, player.OpenState);
			}
		}

		[Fact]
		public void DisposeClosesThePlayer()
		{
			var player = new Player();
			var openStates = new List<EOpenState>();
			player.Open(Wav);
			player.OpenStateChanged += (s, e) => openStates.Add(player.OpenState);
			player.Dispose();
			Assert.Contains(EOpenState.Empty, openStates);
			// A disposed player refuses further use with ObjectDisposedException.
			Assert.Throws<ObjectDisposedException>(() => player.Play());
		}

		[Theory]
		[InlineData("unreadable.wav", false)]
		[InlineData("unsupported.txt", false)]
		[InlineData("missing.wav", true)]
		public void OpenFailureEndsInLoadExceptionAndError(string name, bool deleteBeforeOpen)
		{
			// All three files hold plain text: a .wav name with non-media content, an unsupported
			// extension, and one deleted after the MediaItem was built, so only Open meets the
			// missing file.
			string path = Path.Combine(Path.GetTempPath(), name);
			File.WriteAllText(path, "not media");
			var item = new MediaItem(path);
			if (deleteBeforeOpen)
				File.Delete(path);
			using (var player = new Player())
			{
				Assert.Throws<MediaItemLoadException>(() => player.Open(item));
				Assert.Equal(EOpenState.Error, player.OpenState);
			}
			// File.Delete does nothing for a path already removed, so the missing case ends
			// without error.
			File.Delete(path);
		}
	}
}
