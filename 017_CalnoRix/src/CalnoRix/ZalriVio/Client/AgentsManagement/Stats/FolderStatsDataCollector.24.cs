/*
 * Helper classes nested in FolderStatsDataCollector each hold a few values and expose predicates,
 * key selectors or create/update callbacks that the collector hands to LINQ queries and dictionary
 * calls. They filter records by association mask, folder path, incident start time or folder
 * membership. They also copy, add or clear properties on a target record, reduce grouped records
 * through the collector's aggregation map, and keep one stat record per path in a concurrent
 * dictionary. Each method reads its fields when it runs, so the fields must be set before its
 * delegate is invoked.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.Concurrent;
using CalnoRix.ZalriVio.Client.Records.Folders;
using CalnoRix.ZalriVio.Client.Records.Storage;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Schema.Properties;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.Aggregation;
using ZalriVio.Common.Enums;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats
{
	public partial class FolderStatsDataCollector
	{
		private sealed partial class ExpandParentsStateClosure
		{
			/// <summary>
			/// Finds the folder record for path in FolderRecords, or passes null when the path is
			/// absent. BuildFolderTuple then receives that folder together with both held records
			/// and the RecordsById index.
			/// </summary>
			internal System.Tuple<CalnoRix.ZalriVio.Schema.ZalriVioRecordData, CalnoRix.ZalriVio.Client.Records.paFolderRecord> Lookup(string path)
			{
				{
					return Collector.Collector.BuildFolderTuple(Collector.Record, Record, System.Collections.Generic.ListExtensions.GetValueOrDefault<string, CalnoRix.ZalriVio.Client.Records.paFolderRecord>((System.Collections.Generic.IDictionary<string, CalnoRix.ZalriVio.Client.Records.paFolderRecord>)FolderRecords, path, (CalnoRix.ZalriVio.Client.Records.paFolderRecord)null), Collector.RecordsById);
				}
			}
		}

		/// <summary>
		/// Filters property updates by name and appends the ones that pass to Target; set
		/// ExcludedNames and Target before use.
		/// </summary>
		private sealed class FolderTupleBuilder
		{
			public System.Collections.Generic.HashSet<string> ExcludedNames;

			public CalnoRix.ZalriVio.Schema.ZalriVioRecordData Target;

			internal bool IsNotExcluded(CalnoRix.ZalriVio.Schema.Properties.PropertyUpdate update)
			{
				{
					// A name passes only when the set does not contain it, using the set's own
					// comparer.
					return !ExcludedNames.Contains(update.PropertyName);
				}
			}

			/// <summary>
			/// Appends without checking for an update of the same name already present, so calling
			/// it twice for one name gives two entries. The cast needs Properties to be a
			/// Collection&lt;PropertyUpdate&gt; at run time.
			/// </summary>
			internal void AddProperty(CalnoRix.ZalriVio.Schema.Properties.PropertyUpdate update)
			{
				{
					((System.Collections.ObjectModel.Collection<CalnoRix.ZalriVio.Schema.Properties.PropertyUpdate>)Target.Properties).Add(update);
				}
			}
		}

		/// <summary>
		/// Shares the collector, the output list and two lookups among the aggregation callbacks
		/// below.
		/// </summary>
		private sealed class AggregationContext
		{
			public CalnoRix.ZalriVio.Client.AgentsManagement.Stats.FolderStatsDataCollector Collector;

			public System.Collections.Generic.List<CalnoRix.ZalriVio.Schema.ZalriVioRecordData> Results;

			public System.Collections.Generic.Dictionary<string, CalnoRix.ZalriVio.Schema.ZalriVioRecordData> RecordsByKey;

			public System.Collections.Generic.Dictionary<string, CalnoRix.ZalriVio.Client.Records.paFolderRecord> FolderRecordsByKey;

			internal CalnoRix.ZalriVio.Schema.ZalriVioRecordData ReduceGroup(System.Linq.IGrouping<string, CalnoRix.ZalriVio.Schema.ZalriVioRecordData> group)
			{
				{
					// Collapses every record in the group into one record, merging properties by
					// the collector's aggregation map.
					return DataTransformationExtensions.Reduce(group, Collector.aggMap.Map, false);
				}
			}

			internal void AddResult(CalnoRix.ZalriVio.Schema.ZalriVioRecordData record)
			{
				{
					Results.Add(record);
					return;
				}
			}

			/// <summary>
			/// Builds the folder record from record through the collector, which resolves related
			/// records via RecordsByKey.
			/// </summary>
			internal CalnoRix.ZalriVio.Schema.ZalriVioRecordData ApplyAggregation(CalnoRix.ZalriVio.Schema.ZalriVioRecordData record)
			{
				{
					return Collector.BuildFolderRecord(record, RecordsByKey);
				}
			}

			internal void SaveRecord(CalnoRix.ZalriVio.Client.Records.DB.DBTransaction transaction, CalnoRix.ZalriVio.Client.Records.paRecord record)
			{
				{
					// The collector decides, using FolderRecordsByKey, whether the record is
					// updated or removed within the given transaction.
					Collector.UpdateOrRemoveRecord(transaction, record, FolderRecordsByKey);
					return;
				}
			}
		}

		private sealed class ExtensionConnectionFilter
		{
			public CalnoRix.ZalriVio.Client.Records.Folders.ITreeFilter Filter;

			internal bool IsAssigned(CalnoRix.ZalriVio.Client.InformationSources.IExtensionConnectionRecord connection)
			{
				{
					// With no filter set, every connection counts as assigned, so a null Filter
					// means no restriction.
					if (Filter != null)
					{
						return Filter.IsExtensionConnectionAssigned(connection);
					}
					return true;
				}
			}
		}

		private sealed class FieldCopyContext
		{
			public CalnoRix.ZalriVio.Client.AgentsManagement.Stats.FolderStatsDataCollector Collector;

			public CalnoRix.ZalriVio.Schema.ZalriVioRecordData Target;

			internal bool ShouldCopyField(CalnoRix.ZalriVio.Schema.ZalriVioFieldDescriptor field)
			{
				{
					// A field is copied only when it is not an identity field, Target does not
					// already have it, and the aggregation map's name check returns false. For
					// example, a field already set on Target gives false before the last check
					// runs.
					if (!Collector.aggMap.IsIdentityField(field.Name))
					{
						if (!Target.Properties.ContainsProperty(field.Name))
						{
							return !Collector.aggMap.cc8c6d1dd13163fd1a6eca7ef5aafdd8a(field.Name);
						}
					}
					return false;
				}
			}

			internal bool HasReduceMethod(CalnoRix.ZalriVio.Schema.Properties.PropertyUpdate update)
			{
				{
					// True when the aggregation map has a reduce-by-key method registered under
					// the update's property name.
					return Collector.aggMap.ReduceByKeyMethods.ContainsKey(update.PropertyName);
				}
			}

			internal bool IsNonIdentityUpdate(CalnoRix.ZalriVio.Schema.Properties.PropertyUpdate update)
			{
				{
					return !Collector.aggMap.IsIdentityField(update.PropertyName);
				}
			}

			internal void ApplyUpdate(CalnoRix.ZalriVio.Schema.Properties.PropertyUpdate update)
			{
				{
					// Overwrites any value Target already holds under this name.
					Target.AddOrUpdateProperty(update.PropertyName, (object)update.Value);
					return;
				}
			}
		}

		private sealed class FolderUpdateState
		{
			public CalnoRix.ZalriVio.Schema.ZalriVioRecordData Target;

			internal void ClearProperty(string name)
			{
				{
					// Sets the named property on Target to null through AddOrUpdateProperty.
					Target.AddOrUpdateProperty(name, (object)null);
					return;
				}
			}
		}

		/// <summary>
		/// Keeps one STATS record per folder path in a concurrent dictionary and writes the counter
		/// named CounterName onto it.
		/// </summary>
		private sealed class CounterAggregator
		{
			public System.Collections.Concurrent.ConcurrentDictionary<string, CalnoRix.ZalriVio.Schema.ZalriVioRecordData> Records;

			public string CounterName;

			internal void AddCounter(System.Collections.Generic.KeyValuePair<string, int> counter)
			{
				{
					// A new factory for each counter keeps each callback tied to its own path and
					// value. AddOrUpdate calls CreateRecord when the path is absent and
					// UpdateRecord otherwise; under contention ConcurrentDictionary may invoke
					// either callback more than once. Example: adding ("A\B", 3) and then ("A\B",
					// 5) leaves one record whose counter is Stat(5).
					CalnoRix.ZalriVio.Client.AgentsManagement.Stats.FolderStatsDataCollector.StatRecordFactory factory = new FolderStatsDataCollector.StatRecordFactory();
					factory.Owner = this;
					factory.Path = counter.Key;
					factory.StatValue = counter.Value;
					CalnoRix.ZalriVio.Schema.ZalriVioRecordData record = Records.AddOrUpdate(factory.Path, new System.Func<string, CalnoRix.ZalriVio.Schema.ZalriVioRecordData>(factory.CreateRecord), new System.Func<string, CalnoRix.ZalriVio.Schema.ZalriVioRecordData, CalnoRix.ZalriVio.Schema.ZalriVioRecordData>(factory.UpdateRecord));
				}
			}
		}

		private sealed class StatRecordFactory
		{
			public string Path;

			public int StatValue;

			public CalnoRix.ZalriVio.Client.AgentsManagement.Stats.FolderStatsDataCollector.CounterAggregator Owner;

			/// <summary>
			/// Ignores key and uses Path, which AddCounter also passes as the dictionary key, so
			/// the two are equal.
			/// </summary>
			internal CalnoRix.ZalriVio.Schema.ZalriVioRecordData CreateRecord(string key)
			{
				{
					CalnoRix.ZalriVio.Schema.ZalriVioRecordData record = new CalnoRix.ZalriVio.Schema.ZalriVioRecordData(STATS, Path);
					record.AddOrUpdateProperty(Owner.CounterName, (object)StatsExtensions.Stat(StatValue));
					return record;
				}
			}

			/// <summary>
			/// Replaces only the CounterName property, so other counters already on the same record
			/// stay as they are.
			/// </summary>
			internal CalnoRix.ZalriVio.Schema.ZalriVioRecordData UpdateRecord(string key, CalnoRix.ZalriVio.Schema.ZalriVioRecordData existing)
			{
				{
					existing.AddOrUpdateProperty(Owner.CounterName, (object)StatsExtensions.Stat(StatValue));
					return existing;
				}
			}
		}

		private sealed class PathPrefixJoiner
		{
			public string[] Segments;

			/// <summary>
			/// Ignores segment and joins the first index+1 segments with a backslash. For example,
			/// Segments {"Root","Site","Zone"} with index 1 gives "Root\Site", and index 2 gives
			/// the full path.
			/// </summary>
			internal string JoinPrefix(string segment, int index)
			{
				{
					return string.Join(@"\", System.Linq.Enumerable.Take<string>((System.Collections.Generic.IEnumerable<string>)Segments, index + 1));
				}
			}
		}

		private sealed class LogicalDiskGroupKeySelector
		{
			public System.Collections.Generic.IEnumerable<System.Linq.IGrouping<string, CalnoRix.ZalriVio.Client.Records.paMachineRecord>> MachineGroups;

			/// <summary>
			/// Pairs the disk with the key of the first machine group holding the disk's machine,
			/// matched by ObjectId. The key is null when no group matches. If several groups hold
			/// that machine, the order of MachineGroups decides which key is used.
			/// </summary>
			internal FolderTreeSync.DiskPath<string, CalnoRix.ZalriVio.Client.Records.Storage.paLogicalDiskRecord> SelectKey(CalnoRix.ZalriVio.Client.Records.Storage.paLogicalDiskRecord disk)
			{
				CalnoRix.ZalriVio.Client.AgentsManagement.Stats.FolderStatsDataCollector.MachineMatcher matcher = new FolderStatsDataCollector.MachineMatcher();
				matcher.Disk = disk;
				System.Linq.IGrouping<string, CalnoRix.ZalriVio.Client.Records.paMachineRecord> group = System.Linq.Enumerable.FirstOrDefault<System.Linq.IGrouping<string, CalnoRix.ZalriVio.Client.Records.paMachineRecord>>(MachineGroups, new System.Func<System.Linq.IGrouping<string, CalnoRix.ZalriVio.Client.Records.paMachineRecord>, bool>(matcher.AnyMatchesMachine));
				return new FolderTreeSync.DiskPath<string, CalnoRix.ZalriVio.Client.Records.Storage.paLogicalDiskRecord>((group != null) ? group.Key : null, matcher.Disk);
			}
		}

		private sealed class MachineMatcher
		{
			public CalnoRix.ZalriVio.Client.Records.Storage.paLogicalDiskRecord Disk;

			public System.Func<CalnoRix.ZalriVio.Client.Records.paMachineRecord, bool> MachinePredicate;

			internal bool AnyMatchesMachine(System.Linq.IGrouping<string, CalnoRix.ZalriVio.Client.Records.paMachineRecord> group)
			{
				{
					// The predicate is created on first use and kept in MachinePredicate, so later
					// groups reuse the same delegate.
					return System.Linq.Enumerable.Any<CalnoRix.ZalriVio.Client.Records.paMachineRecord>((System.Collections.Generic.IEnumerable<CalnoRix.ZalriVio.Client.Records.paMachineRecord>)group, MachinePredicate ?? (MachinePredicate = new System.Func<CalnoRix.ZalriVio.Client.Records.paMachineRecord, bool>(MatchesDiskMachine)));
				}
			}

			internal bool MatchesDiskMachine(CalnoRix.ZalriVio.Client.Records.paMachineRecord machine)
			{
				{
					// Needs Disk.oMachine to be non-null, because its ObjectId is compared
					// directly.
					return machine.ObjectId == Disk.oMachine.ObjectId;
				}
			}
		}

		private sealed class FolderPathKeyFactory<TRecord> where TRecord : CalnoRix.ZalriVio.Client.Records.paRecord
		{
			public string PropertyName;

			internal System.Tuple<string, TRecord> CreatePathTuple(TRecord record)
			{
				{
					// Reads the property named PropertyName, converts it to a string and trims
					// trailing backslashes, so "A\B\" and "A\B" yield the same key paired with the
					// record.
					return System.Tuple.Create<string, TRecord>(System.Convert.ToString(((CalnoRix.ZalriVio.Client.Records.paRecord)record).c5636e53ff588da25c39508eab5fb77f9(PropertyName)).TrimEnd(new char[] { '\\' }), record);
				}
			}
		}

		/// <summary>
		/// Holds three masks. Each method tests a record's AssociationMask against one of them with
		/// MaskAND, giving three independent filters.
		/// </summary>
		private sealed class AssociationMaskFilter2
		{
			public int PrimaryMask;

			public int SecondaryMask;

			public int TertiaryMask;

			internal bool MatchesPrimaryMask(CalnoRix.ZalriVio.Client.Records.paRecord record)
			{
				{
					return RecordExtensions.MaskAND(record.GetPropertyData<int>("AssociationMask"), PrimaryMask);
				}
			}

			internal bool MatchesSecondaryMask(CalnoRix.ZalriVio.Client.Records.paRecord record)
			{
				{
					return RecordExtensions.MaskAND(record.GetPropertyData<int>("AssociationMask"), SecondaryMask);
				}
			}

			internal bool MatchesTertiaryMask(CalnoRix.ZalriVio.Client.Records.paRecord record)
			{
				{
					return RecordExtensions.MaskAND(record.GetPropertyData<int>("AssociationMask"), TertiaryMask);
				}
			}
		}

		private sealed class FailureWindowFilter
		{
			public System.DateTime StartTime;

			internal bool IsAfterStart(CalnoRix.ZalriVio.Client.Records.paRecord record)
			{
				{
					// The comparison is inclusive: an incident starting exactly at StartTime
					// passes.
					return record.GetPropertyData<System.DateTime>("IncidentStartTimeUTC") >= StartTime;
				}
			}
		}

		private sealed class FolderPathMatcher
		{
			public string FolderPath;

			internal bool MatchesFolderPath(CalnoRix.ZalriVio.Client.Records.paRecord record)
			{
				{
					// String == is an ordinal, case-sensitive comparison, so "A\b" does not match
					// "A\B".
					return record.sFolderPath == FolderPath;
				}
			}

			internal bool MatchesFolderPathAlt(CalnoRix.ZalriVio.Client.Records.paRecord record)
			{
				{
					return record.sFolderPath == FolderPath;
				}
			}
		}

		private sealed class SecondaryKeyScope
		{
			public string FolderPath;

			internal bool MatchesVolatilePath(CalnoRix.ZalriVio.Client.Records.paRecord record)
			{
				{
					// Compares the record's VolatileFolderPath property, not sFolderPath, with
					// ordinal, case-sensitive equality.
					return record.GetPropertyData<string>("VolatileFolderPath") == FolderPath;
				}
			}

			internal bool MatchesVolatilePathAlt(CalnoRix.ZalriVio.Client.Records.paRecord record)
			{
				{
					return record.GetPropertyData<string>("VolatileFolderPath") == FolderPath;
				}
			}
		}

		private sealed class FailureResourceBuilder
		{
			public System.DateTime Cutoff;

			public System.Collections.Generic.Dictionary<string, int> IndexById;

			public CalnoRix.ZalriVio.Client.AgentsManagement.Stats.FolderStatsDataCollector Collector;

			/// <summary>
			/// Inclusive: a failure at exactly Cutoff counts.
			/// </summary>
			internal bool IsFailedSince(FolderTreeSync.DeliveryFailureKey<string, System.DateTime> failure)
			{
				{
					return failure.FailureTime >= Cutoff;
				}
			}

			internal CalnoRix.ZalriVio.Schema.ZalriVioRecordData BuildIndexedRecord(CalnoRix.ZalriVio.Client.Records.XenDesktop.paXDResourceFolder folder)
			{
				CalnoRix.ZalriVio.Client.Records.XenDesktop.paXDResourceFolder resourceFolder = folder;
				int found;
				int count;
				// A folder ID missing from IndexById gets a count of 0 rather than failing, so
				// every folder still gets a stats record.
				if (!IndexById.TryGetValue(folder.ID, out found))
				{
					count = 0;
				}
				else
				{
					count = found;
				}
				// The stats record's id is set to the folder path, not the folder ID.
				return RecordExtensions.WriteId(CalnoRix.ZalriVio.Client.AgentsManagement.Stats.FolderStatsDataCollector.CollectXenDesktopStats(resourceFolder, count), folder.Path);
			}

			internal CalnoRix.ZalriVio.Schema.ZalriVioRecordData BuildRecord(CalnoRix.ZalriVio.Client.Records.paFolderRecord folder)
			{
				{
					// Site stats come from the collector and are keyed by the folder's path.
					return RecordExtensions.WriteId(Collector.CollectSiteStats(folder), folder.Path);
				}
			}
		}

		/// <summary>
		/// Keeps records whose AssociationMask passes MaskNOT against Mask.
		/// </summary>
		private sealed class BrokerStatsScope
		{
			public int Mask;

			internal bool IsNotInMask(CalnoRix.ZalriVio.Client.Records.paRecord record)
			{
				{
					return RecordExtensions.MaskNOT(record.GetPropertyData<int>("AssociationMask"), Mask);
				}
			}
		}

		private sealed class CloudConnectorStatsContext
		{
			public int Mask;

			/// <summary>
			/// Same MaskNOT test on AssociationMask, applied with this context's own Mask.
			/// </summary>
			internal bool IsExcluded(CalnoRix.ZalriVio.Client.Records.paRecord record)
			{
				{
					return RecordExtensions.MaskNOT(record.GetPropertyData<int>("AssociationMask"), Mask);
				}
			}
		}

		private sealed class ExcludedAssociationFilter
		{
			public int Mask;

			/// <summary>
			/// True when MaskNOT holds for the record's AssociationMask against Mask.
			/// </summary>
			internal bool IsNotAssociated(CalnoRix.ZalriVio.Client.Records.paRecord record)
			{
				{
					return RecordExtensions.MaskNOT(record.GetPropertyData<int>("AssociationMask"), Mask);
				}
			}
		}

		private sealed class CounterPropertyWriter
		{
			public CalnoRix.ZalriVio.Schema.ZalriVioRecordData Target;

			public CalnoRix.ZalriVio.Client.Records.paRecord Source;

			internal void WriteCounter(string counterName)
			{
				{
					// Copies Source's value for this counter onto Target under the same name,
					// wrapped by StatsExtensions.Stat.
					Target.AddOrUpdateProperty(counterName, (object)StatsExtensions.Stat(Source.GetCounterValue(counterName)));
					return;
				}
			}
		}

		private sealed class AssociationMaskExclusion
		{
			public int Mask;

			internal bool IsExcludedByMask(CalnoRix.ZalriVio.Client.Records.paRecord record)
			{
				{
					// Applies MaskNOT to the record's AssociationMask with the held Mask.
					return RecordExtensions.MaskNOT(record.GetPropertyData<int>("AssociationMask"), Mask);
				}
			}
		}

		private sealed class CounterValueReader2
		{
			public System.Tuple<string, string> NamePair;

			internal float ReadCounter(CalnoRix.ZalriVio.Client.Records.paRecord record)
			{
				{
					// Only Item2 of the pair is read as the counter name here.
					return record.GetCounterValue(NamePair.Item2);
				}
			}
		}

		private sealed class MachineStatsContext
		{
			public int Mask;

			internal bool IsOutsideMask(CalnoRix.ZalriVio.Client.Records.paRecord record)
			{
				{
					// Tests the record's AssociationMask with MaskNOT against Mask.
					return RecordExtensions.MaskNOT(record.GetPropertyData<int>("AssociationMask"), Mask);
				}
			}
		}

		private sealed class NotMaskFilter
		{
			public int Mask;

			internal bool IsNotMasked(CalnoRix.ZalriVio.Client.Records.paRecord record)
			{
				{
					// MaskNOT on AssociationMask against Mask; the record's other properties are
					// not read.
					return RecordExtensions.MaskNOT(record.GetPropertyData<int>("AssociationMask"), Mask);
				}
			}
		}

		private sealed class AppContainerFilter
		{
			public CalnoRix.ZalriVio.Client.Records.XenDesktop.paXDContainer Container;

			internal bool IsInFolder(CalnoRix.ZalriVio.Client.Records.XenDesktop.paXDPublishedApplicationRecord application)
			{
				{
					System.Collections.Generic.IEnumerable<string> folderPaths = application.GetFolderPaths();
					if (CalnoRix.ZalriVio.Client.AgentsManagement.Stats.FolderStatsDataCollector.IsPathUnderAny(Container.Path, folderPaths))
					{
						return true;
					}
					if (application.IsHorizonApplication())
					{
						return false;
					}
					if (Container.FolderType != XDFolderTypes.Applications)
					{
						return false;
					}
					if (!string.IsNullOrEmpty(application.GetPropertyData<string>("XDPubAppsDeliveryGroups")))
					{
						return false;
					}
					// When Container has no parent the GUID is compared with null.
					return string.Equals(application.GetPropertyData<string>("XDSiteGuid"), Container.Parent?.ID, System.StringComparison.OrdinalIgnoreCase);
				}
			}
		}

		private sealed partial class AppSiteFilter
		{
			/// <summary>
			/// Site connection that the filter compares applications against.
			/// </summary>
			public CalnoRix.ZalriVio.Client.Records.XenDesktop.paXDSiteConnection Site;
		}
	}
}
