/*
 * Cancelable event data for a play-state transition. Handlers can cancel it or assign a different
 * NewPlayState, while OldPlayState is fixed at construction.
 */
using System.ComponentModel;
using MediaPlayer.Helpers;

namespace MediaPlayer
{
    public class PlayStateCancelEventArgs : CancelEventArgs
    {
        private readonly EPlayState _oldPlayState;
        private EPlayState _newPlayState;

        public PlayStateCancelEventArgs(EPlayState oldPlayState, EPlayState newPlayState)
        {
            _oldPlayState = oldPlayState;
            _newPlayState = newPlayState;
        }

        public EPlayState OldPlayState
        {
            get { return _oldPlayState; }
        }

        public EPlayState NewPlayState
        {
            get { return _newPlayState; }
            // Any enum value is accepted; nothing checks that the transition is allowed.
            set { _newPlayState = value; }
        }
    }
}
