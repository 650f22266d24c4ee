/*
 * Converts between the generated gRPC and protobuf message types and the domain types of the
 * ZalriVio namespaces, using extension methods. Inbound, an instruction description and its two
 * handler components become domain objects, and monitor endpoints are mapped both ways. Outbound,
 * a computer snapshot is walked from the top down: record tables become records, and each record's
 * property updates are sent by runtime type to one typed field of a wire PropertyUpdate. Nested
 * values such as time spans, performance data and counters each get their own small converter.
 * Record event collections are converted the same way, and most missing nested objects become
 * unset fields or empty repeated fields.
 */
using System;
using System.Linq;
using FolderTreeSync;
using StringExtensions = CalnoRix.ZalriVio.Communication.Outbound.Grpc.StringExtensions;
namespace A
{
    ///Converters of Protoserializable objects
    internal static class InstructionInfoConverter
    {
        /// <summary>
        /// Builds a domain InstructionInfo from its wire form, field by field. The source must be
        /// non-null, because its Id is read first without a check. Text fields go through
        /// FromGrpcString, and numeric and boolean fields are copied as they are.
        /// </summary>
        public static CalnoRix.ZalriVio.Instructions.InstructionInfo ToInstructionInfo(this ZalriVio.Communication.Grpc.v1.InstructionInfoData source)
        {
            // The two enums are cast by numeric value, so the wire and domain enums must keep the
            // same numbering; a number with no match passes through as an unnamed enum value.
            // AllowedEntityTypes is copied to a new array only when present, and each handler is
            // converted only when set, so it stays null otherwise.
            return new CalnoRix.ZalriVio.Instructions.InstructionInfo
            {
                ID = StringExtensions.FromGrpcString(source.Id),
                AllowedEntities = source.AllowedEntities,
                AllowedEntityTypes = source.AllowedEntityTypes?.ToArray(),
                AtomicEntity = source.AtomicEntity,
                ExecutionContext = (CalnoRix.ZalriVio.Instructions.eActionExecutionContext)source.ExecutionContext,
                EncrypteData = source.EncryptedData,
                Title = StringExtensions.FromGrpcString(source.Title),
                Description = StringExtensions.FromGrpcString(source.Description),
                DefaultTimeoutInSec = source.DefaultTimeoutInSec,
                Browsable = source.Browsable,
                Category = StringExtensions.FromGrpcString(source.Category),
                ActionCategory = StringExtensions.FromGrpcString(source.ActionCategory),
                SecurityCategory = StringExtensions.FromGrpcString(source.SecurityCategory),
                SecurityDescription = StringExtensions.FromGrpcString(source.SecurityDescription),
                SecurityActionType = (CalnoRix.ZalriVio.Instructions.SecurityActionType)source.SecurityActionType,
                SecurityPlicyTitle = StringExtensions.FromGrpcString(source.SecurityPolicyTitle),
                IsPemission = source.IsPermission,
                IsAuditable = source.IsAuditable,
                IsEvaluatable = source.IsEvaluatable,
                IsPersistentConnection = source.IsPersistentConnection,
                IsSBA = source.IsSba,
                RegDisplayName = StringExtensions.FromGrpcString(source.RegDisplayName),
                RunAllRecordsInOneAction = source.RunAllRecordsInOneAction,
                MaxSelectedRows = source.MaxSelectedRows,
                MaxIdleTime = source.MaxIdleTime,
                ActionHandler = source.ActionHandler?.ToComponentInfo(),
                EventHandler = source.EventHandler?.ToComponentInfo()
            };
        }

        /// <summary>
        /// Maps one handler description. The class name, the assembly path and the assembly content
        /// all go through FromGrpcString, and nothing else is carried.
        /// </summary>
        private static CalnoRix.ZalriVio.Instructions.ComponentInfo ToComponentInfo(this ZalriVio.Communication.Grpc.v1.ComponentInfoData source)
        {
            return new CalnoRix.ZalriVio.Instructions.ComponentInfo
            {
                ClassName = StringExtensions.FromGrpcString(source.ClassName),
                AssemblyPath = StringExtensions.FromGrpcString(source.AssemblyPath),
                AssemblyContent = StringExtensions.FromGrpcString(source.AssemblyContent)
            };
        }
    }
    ///Converters of Protoserializable objects
    internal static class MonitorEndpointConverter
    {
        /// <summary>
        /// Passes only the server address to the domain constructor, so any other state of the
        /// domain object comes from that constructor.
        /// </summary>
        public static CalnoRix.ZalriVio.Communication.Outbound.MonitorEndpointData ToMonitorEndpointData(this ZalriVio.Communication.Grpc.v1.MonitorEndpointDto source)
        {
            return new CalnoRix.ZalriVio.Communication.Outbound.MonitorEndpointData(source.ServerAddress);
        }
        /// <summary>
        /// The reverse of the conversion above, again copying only ServerAddress, so a round trip
        /// keeps the address and nothing more.
        /// </summary>
        public static ZalriVio.Communication.Grpc.v1.MonitorEndpointDto ToMonitorEndpointDto(this CalnoRix.ZalriVio.Communication.Outbound.MonitorEndpointData source)
        {
            return new ZalriVio.Communication.Grpc.v1.MonitorEndpointDto()
            {
                ServerAddress = source.ServerAddress,
            };
        }
    }
    ///Converters of Protoserializable objects
    internal static class ComputerSnapshotConverter
    {
        /// <summary>
        /// Builds the wire snapshot from a non-null domain snapshot; a missing Machine leaves that
        /// field unset. Scalar fields are assigned directly, and string fields pass through
        /// ToGrpcString.
        /// </summary>
        public static PRINENOR.Package.ComputerSnapshot ToGrpc(this CalnoRix.ZalriVio.Communication.Data.ComputerSnapshot source)
        {
            var oResult = new PRINENOR.Package.ComputerSnapshot
            {
                Machine = source.Machine?.ToGrpc()
            };
            // The repeated fields on the wire message can only be filled, not replaced. Each
            // collection is therefore converted by its own ToGrpc overload and appended with Add,
            // which runs the lazy Select at once. The collection overloads shown here return an
            // empty sequence for a null collection, because RepeatedField.Add rejects a null
            // sequence.
            oResult.Sessions.Add(source.Sessions.ToGrpc());
            oResult.Processes.Add(source.Processes.ToGrpc());
            oResult.LogicalDisks.Add(source.LogicalDisks.ToGrpc());
            oResult.BrowserURLs.Add(source.BrowserURLs.ToGrpc());
            oResult.SystemTimeFormat = StringExtensions.ToGrpcString(source.SystemTimeFormat);
            oResult.ExtentionData.Add(source.ExtentionData.ToGrpc());
            oResult.SnapshotType = source.SnapshotType;
            oResult.InstanceId = StringExtensions.ToGrpcString(source.InstanceId);
            oResult.FsLogixDisks.Add(source.FsLogixDisks.ToGrpc());
            oResult.Services.Add(source.Services.ToGrpc());
            oResult.NetworkDrives.Add(source.NetworkDrives.ToGrpc());
            return oResult;
        }

        /// <summary>
        /// Converts each table in order. A null collection yields an empty sequence instead of
        /// null, so the caller's Add keeps working.
        /// </summary>
        private static System.Collections.Generic.IEnumerable<PRINENOR.Package.RecordTableData> ToGrpc(this CalnoRix.ZalriVio.Communication.Data.RecordTableDataCollection source)
        {
            return source?.Select(oD => oD.ToGrpc()) ?? Enumerable.Empty<PRINENOR.Package.RecordTableData>();
        }

        /// <summary>
        /// The Records collection initializer appends into the generated repeated field, which has
        /// no setter. A null Records collection yields no records.
        /// </summary>
        private static PRINENOR.Package.RecordTableData ToGrpc(this CalnoRix.ZalriVio.Communication.Data.RecordTableData source)
        {
            return new PRINENOR.Package.RecordTableData
            {
                Name = StringExtensions.ToGrpcString(source.Name),
                Records = { source.Records.ToGrpc() }
            };
        }

        /// <summary>
        /// Applies the same null-to-empty rule as the table collection, here to the records of one
        /// table.
        /// </summary>
        private static System.Collections.Generic.IEnumerable<PRINENOR.Package.ZalriVioRecordData> ToGrpc(this CalnoRix.ZalriVio.Communication.Data.RecordDataCollection source)
        {
            return source?.Select(oD => oD.ToGrpc()) ?? Enumerable.Empty<PRINENOR.Package.ZalriVioRecordData>();
        }

        /// <summary>
        /// Public, so callers outside the snapshot path can convert a single record. The table name
        /// and record id go through ToGrpcString, and each property update is appended in its
        /// original order.
        /// </summary>
        public static PRINENOR.Package.ZalriVioRecordData ToGrpc(this CalnoRix.ZalriVio.Schema.ZalriVioRecordData source)
        {
            return new PRINENOR.Package.ZalriVioRecordData
            {
                TableName = StringExtensions.ToGrpcString(source.TableName),
                RecordId = StringExtensions.ToGrpcString(source.RecordId),
                Properties = { source.Properties.ToGrpc() }
            };
        }

        private static System.Collections.Generic.IEnumerable<PRINENOR.Package.PropertyUpdate> ToGrpc(this CalnoRix.ZalriVio.Schema.Properties.PropertyUpdateCollection source)
        {
            return source?.Select(oD => oD.ToGrpc()) ?? Enumerable.Empty<PRINENOR.Package.PropertyUpdate>();
        }
        /// <summary>
        /// Builds the typed payload first and then sets the name once on the outer message, so the
        /// name is not repeated inside each typed variant. A null update makes CreatePropertyUpdate
        /// throw NotSupportedException before the name is read.
        /// </summary>
        private static PRINENOR.Package.PropertyUpdate ToGrpc(this CalnoRix.ZalriVio.Schema.Properties.PropertyUpdate source)
        {
            var oResult = CreatePropertyUpdate(source);
            oResult.PropertyName = StringExtensions.ToGrpcString(source.PropertyName);
            return oResult;
        }

        ///For grpc update, name of property should be defined once and bound to the top update object and not per individual object
        private static PRINENOR.Package.PropertyUpdate CreatePropertyUpdate(CalnoRix.ZalriVio.Schema.Properties.PropertyUpdate source)
        {
            // Cases are tried from top to bottom and the first type pattern that matches wins. If
            // one update type derives from another, the more specific one must come first. A null
            // source matches no type pattern and falls into the default case.
            switch (source)
            {
                // Nullable numbers fall back to zero and nullable booleans fall back to false. On
                // the wire, a missing value therefore cannot be told apart from a real zero or
                // false.
                case CalnoRix.ZalriVio.Schema.Properties.Int32Update data:
                    return new PRINENOR.Package.PropertyUpdate()
                    {
                        Int32Update = new PRINENOR.Package.Int32Update
                        {
                            InnerValue = data.InnerValue ?? 0,
                        }
                    };
                case CalnoRix.ZalriVio.Schema.Properties.Int64Update data:
                    return new PRINENOR.Package.PropertyUpdate()
                    {
                        Int64Update = new PRINENOR.Package.Int64Update
                        {
                            InnerValue = data.InnerValue ?? 0,
                        }
                    };
                case CalnoRix.ZalriVio.Schema.Properties.UInt32Update data:
                    return new PRINENOR.Package.PropertyUpdate()
                    {
                        UInt32Update = new PRINENOR.Package.UInt32Update
                        {
                            InnerValue = data.InnerValue ?? 0,
                        }
                    };
                case CalnoRix.ZalriVio.Schema.Properties.UInt64Update data:
                    return new PRINENOR.Package.PropertyUpdate()
                    {
                        UInt64Update = new PRINENOR.Package.UInt64Update
                        {
                            InnerValue = data.InnerValue ?? 0,
                        }
                    };
                case CalnoRix.ZalriVio.Schema.Properties.StringUpdate data:
                    return new PRINENOR.Package.PropertyUpdate()
                    {
                        StringUpdate = new PRINENOR.Package.StringUpdate
                        {
                            InnerValue = StringExtensions.ToGrpcString(data.InnerValue),
                        }
                    };
                case CalnoRix.ZalriVio.Schema.Properties.BooleanUpdate data:
                    return new PRINENOR.Package.PropertyUpdate()
                    {
                        BooleanUpdate = new PRINENOR.Package.BooleanUpdate
                        {
                            InnerValue = data.InnerValue ?? false,
                        }
                    };
                // Message-typed values such as timestamps use a null-conditional call instead, so
                // a missing value leaves InnerValue unset rather than filled with a default.
                case CalnoRix.ZalriVio.Schema.Properties.DateTimeUpdate data:
                    return new PRINENOR.Package.PropertyUpdate()
                    {
                        DateTimeUpdate = new PRINENOR.Package.DateTimeUpdate
                        {
                            InnerValue = data.InnerValue?.ToProtoTimestamp(),
                        }
                    };
                case CalnoRix.ZalriVio.Schema.Properties.TimeSpanUpdate data:
                    return new PRINENOR.Package.PropertyUpdate()
                    {
                        TimeSpanUpdate = new PRINENOR.Package.TimeSpanUpdate
                        {
                            InnerValue = data.InnerValue?.ToGrpc(),
                        }
                    };
                case CalnoRix.ZalriVio.Schema.Properties.ProcessAffinityClassUpdate data:
                    return new PRINENOR.Package.PropertyUpdate()
                    {
                        ProcessAffinityClassUpdate = new PRINENOR.Package.ProcessAffinityClassUpdate
                        {
                            InnerValue = data.InnerValue?.ToGrpc(),
                        }
                    };
                case CalnoRix.ZalriVio.Schema.Properties.MemorySizeClassUpdate data:
                    return new PRINENOR.Package.PropertyUpdate()
                    {
                        MemorySizeClassUpdate = new PRINENOR.Package.MemorySizeClassUpdate
                        {
                            InnerValue = data.InnerValue?.ToGrpc(),
                        }
                    };
                case CalnoRix.ZalriVio.Schema.Properties.PerfDataUpdate data:
                    return new PRINENOR.Package.PropertyUpdate()
                    {
                        PerfDataUpdate = new PRINENOR.Package.PerfDataUpdate
                        {
                            InnerValue = data.InnerValue?.ToGrpc(),
                        }
                    };
                case CalnoRix.ZalriVio.Schema.Properties.SingleUpdate data:
                    return new PRINENOR.Package.PropertyUpdate()
                    {
                        SingleUpdate = new PRINENOR.Package.SingleUpdate
                        {
                            InnerValue = data.InnerValue ?? 0,
                        }
                    };
                case CalnoRix.ZalriVio.Schema.Properties.DoubleUpdate data:
                    return new PRINENOR.Package.PropertyUpdate()
                    {
                        DoubleUpdate = new PRINENOR.Package.DoubleUpdate
                        {
                            InnerValue = data.InnerValue ?? 0,
                        }
                    };
                case CalnoRix.ZalriVio.Schema.Properties.GuidUpdate data:
                    return new PRINENOR.Package.PropertyUpdate()
                    {
                        GuidUpdate = new PRINENOR.Package.GuidUpdate
                        {
                            InnerValue = data.InnerValue?.ToProtoGuid(),
                        }
                    };
                // A missing entry type becomes the wire enum value numbered zero. This is the only
                // case here where an enum gets a numeric default.
                case CalnoRix.ZalriVio.Schema.Properties.paELEntryTypeUpdate data:
                    return new PRINENOR.Package.PropertyUpdate()
                    {
                        PaELEntryTypeUpdate = new PRINENOR.Package.paELEntryTypeUpdate
                        {
                            InnerValue = data.InnerValue?.ToGrpc() ?? 0,
                        }
                    };
                case CalnoRix.ZalriVio.Schema.Properties.FloatUpdate data:
                    return new PRINENOR.Package.PropertyUpdate()
                    {
                        FloatUpdate = new PRINENOR.Package.FloatUpdate
                        {
                            InnerValue = data.InnerValue ?? 0,
                        }
                    };
                case CalnoRix.ZalriVio.Schema.Properties.Int16Update data:
                    return new PRINENOR.Package.PropertyUpdate()
                    {
                        Int16Update = new PRINENOR.Package.Int16Update
                        {
                            InnerValue = data.InnerValue ?? 0,
                        }
                    };
                case CalnoRix.ZalriVio.Schema.Properties.UInt16Update data:
                    return new PRINENOR.Package.PropertyUpdate()
                    {
                        UInt16Update = new PRINENOR.Package.UInt16Update
                        {
                            InnerValue = data.InnerValue ?? 0,
                        }
                    };
                // A fallback carrier: the value travels as its string form together with a type
                // name, both copied from fields the domain object already holds.
                case CalnoRix.ZalriVio.Schema.Properties.DefaultUpdate data:
                    return new PRINENOR.Package.PropertyUpdate()
                    {
                        DefaultUpdate = new PRINENOR.Package.DefaultUpdate
                        {
                            ObjectValueStr = StringExtensions.ToGrpcString(data.ObjectValueStr),
                            ObjectType = StringExtensions.ToGrpcString(data.ObjectType),
                        }
                    };
                // Statistics and sum-and-count pairs also use null-conditional calls, so a missing
                // statistic or pair leaves the nested field unset.
                case CalnoRix.ZalriVio.Schema.Properties.StatsUpdate data:
                    return new PRINENOR.Package.PropertyUpdate()
                    {
                        StatsUpdate = new PRINENOR.Package.StatsUpdate
                        {
                            Stat = data.Stat?.ToGrpc(),
                        }
                    };
                case CalnoRix.ZalriVio.Schema.Properties.AggPairUpdate data:
                    return new PRINENOR.Package.PropertyUpdate()
                    {
                        AggPairUpdate = new PRINENOR.Package.AggPairUpdate
                        {
                            SumCount = data.SumCount?.ToGrpc(),
                        }
                    };
                // Any update type not listed above, including a new subclass, fails the whole
                // conversion, so supporting a new type needs a case here. For null, GetType is
                // skipped and the message shows an empty type name.
                default:
                    throw new NotSupportedException($"Conversion of property update for type {source?.GetType()} is not supported");
            }
        }

        /// <summary>
        /// Encodes the span as its raw tick count with the Ticks scale, which keeps full precision.
        /// For example, 1.5 seconds becomes Value 15,000,000, since one tick is 100 nanoseconds.
        /// </summary>
        private static PRINENOR.Package.TimeSpan ToGrpc(this TimeSpan source)
        {
            return new PRINENOR.Package.TimeSpan()
            {
                Value = source.Ticks,
                Scale = PRINENOR.Package.TimeSpan.Types.TimeSpanScale.Ticks,
            };
        }
        /// <summary>
        /// AggMethod is sent as its integer value, so the receiver must map the numbers back to the
        /// same aggregation methods.
        /// </summary>
        private static PRINENOR.Package.CounterStat ToGrpc(this CalnoRix.ZalriVio.Performance.CounterStat source)
        {
            return new PRINENOR.Package.CounterStat()
            {
                Total = source.Total,
                Count = source.Count,
                HasErrors = source.HasErrors,
                AggMethod = (int)source.AggMethod,
                Tag = StringExtensions.ToGrpcString(source.Tag)
            };
        }

        /// <summary>
        /// Sends the affinity and the processor count, both read through the domain object's getter
        /// methods.
        /// </summary>
        private static PRINENOR.Package.ProcessAffinityClass ToGrpc(this CalnoRix.ZalriVio.Miscellaneous.ProcessAffinityClass source)
        {
            return new PRINENOR.Package.ProcessAffinityClass()
            {
                Affinity = source.GetAffinity(),
                ProcessorsCount = source.GetProcessorCount()
            };
        }

        /// <summary>
        /// Only the single value returned by GetiVal is sent.
        /// </summary>
        private static PRINENOR.Package.MemorySize ToGrpc(this CalnoRix.ZalriVio.Common.MemorySize source)
        {
            return new PRINENOR.Package.MemorySize()
            {
                IVal = source.GetiVal(),
            };
        }

        /// <summary>
        /// Copies the min, max and average figures as they are. A missing LastValue stays unset,
        /// and a null HistorySamples list becomes an empty repeated field; the sample order is
        /// kept.
        /// </summary>
        private static PRINENOR.Package.PerfData ToGrpc(this CalnoRix.ZalriVio.Performance.PerfData source)
        {
            var oResult = new PRINENOR.Package.PerfData
            {
                FMaxValue = source.fMaxValue,
                FMinValue = source.fMinValue,
                FMaxInHistory = source.fMaxInHistory,
                FAvarageValue = source.fAvarageValue,
                FAvarageInHistory = source.fAvarageInHistory,
                LastValue = source.LastValue?.ToGrpc(),
                Tag = StringExtensions.ToGrpcString(source.Tag),
                HistorySamples = { source.HistorySamples?.Select(oD => oD.ToGrpc()) ?? Enumerable.Empty<PRINENOR.Package.HistoryValue>() },
                HistorySize = source.HistorySize,
                SeverityLevelValue = source.SeverityLevelValue
            };
            return oResult;
        }

        /// <summary>
        /// Unlike LastValue above, the timestamp is converted without a null-conditional call, so
        /// every sample is expected to carry one.
        /// </summary>
        private static PRINENOR.Package.HistoryValue ToGrpc(this CalnoRix.ZalriVio.Performance.HistoryValue source)
        {
            return new PRINENOR.Package.HistoryValue
            {
                Value = source.Value,
                TimeStamp = source.TimeStamp.ToProtoTimestamp(),
            };
        }

        /// <summary>
        /// A plain numeric cast between the two enums, which keeps the underlying number even when
        /// the wire enum has no matching name.
        /// </summary>
        private static PRINENOR.Package.paEventLogEntryType ToGrpc(this CalnoRix.ZalriVio.Common.paEventLogEntryType source)
        {
            return (PRINENOR.Package.paEventLogEntryType)source;
        }

        /// <summary>
        /// Copies the running sum and the count as they are; nothing is derived from them here.
        /// </summary>
        private static PRINENOR.Package.SumAndCount ToGrpc(this CalnoRix.ZalriVio.Schema.Properties.SumAndCount source)
        {
            return new PRINENOR.Package.SumAndCount
            {
                Sum = source.Sum,
                Count = source.Count,
            };
        }
    }
    ///Converters of Protoserializable objects
    internal static class RecordEventConverter
    {
        /// <summary>
        /// Converts a non-null event collection. A null Events list becomes an empty repeated
        /// field, and the extension flag and the instance id are copied alongside.
        /// </summary>
        public static PRINENOR.Package.RecordEventCollection ToGrpc(this CalnoRix.ZalriVio.Communication.Data.RecordEventCollection source)
        {
            var oResult = new PRINENOR.Package.RecordEventCollection();
            oResult.Events.Add(source.Events?.Select(oD => oD.ToGrpc()) ?? Enumerable.Empty<PRINENOR.Package.RecordEvent>());
            oResult.IsExtensionUpdate = source.IsExtensionUpdate;
            oResult.InstanceId = StringExtensions.ToGrpcString(source.InstanceId);
            return oResult;
        }

        /// <summary>
        /// Each event keeps its event type unchanged, and missing Data leaves the field unset
        /// instead of failing.
        /// </summary>
        private static PRINENOR.Package.RecordEvent ToGrpc(this CalnoRix.ZalriVio.Communication.Data.RecordEvent source)
        {
            var oResult = new PRINENOR.Package.RecordEvent
            {
                Data = source.Data?.ToGrpc(),
                EventType = source.EventType,
            };
            return oResult;
        }
    }
}
