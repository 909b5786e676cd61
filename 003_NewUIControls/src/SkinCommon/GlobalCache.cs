/*
 * Keeps one process-wide table of shared drawing objects, keyed by string and counted by holder.
 * GetSolidBrush and GetPen build a key from the object's properties and create and store the
 * object on first request. They then subscribe the caller through IncrementCache. RemoveSolidBrush
 * and RemovePen rebuild the key and call ItemUnsubscribe, which drops the entry once no holder
 * remains. The lazily created singleton owns the dictionary, and most methods lock _lockObj around
 * it. Because Monitor locks are reentrant, the nested calls from GetPen into IncrementCache do not
 * block.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using Wintellect.PowerCollections;

namespace NewUIControls.SkinCommon
{
    public class GlobalCache
    {
        private readonly Dictionary<string, CacheEntity> _cacheItems = new Dictionary<string, CacheEntity>();
        public static bool UseGlobalCacheForObjects = false;
        public static bool UseGlobalCacheForImages = true;
        private static readonly object LockObject = new Object();
        private static GlobalCache _instance;

        private GlobalCache()
        {
        }

        /// <summary>
        /// Double-checked creation means LockObject is taken only while _instance is still null,
        /// and at most one instance is stored.
        /// </summary>
        private static GlobalCache Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (LockObject)
                    {
                        if (_instance == null)
                        {
                            _instance = new GlobalCache();
                        }
                    }
                }
                return _instance;
            }
        }


        private static Dictionary<string, CacheEntity> CacheItems
        {
            get { return Instance._cacheItems; }
        }

        public static void Clear()
        {
            // Suppresses each stored item's finalizer, then empties the table without notifying
            // holders.
            Algorithms.ForEach(CacheItems.Values, cacheValue => GC.SuppressFinalize(cacheValue.Value));
            CacheItems.Clear();
        }

        public static bool ContainsKey(string key)
        {
            return CacheItems.ContainsKey(key);
        }

        public static ICacheItem IncrementCache(string key, object holder)
        {
            lock (_lockObj)
            {
                // A missing key returns null without subscribing anyone.
                var retVal = CacheItems.ContainsKey(key) ? CacheItems[key].Value : null;
                if (retVal != null)
                    CacheItems[key].Subscribe(holder);

                return retVal;
            }
        }

        public static ICacheItem GetCache(string key)
        {
            lock (_lockObj)
            {
                var retVal = CacheItems.ContainsKey(key) ? CacheItems[key].Value : null;
                return retVal;
            }
        }

        public static void AddCacheValue(string key, ICacheItem value, object holder)
        {
            lock (_lockObj)
            {
                // When the key already exists, the passed value is ignored and the holder joins
                // the existing entry.
                if (CacheItems.ContainsKey(key))
                {
                    CacheItems[key].Subscribe(holder);
                    return;
                }
                var cacheEntity = new CacheEntity(value);
                CacheItems.Add(key, cacheEntity);
                cacheEntity.Subscribe(holder);
            }
        }

        /// <summary>
        /// Returns true only when this call removed the entry. It returns false when the key is
        /// absent or other holders remain.
        /// </summary>
        public static bool ItemUnsubscribe(string key, object holder)
        {
            lock (_lockObj)
            {
                if (!CacheItems.ContainsKey(key))
                {
                    return false;
                }

                var cacheEntity = CacheItems[key];
                cacheEntity.Unsubscribe(holder);
                // Because Subscribe adds a holder at most once, a single Unsubscribe releases a
                // holder that requested the same object several times.
                if (cacheEntity.HasHolders)
                {
                    return false;
                }

                ICacheItem item = cacheEntity.Value;
                if (item != null)
                {
                    GC.SuppressFinalize(item);
                }
                CacheItems.Remove(key);
                return true;
            }
        }


        private static readonly object _lockObj = new object();



        private static string GetBrushKey(Color color)
        {
            // The key uses Color.ToString. Color.Red gives "SB:Color [Red]", whereas the same ARGB
            // value from FromArgb gives a different key and a separate brush.
            return string.Format("SB:{0}", color);
        }

        private static string GetBrushKey(SolidBrush brush)
        {
            return GetBrushKey(brush.Color);
        }


        public static SolidBrush GetSolidBrush(Color color, object holder)
        {
            lock (_lockObj)
            {
                string key = GetBrushKey(color);
                if (!CacheItems.ContainsKey(key))
                {
                    var smartObject = new SolidBrush(color);
                    var cacheObject = new CacheBrushItem(smartObject);
                    CacheItems.Add(key, new CacheEntity(cacheObject));
                }

                // Like GetPen, every caller is subscribed, including the first.
                return (SolidBrush) ((CacheBrushItem) IncrementCache(key, holder)).Brush;
            }
        }

        public static bool RemoveSolidBrush(SolidBrush brush, object holder)
        {
            lock (_lockObj)
            {
                string key = GetBrushKey(brush);
                return ItemUnsubscribe(key, holder);
            }
        }


        private static string GetPenKey(Pen pen)
        {
            // The key is rebuilt from the pen's current color, dash style and width. It therefore
            // finds the entry only while those still equal the values passed to GetPen.
            return GetPenKey(pen.Color, pen.DashStyle, pen.Width);
        }

        private static string GetPenKey(Color color, DashStyle dashStyle, float width)
        {
            // For example, red, Solid and width 1 give "P:Color [Red]:Solid:1". The width text
            // follows the current culture's number format.
            return string.Format("P:{0}:{1}:{2}", color, dashStyle, width);
        }


        public static Pen GetPen(Color color, DashStyle dashStyle, float width, object holder)
        {
            lock (_lockObj)
            {
                string key = GetPenKey(color, dashStyle, width);
                if (!CacheItems.ContainsKey(key))
                {
                    var smartObject = new Pen(color, width);
                    smartObject.DashStyle = dashStyle;
                    var cacheObject = new CachePenItem(smartObject);
                    CacheItems.Add(key, new CacheEntity(cacheObject));
                }

                // The entry was created just above if needed, so IncrementCache returns a non-null
                // item here.
                return ((CachePenItem) IncrementCache(key, holder)).Pen;
            }
        }

        public static bool RemovePen(Pen pen, object holder)
        {
            lock (_lockObj)
            {
                string key = GetPenKey(pen);
                return ItemUnsubscribe(key, holder);
            }
        }


        private class CacheEntity
        {
            private ICacheItem _value;
            /// <summary>
            /// A list, not a count: each distinct holder object is recorded once, and removal
            /// matches the same object.
            /// </summary>
            private readonly List<object> _holders = new List<object>();

            public CacheEntity(ICacheItem value)
            {
                _value = value;
            }

            public bool HasHolders
            {
                get { return _holders.Count > 0; }
            }


            public ICacheItem Value
            {
                get { return _value; }
                set { _value = value; }
            }

            public bool Subscribe(object holder)
            {
                if (_holders.Contains(holder))
                    return false;

                _holders.Add(holder);
                return true;
            }

            public bool Unsubscribe(object holder)
            {
                return _holders.Remove(holder);
            }

            public override string ToString()
            {
                // Shows the number of current holders.
                return _holders.Count.ToString();
            }
        }
    }

    /// <summary>
    /// Base for cached items. Dispose only marks the item, and Disposed reports that mark.
    /// </summary>
    public abstract class CacheItem : ICacheItem
    {
        private bool _disposed;

        public virtual void Dispose()
        {
            _disposed = true;
        }

        public bool Disposed
        {
            get { return _disposed; }
        }
    }
}
