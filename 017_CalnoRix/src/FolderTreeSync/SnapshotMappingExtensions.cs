/*
 * Converts gRPC-generated PRINENOR.Package computer snapshot messages into the Communication.Data
 * and ZalriVio schema types. It works top-down, from a list of snapshots to machine and table
 * records, then to each record's typed property updates. At every level, child lists are mapped
 * lazily with Select and materialized by the generic ToCollection helper into a concrete
 * Collection subclass. Nested message fields are read with null-conditional access, so an absent
 * field stays null on the target instead of becoming an empty collection. ConvertToProperty picks
 * the value type of each property update, and ToPropertyUpdate then sets its name. An unrecognised
 * property update or a non-tick TimeSpan throws NotSupportedException, which propagates out of the
 * enclosing ToSnapshot call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.ZalriVio.Common;
using CalnoRix.ZalriVio.Communication.Outbound.Grpc;
using CalnoRix.ZalriVio.Miscellaneous;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Properties;
using Communication = CalnoRix.ZalriVio.Communication;

namespace FolderTreeSync
{
    internal static class SnapshotMappingExtensions
    {
        /// <summary>
        /// Keeps the input order, one target snapshot per source snapshot, and an empty sequence
        /// gives an empty InformationSourceSnapshots.
        /// </summary>
        public static Communication.Data.InformationSourceSnapshots ToSnapshots(this IEnumerable<PRINENOR.Package.ComputerSnapshot> snapshots)
        {
            return snapshots.Select(s => s.ToSnapshot()).ToCollection<Communication.Data.InformationSourceSnapshots, Communication.Data.ComputerSnapshot>();
        }

        public static Communication.Data.ComputerSnapshot ToSnapshot(this PRINENOR.Package.ComputerSnapshot snapshot)
        {
            // Every nested list and the machine record use null-conditional mapping, so a snapshot
            // whose message lacks a section yields null for it rather than an empty collection.
            // SnapshotType is assigned directly without conversion.
            var symbol = new Communication.Data.ComputerSnapshot
            {
                Machine = snapshot.Machine?.ToRecordData(),
                Sessions = snapshot.Sessions?.ToRecordDataCollection(),
                Processes = snapshot.Processes?.ToRecordDataCollection(),
                LogicalDisks = snapshot.LogicalDisks?.ToRecordDataCollection(),
                BrowserURLs = snapshot.BrowserURLs?.ToRecordDataCollection(),
                SystemTimeFormat = snapshot.SystemTimeFormat.FromGrpcString(),
                ExtentionData = snapshot.ExtentionData?.ToRecordTableDataCollection(),
                SnapshotType = snapshot.SnapshotType,
                InstanceId = snapshot.InstanceId.FromGrpcString(),
                FsLogixDisks = snapshot.FsLogixDisks?.ToRecordDataCollection(),
                Services = snapshot.Services?.ToRecordDataCollection(),
                NetworkDrives = snapshot.NetworkDrives?.ToRecordDataCollection()
            };
            return symbol;
        }

        private static Communication.Data.RecordTableDataCollection ToRecordTableDataCollection(this IEnumerable<PRINENOR.Package.RecordTableData> data)
        {
            // Same lazy Select plus ToCollection pattern as the other list mappers. Each table
            // keeps its name and its own record list.
            return data.Select(d => d.ToRecordTableData()).ToCollection<Communication.Data.RecordTableDataCollection, Communication.Data.RecordTableData>();
        }

        private static Communication.Data.RecordTableData ToRecordTableData(this PRINENOR.Package.RecordTableData data)
        {
            return new Communication.Data.RecordTableData
            {
                Records = data.Records?.ToRecordDataCollection(),
                Name = data.Name.FromGrpcString()
            };
        }

        private static Communication.Data.RecordDataCollection ToRecordDataCollection(this IEnumerable<PRINENOR.Package.ZalriVioRecordData> data)
        {
            return data.Select(d => d.ToRecordData()).ToCollection<Communication.Data.RecordDataCollection, CalnoRix.ZalriVio.Schema.ZalriVioRecordData>();
        }

        /// <summary>
        /// The Collection&lt;TItem&gt; and new() constraints let each caller choose the concrete
        /// collection type while sharing one fill loop. The source is enumerated exactly once, in
        /// order, and duplicates are kept. Because callers pass a lazy Select, all item mapping,
        /// and any NotSupportedException it throws, actually happens inside this loop.
        /// </summary>
        public static TCollection ToCollection<TCollection, TItem>(this IEnumerable<TItem> enumerable)
            where TCollection : System.Collections.ObjectModel.Collection<TItem>, new()
        {
            var result = new TCollection();
            foreach (var value in enumerable)
            {
                result.Add(value);
            }

            return result;
        }

        /// <summary>
        /// Public because it serves both the single Machine record of a snapshot and every record
        /// inside the record collections. A record without properties gets a null Properties
        /// collection.
        /// </summary>
        public static CalnoRix.ZalriVio.Schema.ZalriVioRecordData ToRecordData(this PRINENOR.Package.ZalriVioRecordData data)
        {
            var result = new CalnoRix.ZalriVio.Schema.ZalriVioRecordData
            {
                TableName = data.TableName.FromGrpcString(),
                RecordId = data.RecordId.FromGrpcString(),
                Properties = data.Properties?.ToPropertyUpdates()
            };
            return result;
        }

        private static PropertyUpdateCollection ToPropertyUpdates(this IEnumerable<PRINENOR.Package.PropertyUpdate> data)
        {
            return data.Select(d => d.ToPropertyUpdate()).ToCollection<PropertyUpdateCollection, CalnoRix.ZalriVio.Schema.Properties.PropertyUpdate>();
        }

        private static CalnoRix.ZalriVio.Schema.Properties.PropertyUpdate ToPropertyUpdate(this PRINENOR.Package.PropertyUpdate data)
        {
            // The converter only builds the value-specific subtype. The name, which every subtype
            // shares, is applied afterwards in one place instead of in each branch.
            var result = ConvertToProperty(data);
            result.PropertyName = data.PropertyName.FromGrpcString();
            return result;
        }

        private static CalnoRix.ZalriVio.Schema.Properties.PropertyUpdate ConvertToProperty(PRINENOR.Package.PropertyUpdate data)
        {
            // The typed fields are tested in this fixed order and the first non-null one wins. If
            // a message carried both Int32Update and StringUpdate, for example, the result would
            // be an Int32Update and the string would be ignored.
            if (data.Int32Update != null)
            {
                return new Int32Update { InnerValue = data.Int32Update.InnerValue };
            }
            else if (data.Int64Update != null)
            {
                return new Int64Update { InnerValue = data.Int64Update.InnerValue };
            }
            else if (data.UInt32Update != null)
            {
                return new UInt32Update { InnerValue = data.UInt32Update.InnerValue };
            }
            else if (data.UInt64Update != null)
            {
                return new UInt64Update { InnerValue = data.UInt64Update.InnerValue };
            }
            else if (data.StringUpdate != null)
            {
                return new StringUpdate { InnerValue = data.StringUpdate.InnerValue.FromGrpcString() };
            }
            else if (data.BooleanUpdate != null)
            {
                return new BooleanUpdate { InnerValue = data.BooleanUpdate.InnerValue };
            }
            else if (data.DateTimeUpdate != null)
            {
                // A present wrapper with a null timestamp becomes a null DateTime? rather than
                // throwing.
                return new DateTimeUpdate { InnerValue = data.DateTimeUpdate.InnerValue != null ? TimestampMappings.FromProtoTimestamp(data.DateTimeUpdate.InnerValue) : default(Nullable<DateTime>) };
            }
            else if (data.TimeSpanUpdate != null)
            {
                var timeSpanResult = new TimeSpanUpdate();
                // Goes through ToTimeSpan, so a non-null value in any scale other than ticks
                // throws NotSupportedException here.
                timeSpanResult.InnerValue = data.TimeSpanUpdate.InnerValue != null ? data.TimeSpanUpdate.InnerValue.ToTimeSpan() : default(Nullable<TimeSpan>);
                return timeSpanResult;
            }
            else if (data.ProcessAffinityClassUpdate != null)
            {
                var processAffinityClassResult = new ProcessAffinityClassUpdate();
                processAffinityClassResult.InnerValue = data.ProcessAffinityClassUpdate.InnerValue != null ? data.ProcessAffinityClassUpdate.InnerValue.ToProcessAffinityClass() : default(Nullable<ProcessAffinityClass>);
                return processAffinityClassResult;
            }
            else if (data.MemorySizeClassUpdate != null)
            {
                return new MemorySizeClassUpdate { InnerValue = data.MemorySizeClassUpdate.InnerValue != null ? data.MemorySizeClassUpdate.InnerValue.ToMemorySize() : default(Nullable<MemorySize>) };
            }
            else if (data.PerfDataUpdate != null)
            {
                var perfDataUpdateResult = new PerfDataUpdate();
                // A missing inner value maps to default(PerfData) instead of calling ToPerfData.
                perfDataUpdateResult.InnerValue = data.PerfDataUpdate.InnerValue != null ? data.PerfDataUpdate.InnerValue.ToPerfData() : default(PerfData);
                return perfDataUpdateResult;
            }
            else if (data.SingleUpdate != null)
            {
                return new SingleUpdate { InnerValue = data.SingleUpdate.InnerValue };
            }
            else if (data.DoubleUpdate != null)
            {
                return new DoubleUpdate { InnerValue = data.DoubleUpdate.InnerValue };
            }
            else if (data.GuidUpdate != null)
            {
                var guidUpdateResult = new GuidUpdate();
                guidUpdateResult.InnerValue = data.GuidUpdate.InnerValue != null ? GuidMappings.FromProtoGuid(data.GuidUpdate.InnerValue) : default(Nullable<Guid>);
                return guidUpdateResult;
            }
            else if (data.PaELEntryTypeUpdate != null)
            {
                // The inner enum is passed without a null check. ToEventLogEntryType turns its Na
                // member into a null value.
                return new paELEntryTypeUpdate { InnerValue = data.PaELEntryTypeUpdate.InnerValue.ToEventLogEntryType() };
            }
            else if (data.FloatUpdate != null)
            {
                return new FloatUpdate { InnerValue = data.FloatUpdate.InnerValue };
            }
            else if (data.Int16Update != null)
            {
                // The message carries the value in a wider type, so it is narrowed by cast. In the
                // default unchecked context an out-of-range value wraps; for example, 70000
                // becomes 4464.
                return new Int16Update { InnerValue = (short)data.Int16Update.InnerValue };
            }
            else if (data.UInt16Update != null)
            {
                // Same narrowing as Int16Update. In an unchecked context a source value of -1
                // would become 65535.
                return new UInt16Update { InnerValue = (ushort)data.UInt16Update.InnerValue };
            }
            else if (data.DefaultUpdate != null)
            {
                // The value and its type name both stay as strings. No parsing of ObjectValueStr
                // into ObjectType happens here.
                return new DefaultUpdate { ObjectValueStr = data.DefaultUpdate.ObjectValueStr.FromGrpcString(), ObjectType = data.DefaultUpdate.ObjectType.FromGrpcString() };
            }
            else if (data.StatsUpdate != null)
            {
                // A wrapper without a Stat gets default(CounterStat) instead of a converted one.
                return new StatsUpdate { Stat = data.StatsUpdate.Stat == null ? default(CounterStat) : data.StatsUpdate.Stat.ToCounterStat() };
            }
            else if (data.AggPairUpdate != null)
            {
                return new AggPairUpdate { SumCount = data.AggPairUpdate.SumCount == null ? default(SumAndCount) : data.AggPairUpdate.SumCount.ToSumAndCount() };
            }

            // Reached when no typed field is set, for example an empty update message. The
            // exception ends the whole ToSnapshot call for the snapshot containing it.
            throw new NotSupportedException("Failed to find useful data in property update");
        }

        private static TimeSpan ToTimeSpan(this PRINENOR.Package.TimeSpan data)
        {
            // Only tick scale is accepted, and the value is then used directly as TimeSpan ticks
            // of 100 ns. For example, a Value of 10000000 gives one second.
            if (data.Scale != PRINENOR.Package.TimeSpan.Types.TimeSpanScale.Ticks)
                throw new NotSupportedException($"Conversion of TimeSpan with scale '{data.Scale}' is not supported");
            return new TimeSpan(data.Value);
        }
        private static CounterStat ToCounterStat(this PRINENOR.Package.CounterStat data)
        {
            // AggMethod is narrowed to a byte by cast, so only values from 0 to 255 keep their
            // number.
            return new CounterStat
            {
                Total = data.Total,
                Count = data.Count,
                HasErrors = data.HasErrors,
                AggMethod = (byte)data.AggMethod,
                Tag = data.Tag.FromGrpcString()
            };
        }

        private static ProcessAffinityClass ToProcessAffinityClass(this PRINENOR.Package.ProcessAffinityClass data)
        {
            var result = new ProcessAffinityClass();
            result.SetAffinity(data.Affinity);
            result.SetProcessorsCount(data.ProcessorsCount);
            return result;
        }

        private static MemorySize ToMemorySize(this PRINENOR.Package.MemorySize data) =>
            (MemorySize)data.IVal;

        private static PerfData ToPerfData(this PRINENOR.Package.PerfData data)
        {
            // LastValue and HistorySamples are mapped only when present, and the samples are
            // copied into a new array in their original order. The floating-point statistics,
            // HistorySize and SeverityLevelValue are copied as they are.
            var symbol = new PerfData
            {
                fMaxValue = data.FMaxValue,
                fMinValue = data.FMinValue,
                fMaxInHistory = data.FMaxInHistory,
                fAvarageValue = data.FAvarageValue,
                fAvarageInHistory = data.FAvarageInHistory,
                LastValue = data.LastValue?.ToHistoryValue(),
                Tag = data.Tag.FromGrpcString(),
                HistorySamples = data.HistorySamples?.Select(item => item.ToHistoryValue()).ToArray(),
                HistorySize = data.HistorySize,
                SeverityLevelValue = data.SeverityLevelValue
            };
            return symbol;
        }

        private static HistoryValue ToHistoryValue(this PRINENOR.Package.HistoryValue data)
        {
            return new HistoryValue
            {
                Value = data.Value,
                TimeStamp = TimestampMappings.FromProtoTimestamp(data.TimeStamp)
            };
        }

        /// <summary>
        /// The Na (not available) member maps to null; every other value is cast by its
        /// number, so both enums must keep matching numeric values.
        /// </summary>
        private static paEventLogEntryType? ToEventLogEntryType(this PRINENOR.Package.paEventLogEntryType data)
        {
            if (data == PRINENOR.Package.paEventLogEntryType.Na)
            {
                return default(paEventLogEntryType?);
            }
            return (paEventLogEntryType)data;
        }

        private static SumAndCount ToSumAndCount(this PRINENOR.Package.SumAndCount data)
        {
            // Both parts are copied unchanged, so the target keeps the source's sum and count
            // together.
            return new SumAndCount
            {
                Sum = data.Sum,
                Count = data.Count
            };
        }
    }
}
