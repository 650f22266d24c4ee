/*
 * Maps an observable event kind and a connectivity flag to the event type recorded for it.
 */
namespace CalnoRix.ZalriVio.Client.Streaming.FieldDataBuilders
{
    using System;
    using CalnoRix.ZalriVio.Client.Observables;
    using CalnoRix.ZalriVio.Client.Streaming.DataTypes;

    public class DefaultEventTypeGenerator : IEventTypeGenerator
    {
        /// <summary>
        /// With connectivity, Add and Update both map to Connect and Remove maps to Disconnect.
        /// Without it, they map to Add, Update and Close.
        /// </summary>
        public EventTypeEnum Create(ObservableEventKind eventKind, bool connectivity)
        {
            switch (eventKind)
            {
                case ObservableEventKind.Add:
                    return connectivity ? EventTypeEnum.Connect : EventTypeEnum.Add;
                case ObservableEventKind.Update:
                    return connectivity ? EventTypeEnum.Connect : EventTypeEnum.Update;
                case ObservableEventKind.Remove:
                    return connectivity ? EventTypeEnum.Disconnect : EventTypeEnum.Close;
            }
            // Any kind other than Add, Update or Remove is rejected.
            throw new ArgumentOutOfRangeException(nameof(eventKind), eventKind, null);
        }
    }

    public class EventTableEventTypeGenerator : IEventTypeGenerator
    {
        /// <summary>
        /// Ignores both inputs and returns Event, which is the flag the event table adapter keeps.
        /// </summary>
        public EventTypeEnum Create(ObservableEventKind eventKind, bool connectivity)
        {
            return EventTypeEnum.Event;
        }
    }
}
