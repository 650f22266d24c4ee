/*
 * Plain model types for query statistics and request limits: an immutable event argument carrying
 * counts and timings, a mutable counter that remembers its peak, and immutable records of the
 * remaining read allowance overall and per client. Callers supply every value, and none of these
 * types computes or validates them.
 */
using System;
using System.Collections.Generic;

namespace AzureCloud.API.Models
{
    /// <summary>
    /// Every value is fixed in the constructor and exposed through read-only properties, so each
    /// handler that receives the same instance sees the same statistics.
    /// </summary>
    public class QueryStatisticsEventArgs : EventArgs
    {
        private readonly int _totalItems;
        private readonly TimeSpan _lastProcessTime;
        private readonly long _collectionProcessingTime;
        private readonly int _chunkSize;

        public QueryStatisticsEventArgs(int totalItems, TimeSpan lastProcessTime, long collectionProcessingTime, int chunkSize)
        {
            _totalItems = totalItems;
            _lastProcessTime = lastProcessTime;
            _collectionProcessingTime = collectionProcessingTime;
            _chunkSize = chunkSize;
        }

        public int TotalItems => _totalItems;
        public TimeSpan LastProcessTime => _lastProcessTime;
        public long CollectionProcessingTime => _collectionProcessingTime;
        public int ChunkSize => _chunkSize;
    }

    public class ThrottlingItem
    {
        private int _currentValue;
        private int _maxValue;

        public ThrottlingItem()
        {
        }

        public int MaxValue
        {
            get
            {
                return _maxValue;
            }
            set
            {
                _maxValue = value;
            }
        }

        public int CurrentValue
        {
            get
            {
                return _currentValue;
            }
            // Setting CurrentValue also raises MaxValue when needed: setting 5 then 3 leaves
            // CurrentValue at 3 and MaxValue at 5. Writing MaxValue directly skips this step, so
            // MaxValue can sit below CurrentValue until the next CurrentValue write.
            set
            {
                _currentValue = value;
                MaxValue = Math.Max(MaxValue, _currentValue);
            }
        }
    }
    public class RemainingClientRequestsInfo
    {
        private readonly string _clientId;
        private readonly int _remainingRequests;

        public RemainingClientRequestsInfo(string clientId, int remainingRequests)
        {
            _clientId = clientId;
            _remainingRequests = remainingRequests;
        }

        public string ClientId => _clientId;
        public int RemainingRequests => _remainingRequests;
    }

    public class RemainingRequestsInfo
    {
        private readonly int _allowedReadRequests;
        private readonly IReadOnlyCollection<RemainingClientRequestsInfo> _remainingClientRequestsInfos;

        /// <summary>
        /// The collection reference is stored as passed rather than copied, and neither argument is
        /// checked.
        /// </summary>
        public RemainingRequestsInfo(int allowedReadRequests, IReadOnlyCollection<RemainingClientRequestsInfo> remainingClientRequestsInfos)
        {
            _allowedReadRequests = allowedReadRequests;
            _remainingClientRequestsInfos = remainingClientRequestsInfos;
        }

        public int AllowedReadRequests => _allowedReadRequests;
        public IReadOnlyCollection<RemainingClientRequestsInfo> RemainingClientRequestsInfos => _remainingClientRequestsInfos;
    }
}
