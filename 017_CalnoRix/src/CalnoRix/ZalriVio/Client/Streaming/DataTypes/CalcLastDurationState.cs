/*
 * Picks a strategy for each connection event type; the strategy reports how long the previous
 * value lasted between two update times. Disconnect and Close share one instance, and Connect, Add
 * and Update share another.
 */
using System;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.Streaming.DataTypes
{
    public abstract class CalcLastDurationState
    {
        public static CalcLastDurationState DisconnectCalcLastDurationState = new DisconnectCalcLastDurationState();
        public static CalcLastDurationState ConnectCalcLastDurationState = new ConnectCalcLastDurationState();

        /// <summary>
        /// Initialized after the two fields above in declaration order, so it captures their
        /// instances; event types missing here make the indexer throw KeyNotFoundException.
        /// </summary>
        public static readonly Dictionary<EventTypeEnum, CalcLastDurationState> ConnectionStateMap =
            new Dictionary<EventTypeEnum, CalcLastDurationState>
            {
                {EventTypeEnum.Disconnect, DisconnectCalcLastDurationState},
                {EventTypeEnum.Connect, ConnectCalcLastDurationState},
                {EventTypeEnum.Close, DisconnectCalcLastDurationState},
                {EventTypeEnum.Add, ConnectCalcLastDurationState},
                {EventTypeEnum.Update, ConnectCalcLastDurationState},
            };

        public abstract TimeSpan GetLastDuration(DateTime updateTime, DateTime lastUpdateTime);
    }
}
