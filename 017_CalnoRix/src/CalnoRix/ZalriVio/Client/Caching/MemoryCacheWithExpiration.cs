/*
 * Caches the values an item creator produces, keyed by a string derived from each input, and each
 * entry expires a fixed time after it is stored. GetItem first reads without locking. On a miss it
 * takes one instance-wide lock, checks again, runs the creator and stores the result, so
 * concurrent misses on a key normally create its value once. Creation is serialized across all
 * keys. GetAllItems returns the stored entries with their original inputs, ResetCache trims the
 * cache, and Dispose releases the underlying MemoryCache.
 */
using log4net;
using CalnoRix.ZalriVio.Client.CUCatalogService;
using System;
using System.Diagnostics;
using System.Runtime.Caching;

namespace CalnoRix.ZalriVio.Client.Caching;

public class MemoryCacheWithExpiration<TInput, TOutput> : ICacheWithExpiration<TInput, TOutput>, IDisposable
{
    /// <summary>
    /// Stores the input beside its value so GetAllItems can return the original inputs rather than
    /// the string keys.
    /// </summary>
    private class CacheItemContainer
    {
        public TInput OriginalKey { get; set; }
        public TOutput Value { get; set; }
    }
        
        
    private readonly Func<TInput, TOutput> m_newItemCreator;
    private readonly Func<TInput, string> m_keySelector;
    private readonly MemoryCache m_memoryCache;
    private readonly TimeSpan m_timeToExpiration;
    private readonly object m_lockObject = new object();

    /// <summary>
    /// As a static field of a generic class, there is one logger per closed type, shared by every
    /// instance with the same type arguments.
    /// </summary>
    private static readonly ILog m_logger = LogManager.GetLogger($"MemoryCacheWithExpiration<{typeof(TInput)},{typeof(TOutput)}>");

    /// <summary>
    /// The default key is the input's ToString result, so inputs with equal string forms share an
    /// entry.
    /// </summary>
    public MemoryCacheWithExpiration(TimeSpan timeToExpiration, Func<TInput, TOutput> newItemCreator) : this(timeToExpiration, newItemCreator, x => x.ToString())
    {
    }

    public MemoryCacheWithExpiration(TimeSpan timeToExpiration, Func<TInput, TOutput> newItemCreator, Func<TInput, string> keySelector)
    {
        m_timeToExpiration = timeToExpiration;
        m_newItemCreator = newItemCreator ?? throw new ArgumentNullException(nameof(newItemCreator));
        m_keySelector = keySelector ?? throw new ArgumentNullException(nameof(keySelector));
        // The GUID suffix makes each instance's cache name distinct, even for instances with the
        // same type arguments.
        var cacheName = $"MemoryCacheWithExpiration_{typeof(TInput).Name}_{typeof(TOutput).Name}_{Guid.NewGuid()}";
        m_memoryCache = new MemoryCache(cacheName);
        m_logger.Info($"eventName=MemoryCacheInitialized cacheName={cacheName} expirationTimeMinutes={timeToExpiration.TotalMinutes:F2}");
    }

    public TOutput GetItem(TInput input)
    {
        var stopwatch = Stopwatch.StartNew();
        string cacheKey = null;
        
        try
        {
            // The key is computed inside the try block, so a failing selector is logged with a
            // null cacheKey and then rethrown.
            cacheKey = m_keySelector(input);
            
            // Try to get the item from the cache without lock first
            var cachedItem = m_memoryCache.Get(cacheKey) as CacheItemContainer;
            if (cachedItem != null)
            {
                stopwatch.Stop();
                m_logger.Debug($"eventName=CacheHit key={input} cacheKey={cacheKey} retrievalTimeMs={stopwatch.ElapsedMilliseconds}");
                return cachedItem.Value;
            }

        m_logger.Debug($"eventName=CacheMiss key={input} cacheKey={cacheKey} action=creatingNewItem");
        
            // Use lock only when we need to create a new item
            TOutput newValue;
            // One lock covers every key, so a slow creator for one key blocks misses on all other
            // keys.
            lock (m_lockObject)
            {
                // Double-check after acquiring lock
                cachedItem = m_memoryCache.Get(cacheKey) as CacheItemContainer;
                // Another thread may have stored the item while this one waited for the lock.
                if (cachedItem != null)
                {
                    stopwatch.Stop();
                    m_logger.Debug($"eventName=CacheHitAfterLock key={input} retrievalTimeMs={stopwatch.ElapsedMilliseconds}");
                    return cachedItem.Value;
                }
                
                // Create a new item
                newValue = m_newItemCreator(input);
                // The wrapper means a null result is still cached and found as a hit later. If the
                // creator throws, nothing is stored and the exception is handled by the catch
                // block.
                var newItem = new CacheItemContainer { OriginalKey = input, Value = newValue };
                
                // Store in cache
                var cacheItemPolicy = new CacheItemPolicy
                {
                    AbsoluteExpiration = DateTimeOffset.Now.Add(m_timeToExpiration)
                };
            
                // Expiration is absolute: with a 10-minute span, an item stored at time T is
                // dropped after T plus 10 minutes, however often it is read.
                m_memoryCache.Set(cacheKey, newItem, cacheItemPolicy);
            }
        
            stopwatch.Stop();
            m_logger.Debug($"eventName=ItemCreated key={input} cacheKey={cacheKey} creationTimeMs={stopwatch.ElapsedMilliseconds}");
            
            return newValue;
        }
        catch (Exception ex)
        {
            stopwatch.Stop();
            m_logger.Error($"eventName=GetItemError key={input} cacheKey={cacheKey} elapsedTimeMs={stopwatch.ElapsedMilliseconds}", ex);
            // A bare throw keeps the original stack trace after the error is logged.
            throw;
        }
    }

    public System.Collections.Generic.List<(TInput Input, TOutput Output)> GetAllItems()
    {
        var stopwatch = Stopwatch.StartNew();
        // The tuple element names differ from those in the return type, but tuples convert by
        // position, so this list is returned as is.
        var result = new System.Collections.Generic.List<(TInput OriginalKey, TOutput Value)>();
        
        try
        {
            // Only entries holding a CacheItemContainer are collected, and this code sets no
            // ordering.
            foreach (var item in m_memoryCache)
            {
                // Check if the cached item is our container type
                if (item.Value is CacheItemContainer cacheItemContainer)
                {
                    result.Add((cacheItemContainer.OriginalKey, cacheItemContainer.Value));
                }
            }
            
            stopwatch.Stop();
            m_logger.Debug($"eventName=GetAllItemsCompleted itemCount={result.Count} operationTimeMs={stopwatch.ElapsedMilliseconds}");
            
            return result;
        }
        catch (Exception ex)
        {
            stopwatch.Stop();
            m_logger.Error($"eventName=GetAllItemsError elapsedTimeMs={stopwatch.ElapsedMilliseconds}", ex);
            throw;
        }
    }
    
    public void ResetCache()
    {
        // Trim takes a percentage, so 100 asks the cache to evict all entries. The removed count
        // is not used, and this runs without the lock.
        var originalCount = m_memoryCache.Trim(100); // Remove 100% of items
    }

    public void Dispose()
    {
        m_logger.Debug("eventName=DisposeCalled");
        // The count is read before disposal so it can still be logged afterwards.
        var itemCount = m_memoryCache.GetCount();
        m_memoryCache.Dispose();
        m_logger.Info($"eventName=MemoryCacheDisposed itemCount={itemCount}");
    }
}
