/*
 * Keeps one shared, reference-counted value per key and hands callers disposable views of it.
 * GetOrCreate adds a container through the concurrent dictionary, which builds the value and adds
 * its Size to the running total. Under the container's lock, it checks that the container is still
 * the one stored for the key, then takes a view. Each container counts the cache as one reference
 * and each live view as one more. After a lookup, if the total exceeds MaxCacheSize and
 * CleanUpInterval has passed, entries with no live views are removed. Each removed entry has the
 * cache's reference released, and its value is disposed when the count reaches zero.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;

namespace Zenlavo.Drawing.Internal
{
    public abstract class FontDataCache<TKey, TValue> : IDisposable where TValue : ICacheValue
    {
        readonly ConcurrentDictionary<TKey, ValueContainer<TValue>> dictionary =
            new ConcurrentDictionary<TKey, ValueContainer<TValue>>();

        readonly FontDataCacheOptions options;

        /// <summary>
        /// Sum of Size over created values; changed only through Interlocked because lookups and
        /// cleanups can run on several threads.
        /// </summary>
        int currentSize = 0;
        DateTime lastScanTime;

        protected FontDataCache(FontDataCacheOptions options)
        {
            this.options = options;
            lastScanTime = UtcNow;
        }

        DateTime UtcNow => DateTime.UtcNow;

        /// <summary>
        /// Value factory for GetOrAdd: the subclass builds the value, its Size is counted, and the
        /// container starts with the cache's own reference.
        /// </summary>
        private ValueContainer<TValue> CreateContainer(TKey key, object factoryArgument)
        {
            var value = CreateValue(key, factoryArgument);
            Interlocked.Add(ref currentSize, value.Size);

            return new ValueContainer<TValue>(value);
        }

        protected abstract TValue CreateValue(TKey key, object factoryArgument);

        public ValueWrapper<TValue> GetOrCreate(TKey key, object factoryArgument)
        {
            ValueWrapper<TValue> value = null;
            // Cleanup removes a container under that container's lock, so the reference check made
            // under the same lock tells whether this container is still stored. If it was removed
            // in the meantime, the loop adds or fetches a fresh one instead of taking a view on a
            // released container.
            while (value == null)
            {
                var container = dictionary.GetOrAdd(key, CreateContainer, factoryArgument);
                lock (container)
                {
                    if (dictionary.TryGetValue(key, out var current) && ReferenceEquals(current, container))
                        value = container.CreateView();
                }
            }

            // Runs after the lock is left, so a scan never happens while this thread holds a
            // container lock.
            RunCleanUpIfNeeded();
            
            return value;
        }

        void RunCleanUpIfNeeded()
        {
            var now = UtcNow;
            // Both limits must be passed: with the defaults and 250 MiB counted, a scan 30 seconds
            // after the last one is skipped, but one after a minute runs. lastScanTime is set
            // before scanning.
            if (currentSize > options.MaxCacheSize && now - lastScanTime > options.CleanUpInterval)
            {
                lastScanTime = now;
                CleanUpExpireItems();
            }
        }

        void CleanUpExpireItems()
        {
            foreach (var pair in dictionary)
            {
                var container = pair.Value;
                lock (container)
                {
                    // A count above 1 means at least one view besides the cache's reference is
                    // still alive, so the entry stays.
                    if (container.HasLiveKids)
                        continue;

                    // Removing the key/value pair succeeds only while the key still maps to this
                    // same container.
                    if (((ICollection<KeyValuePair<TKey, ValueContainer<TValue>>>)dictionary).Remove(pair))
                    {
                        // Removal and the size decrement happen only when the removal succeeds, so an
                        // entry is uncounted once. Release then drops the cache's own reference.
                        Interlocked.Add(ref currentSize, -container.Value.Size);
                        container.Release();
                    }
                }
            }
        }

        public void Dispose()
        {
            // Only the cache's reference is dropped here; values still held by live views are
            // disposed when those views release them.
            foreach (var pair in dictionary)
                pair.Value.Release();
        }
    }

    /// <summary>
    /// The size limit is in whatever units the values report as Size. The default is 200 * 1024 *
    /// 1024 = 209,715,200 units with one minute between scans.
    /// </summary>
    public struct FontDataCacheOptions
    {
        const int DEFAULT_CACHE_SIZE = 200 * 1024 * 1024;
        const int DEFAULT_CLEAN_UP_INTERVAL = 1;

        public static FontDataCacheOptions Default { get; } = new FontDataCacheOptions(DEFAULT_CACHE_SIZE, TimeSpan.FromMinutes(DEFAULT_CLEAN_UP_INTERVAL));

        public int MaxCacheSize { get; }

        public TimeSpan CleanUpInterval { get; }

        public FontDataCacheOptions(int maxCacheSize, TimeSpan cleanUpInterval)
        {
            MaxCacheSize = maxCacheSize;
            CleanUpInterval = cleanUpInterval;
        }
    }

    /// <summary>
    /// The count starts at 1 for the cache; each CreateView adds one and each Release removes one.
    /// The value is disposed once, when the count reaches zero.
    /// </summary>
    public class ValueContainer<TValue> where TValue : ICacheValue
    {
        int referenceCount;
        readonly TValue value;
        bool disposed;

        public TValue Value
        {
            get
            {
                if(disposed)
                    throw new ObjectDisposedException("Object has been disposed");
                
                return value;
            }
        }

        public bool HasLiveKids => referenceCount > 1;

        public ValueContainer(TValue value)
        {
            this.value = value;
            referenceCount = 1;
        }

        public ValueWrapper<TValue> CreateView()
        {
            Interlocked.Increment(ref referenceCount);
            return new ValueWrapper<TValue>(this);
        }

        public void Release()
        {
            if (Interlocked.Decrement(ref referenceCount) == 0 && !disposed)
            {
                value.Dispose();
                disposed = true;
            }
        }
    }

    /// <summary>
    /// Handle returned to callers: the disposed flag makes each view give back exactly one
    /// reference, whether through Dispose or the finalizer.
    /// </summary>
    public class ValueWrapper<TValue> : IDisposable where TValue : ICacheValue
    {
        readonly ValueContainer<TValue> owner;
        bool disposed;

        public TValue Value
        {
            get
            {
                if(disposed)
                    throw new ObjectDisposedException("Wrapper has been disposed");
                
                return owner.Value;
            }
        }

        public ValueWrapper(ValueContainer<TValue> owner)
        {
            this.owner = owner;
        }

        /// <summary>
        /// A view that is never disposed still returns its reference when it is collected.
        /// </summary>
        ~ValueWrapper()
        {
            DisposeValue();
        }

        public void Dispose()
        {
            DisposeValue();
            GC.SuppressFinalize(this);
        }
        
        void DisposeValue()
        {
            if (!disposed)
            {
                owner.Release();
                disposed = true;
            }
        }
    }
}
