/*
 * Marks a scope of cache work on the calling thread. The first transaction built on a thread
 * becomes Current, and later ones built while it is live do not replace it. Only disposing that
 * owning instance clears Current again, so it belongs in a using block.
 */
namespace CalnoRix.ZalriVio.Client
{
    using CalnoRix.ZalriVio.Client.Interfaces.Impl;
    using CalnoRix.ZalriVio.Client.Records;
    using System;

    public class CacheTransaction : IDisposable
    {
        /// <summary>
        /// ThreadStatic gives each thread its own Current, so disposing a transaction on another
        /// thread than its creator leaves the creator's Current set.
        /// </summary>
        [ThreadStatic]
        private static CacheTransaction current;
        private CacheTransactionType _type;
        private DateTime _startTimeUtc;
        private paRepositoryRecord _informationSource;

        public CacheTransaction(CacheTransactionType type)
        {
            this.Type = type;
            this.StartTimeUtc = ZalriVioSession.UtcNow;

            if (current == null)
                current = this;
        }

        public CacheTransactionType Type
        {
            get { return this._type; }
            private set { this._type = value; }
        }

        public DateTime StartTimeUtc
        {
            get { return this._startTimeUtc; }
            private set { this._startTimeUtc = value; }
        }

        public static CacheTransaction Current
        {
            get { return current; }
        }

        public void Dispose()
        {
            if (object.ReferenceEquals(current, this))
                current = null;
        }

        public paRepositoryRecord InformationSource
        {
            get { return this._informationSource; }
            set { this._informationSource = value; }
        }
    }
}
