/*
 * Cancelable event data for a volume or mute change. It carries old and new levels and exposes
 * effective values that are zero whenever mute is on, so handlers can cancel the change, adjust
 * NewVolume or toggle NewIsMute.
 */
using System;
using System.ComponentModel;

namespace MediaPlayer
{
    public class VolumeCancelEventArgs : CancelEventArgs
    {
        private readonly int _oldVolume;
        private readonly bool _oldIsMute;

        private int _newVolume;
        private bool _newIsMute;

        /// <summary>
        /// The constructor does not apply the 0..1000 check, so an out-of-range newVolume passed
        /// here is stored as is.
        /// </summary>
        public VolumeCancelEventArgs(int oldVolume, bool oldIsMute, int newVolume, bool newIsMute)
        {
            _oldVolume = oldVolume;
            _oldIsMute = oldIsMute;
            _newVolume = newVolume;
            _newIsMute = newIsMute;
        }

        public int OldVolume
        {
            get { return _oldVolume; }
        }

        public bool OldIsMute
        {
            get { return _oldIsMute; }
        }

        /// <summary>
        /// Effective previous level: 0 when muted, otherwise OldVolume.
        /// </summary>
        public int OldVolumeResult
        {
            get
            {
                if (OldIsMute)
                {
                    return 0;
                }
                return OldVolume;
            }
        }

        public int NewVolume
        {
            get
            {
                return _newVolume;
            }
            // Inclusive range 0..1000: 1000 is accepted, while 1001 or -1 throw and keep the
            // previous value.
            set
            {
                if (value < 0 || value > 1000)
                {
                    throw new ArgumentOutOfRangeException("value",
                                                          string.Format("'NewVolume' should be in range from {0} to {1}",
                                                              0,
                                                              1000));
                }
                _newVolume = value;
            }
        }

        public bool NewIsMute
        {
            get { return _newIsMute; }
            set { _newIsMute = value; }
        }

        /// <summary>
        /// Effective new level, so muting wins. For example, NewVolume 600 with NewIsMute true
        /// gives 0, and with NewIsMute false gives 600.
        /// </summary>
        public int NewVolumeResult
        {
            get
            {
                if (NewIsMute)
                {
                    return 0;
                }

                return NewVolume;
            }
        }
    }
}
