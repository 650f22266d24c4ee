using System;
using System.Collections.Generic;
using System.Linq;

namespace CalnoRix.ZalriVio.Client.ModelView.ViewModels
{
    /// <summary>
    /// Change requests waiting for a view model, one per record: a newer request for a record
    /// replaces the older one in its place. Reading a record with no request gives null.
    /// </summary>
    public class BufferRequestsQueue
    {
        private readonly Dictionary<Guid, RecordChangeRequest> _requests = new Dictionary<Guid, RecordChangeRequest>();
        private readonly List<Guid> _order = new List<Guid>();

        public RecordChangeRequest this[Guid recordGuid]
        {
            get
            {
                lock (_requests)
                {
                    return _requests.TryGetValue(recordGuid, out var request) ? request : null;
                }
            }
            set
            {
                lock (_requests)
                {
                    if (!_requests.ContainsKey(recordGuid))
                    {
                        _order.Add(recordGuid);
                    }
                    _requests[recordGuid] = value;
                }
            }
        }

        public int Count
        {
            get
            {
                lock (_requests)
                {
                    return _requests.Count;
                }
            }
        }

        /// <summary>Takes every waiting request, in the order their records first came.</summary>
        public List<RecordChangeRequest> DequeueAll()
        {
            lock (_requests)
            {
                var all = _order.Select(id => _requests[id]).ToList();
                Clear();
                return all;
            }
        }

        public void Clear()
        {
            lock (_requests)
            {
                _requests.Clear();
                _order.Clear();
            }
        }
    }
}
