/*
 * Converts record events from gRPC package form into the communication data model, one layer at a
 * time. A sequence of package collections becomes an InformationSourceEvents collection, each
 * package collection becomes a RecordEventCollection, and each event becomes a RecordEvent through
 * the private per-event mapper. Record data is converted by ToRecordData and the instance ID by
 * FromGrpcString.
 */
using System.Collections.ObjectModel;
using System.Linq;

using CalnoRix.ZalriVio.Communication.Outbound.Grpc;

namespace FolderTreeSync
{
    internal static class RecordEventMapper
    {
        public static global::CalnoRix.ZalriVio.Communication.Data.InformationSourceEvents ToInformationSourceEvents(this global::System.Collections.Generic.IEnumerable<global::PRINENOR.Package.RecordEventCollection> collections)
        {
            // The order of the input collections is kept, and a null sequence throws from Select.
            return collections.Select(collection => collection.ToRecordEventCollection()).ToCollection<global::CalnoRix.ZalriVio.Communication.Data.InformationSourceEvents, global::CalnoRix.ZalriVio.Communication.Data.RecordEventCollection>();
        }
        public static global::CalnoRix.ZalriVio.Communication.Data.RecordEventCollection ToRecordEventCollection(this global::PRINENOR.Package.RecordEventCollection recordEventCollection)
        {
            return new global::CalnoRix.ZalriVio.Communication.Data.RecordEventCollection()
            {
                // Null Events stays null rather than becoming an empty collection.
                // IsExtensionUpdate is copied, and InstanceId is converted from its gRPC string
                // form.
                Events = recordEventCollection.Events?.Select(recordEvent => recordEvent.ToRecordEvent()).ToCollection<Collection<global::CalnoRix.ZalriVio.Communication.Data.RecordEvent>, global::CalnoRix.ZalriVio.Communication.Data.RecordEvent>(),
                IsExtensionUpdate = recordEventCollection.IsExtensionUpdate,
                InstanceId = recordEventCollection.InstanceId.FromGrpcString()
            };
        }
        private static global::CalnoRix.ZalriVio.Communication.Data.RecordEvent ToRecordEvent(this global::PRINENOR.Package.RecordEvent recordEvent)
        {
            return new global::CalnoRix.ZalriVio.Communication.Data.RecordEvent()
            {
                // Null Data maps to null Data, and EventType is copied unchanged.
                Data = recordEvent.Data?.ToRecordData(),
                EventType = recordEvent.EventType
            };
        }
    }
}
