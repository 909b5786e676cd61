/*
 * Cancelable event data for an open-state transition. Handlers can veto the change through Cancel
 * or redirect it by assigning a different NewOpenState, while OldOpenState is fixed at
 * construction.
 */
using System.ComponentModel;
using MediaPlayer.Helpers;

namespace MediaPlayer
{
    public class OpenStateCancelEventArgs: CancelEventArgs
    {
        private readonly EOpenState _oldOpenState;
        private EOpenState _newOpenState;

        public OpenStateCancelEventArgs(EOpenState oldOpenState, EOpenState newOpenState)
        {
            _oldOpenState = oldOpenState;
            _newOpenState = newOpenState;
        }

        public EOpenState OldOpenState
        {
            get { return _oldOpenState; }
        }

        public EOpenState NewOpenState
        {
            get { return _newOpenState; }
            // Any enum value is accepted; nothing checks that the transition is allowed.
            set { _newOpenState = value; }
        }
    }
}
