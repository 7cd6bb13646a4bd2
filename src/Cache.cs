/*
 * Keeps one process-wide in-memory store holding at most one object per type. The single instance
 * is created lazily on first use of Keys, and Add and Get derive the entry key from the type's
 * full name, so callers never pass keys.
 */
using System;
using System.Diagnostics;
using Microsoft.Extensions.Caching.Memory;

namespace com.galnotia.sw.core.system
{
    public sealed class Cache : BaseClass
    {
        #region Instances

        /// <summary>
        /// The true flag makes creation thread-safe, so concurrent first callers share one
        /// instance.
        /// </summary>
        private static readonly Lazy<Cache> _keys = new(() => new Cache(), true);
        public static Cache Keys => _keys.Value;

        #endregion
        #region Variables

        private readonly IMemoryCache _cache;
        private readonly Object _lockObject = new();

        #endregion
        #region Constructors

        private Cache()
        {
            _cache = new MemoryCache(new MemoryCacheOptions());
        }

        #endregion
        #region Methods

        public void Add<T>(T data) where T : class
        {
            lock (_lockObject)
            {
                // Lower-casing means type names that differ only in case share one key, and a
                // second Add of the same type replaces the earlier object.
                string Key = typeof(T).FullName.ToLowerInvariant();
                _cache.Set(Key, data);
            }
        }

        public T Get<T>() where T : class
        {
            lock (_lockObject)
            {
                string Key = typeof(T).FullName.ToLowerInvariant();
                // Returns null when nothing was added for T.
                return _cache.Get<T>(Key);
            }
        }

        public long PhysicalMemoryLimit()
        {
            lock (_lockObject)
            {
                // Reports the current process working set in bytes, read fresh on each call.
                return Process.GetCurrentProcess().WorkingSet64;
            }
        }

        #endregion
    }
}
