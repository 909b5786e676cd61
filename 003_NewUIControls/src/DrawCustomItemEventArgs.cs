using System.Windows.Forms;
using NewHelpers;
using NewHelpers.Delegates;

namespace NewUIControls
{
    /// <summary>
    /// Описывает параметры рисования итема контекст меню
    /// </summary>
    public class DrawCustomItemEventArgs
    {
        /// <summary>
        /// Внутреннее аргументы базового стандартного рисования итема
        /// </summary>
        private readonly DrawItemEventArgs _argsBase;

        /// <summary>
        /// Рисователь фона итема
        /// </summary>
        private readonly VoidGeneric<DrawItemEventArgs> _drawBackground;

        /// <summary>
        /// Рисователь текста итема
        /// </summary>
        private readonly VoidGeneric<DrawItemEventArgs, string> _drawText;

        /// <summary>
        /// Инициализирует экземпляр класса <see cref="DrawCustomItemEventArgs"/>
        /// </summary>
        /// <param name="argsBase">Внутреннее аргументы базового стандартного рисования итема</param>
        /// <param name="drawBackground">Рисователь фона итема</param>
        /// <param name="drawText">Рисователь текста итема</param>
        public DrawCustomItemEventArgs(DrawItemEventArgs argsBase,
                                       VoidGeneric<DrawItemEventArgs> drawBackground,
                                       VoidGeneric<DrawItemEventArgs, string> drawText)
        {
            // The three values are stored as given with no null check, so a handler must test them
            // before calling either drawer.
            _argsBase = argsBase;
            _drawBackground = drawBackground;
            _drawText = drawText;
        }

        /// <summary>
        /// Внутреннее аргументы базового стандартного рисования итема
        /// </summary>
        public DrawItemEventArgs ArgsBase
        {
            // Base arguments for the item; the drawers below take these as their first parameter.
            get { return _argsBase; }
        }

        /// <summary>
        /// Рисователь фона итема
        /// </summary>
        public VoidGeneric<DrawItemEventArgs> DrawBackground
        {
            // Draws only the item background; a handler may call it and then draw its own text.
            get { return _drawBackground; }
        }

        /// <summary>
        /// Рисователь текста итема
        /// </summary>
        public VoidGeneric<DrawItemEventArgs, string> DrawText
        {
            // Draws the given string as the item text, so a handler can substitute its own
            // caption.
            get { return _drawText; }
        }
    }
}
