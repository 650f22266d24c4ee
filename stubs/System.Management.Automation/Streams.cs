// Stands in for the streams of System.Management.Automation: what a cmdlet writes besides its
// output, as the host keeps it.
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace System.Management.Automation
{
    public class PSDataCollection<T> : IEnumerable<T>
    {
        private readonly List<T> _items = new List<T>();

        public int Count => _items.Count;

        public T this[int index] => _items[index];

        /// <summary>
        /// Raised after each item is added, with its index.
        /// </summary>
        public event EventHandler<DataAddedEventArgs> DataAdded;

        public void Add(T item)
        {
            _items.Add(item);
            DataAdded?.Invoke(this, new DataAddedEventArgs(_items.Count - 1));
        }

        /// <summary>
        /// Takes every item out of the collection.
        /// </summary>
        public Collection<T> ReadAll()
        {
            var items = new Collection<T>(new List<T>(_items));
            _items.Clear();
            return items;
        }

        public IEnumerator<T> GetEnumerator() => _items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public sealed class DataAddedEventArgs : EventArgs
    {
        internal DataAddedEventArgs(int index)
        {
            Index = index;
        }

        public int Index { get; }
    }

    public sealed class PSDataStreams
    {
        public PSDataCollection<ErrorRecord> Error { get; } = new PSDataCollection<ErrorRecord>();

        public PSDataCollection<WarningRecord> Warning { get; } = new PSDataCollection<WarningRecord>();

        public PSDataCollection<DebugRecord> Debug { get; } = new PSDataCollection<DebugRecord>();

        public PSDataCollection<ProgressRecord> Progress { get; } = new PSDataCollection<ProgressRecord>();
    }

    /// <summary>
    /// A record a script writes to the progress stream.
    /// </summary>
    public class ProgressRecord
    {
    }

    public abstract class InformationalRecord
    {
        internal InformationalRecord(string message)
        {
            Message = message;
        }

        public string Message { get; }

        public override string ToString() => Message;
    }

    public class WarningRecord : InformationalRecord
    {
        public WarningRecord(string message) : base(message)
        {
        }
    }

    public class DebugRecord : InformationalRecord
    {
        public DebugRecord(string message) : base(message)
        {
        }
    }
}
