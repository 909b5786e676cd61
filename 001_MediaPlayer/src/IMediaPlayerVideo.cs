using System;
using System.Drawing;
using System.Windows.Forms;

namespace MediaPlayer
{
    /// <summary>
    /// Способы позиционирования видеоокна
    /// </summary>
	public enum EZoomMode
	{
        /// <summary>
        /// Вывод видео в оригинальном размере
        /// </summary>
		Original,

        /// <summary>
        /// Заполнить выводимый регион VideoControl без соблюдения пропорций
        /// </summary>
		Fit,

        /// <summary>
        /// Масштабировать с сохранением пропорций
        /// </summary>
		Zoom,
		
		/// <summary>
		/// Если видео больше выводимого региона - Zoom, если меньше - Original
		/// </summary>
		FitIfBig,
	}

	/// <summary>
	/// Video part of the media player
	/// </summary>
	public interface IMediaPlayerVideo : IDisposable
	{
		Size SourceSize { get; }

		Point SourceLocation { get; }

		Control OutputControl { get; set; }

		EZoomMode ZoomMode { get; set; }

		/// <summary>
		/// Reports whether the video part can be used; callers may check it before Repaint or
		/// UpdateVideoWindow.
		/// </summary>
		bool IsValid { get; }

		void Repaint();

		void UpdateVideoWindow();

		/// <summary>
		/// Called by Close to drop the picture of the closed item; it must work even when nothing
		/// was shown.
		/// </summary>
		void ResetVideo();

		/// <summary>
		/// Prepares the output for a new item and is expected to be called after OutputControl is
		/// set.
		/// </summary>
		void InitVideo();
	}
}
