/*
 * Wraps a channel and a flag for whether it was added, exposing both read-only, along with
 * settable update-time and time-context stamps required by its interfaces.
 */
using CalnoRix.ZalriVio.Client.Observables.DBEvents;
using CalnoRix.ZalriVio.Client.ResourceConnectionStates;
using CalnoRix.ZalriVio.ColumnSet.Columns.ProductionServer;
using CalnoRix.ZalriVio.Common;
using CalnoRix.ZalriVio.DBAccess;
using CalnoRix.ZalriVio.Infra;
using CalnoRix.ZalriVio.Infrastructure;
using CalnoRix.ZalriVio.Logging;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Storage;
using System;
using System.Collections.Concurrent;

namespace CalnoRix.ZalriVio.Client.Records.DB.Observers
{
    public class ChannelEventArgsWrapper : IChannelEventArgs, ITimeFramed, ITimeStamped
    {
        private readonly ChannelInfo _channel;
        private readonly bool _isAdd;

        /// <summary>
        /// Both stamps start at DateTime.MinValue and stay there until a caller assigns them, so
        /// MinValue means not yet stamped.
        /// </summary>
        private DateTime _timestamp = DateTime.MinValue;
        private DateTime _timeContext = DateTime.MinValue;

        public ChannelEventArgsWrapper(ChannelInfo channel, bool isAdd)
        {
            _channel = channel;
            _isAdd = isAdd;
        }

        public ChannelInfo Channel => _channel;
        public bool IsAdd => _isAdd;

        /// <summary>
        /// UpdateTime just reads and writes the private timestamp field, with no validation.
        /// </summary>
        public DateTime UpdateTime { get => _timestamp; set => _timestamp = value; }
        public DateTime TimeContext { get => _timeContext; set => _timeContext = value; }
    }
}
