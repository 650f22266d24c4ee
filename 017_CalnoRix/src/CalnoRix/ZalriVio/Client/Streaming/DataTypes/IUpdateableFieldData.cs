using CalnoRix.ZalriVio.Client.Observables.DBEvents;
using CalnoRix.ZalriVio.Client.Streaming.Interfaces;
using System;

namespace CalnoRix.ZalriVio.Client.Streaming.DataTypes
{
    // Represents the progressive value of a single Schema column
    // E.G for activity, EndTime needs to be divided by the number of cycles elapsed (last known value)
    public interface IUpdateableFieldData : IFieldData
    {
        /// <summary>
        /// Takes the time explicitly, so the result can depend on when it is asked for.
        /// </summary>
        IFieldData GetFieldData(ITimedData timedData, DateTime updateTime);

        void Reset();

        /// <summary>
        /// The last argument is an EventTypeEnum despite its name, and as a flags value it may hold
        /// several events.
        /// </summary>
        void Update(ITimedData timedData, IFieldData updatedField, DateTime timestamp, EventTypeEnum disconnect);

        void Align(ITimedData timedData, IFieldData updatedField, DateTime timestamp, EventTypeEnum eventType);
    }
}
