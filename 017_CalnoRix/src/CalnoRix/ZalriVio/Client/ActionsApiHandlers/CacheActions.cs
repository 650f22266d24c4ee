/*
 * Caches the action list built by an inner list builder in the process-wide MemoryCache and
 * rebuilds it only when it is stale. The inner builder's InstructionChanged event stamps
 * _lastUpdate and is re-raised to this object's subscribers. ListAll compares that stamp with
 * _lastBuild and, when the list is missing or older than the last change, runs the inner ListAll
 * on a worker task bounded by a 60-second window. A semaphore lets one caller rebuild at a time.
 * The file also holds the conversion result type and the filter that picks built-in actions.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Caching;
using System.Threading;
using FolderTreeSync;
using log4net;

namespace CalnoRix.ZalriVio.Client.ActionsApiHandlers
{
    /// <summary>
    /// Outcome of converting a request: ActionRequest on success, or a non-default ErrorCode that
    /// callers test with IsError.
    /// </summary>
    public class ConvertRequestResult<R>
    {
        public R ActionRequest { get; set; }

        public string InstructionName { get; set; }

        public ActionsAPIErrorCode ErrorCode { get; set; }
}
    public class BuiltInActionsBuilder : ActionBuilderBase
    {
        private readonly GuidFilter _guidFilter = new GuidFilter();

        public BuiltInActionsBuilder() : base()
        {
        }

        protected override bool ActionFilter(CalnoRix.ZalriVio.Instructions.Instruction i)
        {
            // An instruction is accepted when it exists, is browsable or has a secondary GUID, and
            // does not have a primary GUID. A primary GUID excludes it even when it is browsable,
            // and an accepted instruction is still rejected when IsSBA is set.
            var isValidInstruction = i != null &&
                                     (i.Browsable || _guidFilter.IsSecondaryGuid(i.ID)) &&
                                     !_guidFilter.IsPrimaryGuid(i.ID);
            switch (isValidInstruction)
            {
                case false:
                    return false;
            }

            return !i.IsSBA;
        }
    }

    public class CacheActionBuilder : ICacheActionsBuilder
    {
        private static readonly ILog _logger = LogManager.GetLogger("WebSocketActionsAPIProvider");
        /// <summary>
        /// NotRemovable keeps the shared cache from evicting the list under memory pressure, so the
        /// list leaves only through Dispose or replacement.
        /// </summary>
        private static readonly CacheItemPolicy _itemPolicy = new CacheItemPolicy() { Priority = CacheItemPriority.NotRemovable };

        private readonly IListActionsBuilder _actionBuilder;
        private readonly SemaphoreSlim _semaphore = new SemaphoreSlim(1, 1);
        private MemoryCache _cache;
        private readonly string _key;

        private long _lastUpdate;
        private long _lastBuild;
        private readonly TimeSpan _cachingWindow = TimeSpan.FromSeconds(60);
        private readonly string _instructionType;
        public DateTime LastBuild => new DateTime(_lastBuild);
        public DateTime LastUpdate => new DateTime(_lastUpdate);
        public string InstructionType => _instructionType;

        public CacheActionBuilder(IListActionsBuilder actionBuilder, string instructionType)
        {
            _instructionType = instructionType;
            _actionBuilder = actionBuilder;
            _actionBuilder.InstructionChanged += ActionChanged;
            // MemoryCache.Default is shared by the whole process, so each instance uses a fresh
            // GUID key to keep its list apart from other builders.
            _key = Guid.NewGuid().ToString();
            _cache = MemoryCache.Default;
        }

        private void ActionChanged(object sender, InstructionEventArgs e)
        {
            _logger.Debug($"ActionChanged type {InstructionType} Title={e.Info}");
            // Interlocked makes the 64-bit tick write atomic with respect to the reads in ListAll
            // and IsExpired.
            Interlocked.Exchange(ref _lastUpdate, DateTime.UtcNow.Ticks);
            InstructionChanged?.Invoke(this, e);
        }

        public event EventHandler<InstructionEventArgs> InstructionChanged;

        public IEnumerable<object> ListAll()
        {
            // If the semaphore is not gained within 60 seconds, no rebuild is tried and the
            // current cached value is returned, which may be null.
            if (_semaphore.Wait(_cachingWindow))
            {
                try
                {
                    if (IsExpired())
                    {
                        // The build is stamped with its start, so a change noticed while it runs
                        // leaves the list expired.
                        var buildStart = DateTime.UtcNow.Ticks;
                        var task = System.Threading.Tasks.Task.Factory.StartNew(() => _actionBuilder.ListAll());
                        // WaitAny returns 0 when the build task ends first. A faulted build also
                        // ends it, and task.Result then throws AggregateException, which the catch
                        // block logs. On timeout the stamps stay as they are, so the next call
                        // retries while any old list is still served.
                        if (System.Threading.Tasks.Task.WaitAny(task, System.Threading.Tasks.Task.Delay(_cachingWindow)) == 0)
                        {
                            _logger.Debug($"ListAll instructionType={InstructionType} lastBuild={LastBuild} lastUpdate={LastUpdate} cache data expired");
                            _cache.Set(_key, task.Result, _itemPolicy);
                            // The stamp is set only after the new list is stored, so a failed Set
                            // leaves the list expired.
                            var now = Interlocked.Exchange(
                                ref _lastBuild,
                                buildStart);
                        }
                        else
                        {
                            _logger.Debug($"ListAll instructionType={InstructionType} lastBuild={LastBuild} lastUpdate={LastUpdate} timeout reached or failed");
                        }
                    }
                    else
                    {
                        _logger.Debug($"ListAll instructionType={InstructionType} lastBuild={LastBuild} lastUpdate={LastUpdate} cache data used");
                    }
                }
                catch (Exception ex)
                {
                    _logger.Error($"ListAll failed instructionType={InstructionType} error={ex}");
                }
                finally
                {
                    int releasedCount = _semaphore.Release();
                }
            }
            // Returns null until a first build succeeds.
            return _cache.Get(_key) as IEnumerable<object>;
        }

        public bool IsExpired()
        {
            // With _lastBuild at tick 500 and a change at tick 700, 500 < 700 holds, so the list
            // is expired even though an entry exists.
            return !_cache.Contains(_key) || _lastBuild < _lastUpdate;
        }

        public void Dispose()
        {
            // Unsubscribes first so the inner builder can no longer call ActionChanged, then
            // disposes it and drops this instance's cache entry.
            _actionBuilder.InstructionChanged -= ActionChanged;
            _actionBuilder?.Dispose();
            _cache.Remove(_key);
        }
    }
}
