using System.Collections.Generic;
using System.Drawing;

namespace NewUIControls.SkinCommon
{
    /// <summary>
    /// A per-button-state image dictionary that, as a cache item, owns its images and disposes them
    /// together. Dispose runs at most once. Entries stay in the dictionary afterward.
    /// </summary>
    public class CacheImagesDictionary : Dictionary<EButtonState, Image>, ICacheItem
    {
        private bool _disposed;

        public CacheImagesDictionary(int capacity) : base(capacity) { }
        public CacheImagesDictionary() { }

        public void Dispose()
        {
            if (Disposed) { return; }
            try
            {
                foreach (var pair in this.Values)
                {
                    if (pair != null)
                        pair.Dispose();
                }
            }
            finally
            {
                // Setting the flag in finally means that if an image's Dispose throws, later calls
                // still return early, and the images after it stay undisposed.
                _disposed = true;
            }
        }

        public bool Disposed
        {
            get { return _disposed; }
        }
    }
}
