/*
 * Maps an observable event kind and a connectivity flag onto an EventTypeEnum value.
 */
using CalnoRix.ZalriVio.Client.Observables;
using CalnoRix.ZalriVio.Client.Streaming.DataTypes;

namespace CalnoRix.ZalriVio.Client.Streaming.FieldDataBuilders
{
    public interface IEventTypeGenerator
    {
        EventTypeEnum Create(ObservableEventKind eventKind, bool connectivity);
    }
}
