/*
 * Pairs a field's data with the handler that processes it, and is itself both a field handler and
 * field data, so one object can be passed wherever either is expected. Both parts are settable, so
 * the pairing can be changed after creation.
 */
using CalnoRix.ZalriVio.Client.Observables;
using CalnoRix.ZalriVio.Client.Observables.DBEvents;
using CalnoRix.ZalriVio.Client.Streaming.Components;
using CalnoRix.ZalriVio.Client.Streaming.Converters;
using CalnoRix.ZalriVio.Client.Streaming.DataTypes;
using CalnoRix.ZalriVio.Client.Streaming.DataUpdaters;
using CalnoRix.ZalriVio.Client.Streaming.FieldDataBuilders;
using System;

namespace CalnoRix.ZalriVio.Client.Streaming.Interfaces
{
    public interface IFieldDataHandlerTuple : IFieldHandlerBase, IFieldData, IValueTypePair, ICloneable
    {
        IFieldData FieldData { get; set; }
        IFieldHandlerBase FieldHandler { get; set; }
    }
}
