using System;

namespace NewUIControls.SkinCommon
{
    /// <summary>
    /// A value kept in the GlobalCache; it frees its resources when disposed.
    /// </summary>
    public interface ICacheItem : IDisposable
    {
        bool Disposed { get; }
    }
}
