/*
 * Copies CPU and CPU-ready performance counters from updated computer records onto the session
 * records whose parentId index points at that computer. StartObserving subscribes to the Computers
 * record stream and scans each dispatched buffer for events that touched either counter, making
 * one UpdateState per event. These are grouped by update batch, merged per machine by
 * GetUpdatesForMachines, and handed to that batch's completion callback. When the batch completes,
 * one SourceUpdates transaction gathers an update for every child session and is committed once.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using log4net;
using Newtonsoft.Json;

using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Observables;
using CalnoRix.ZalriVio.Client.Observables.DBEvents;
using CalnoRix.ZalriVio.Performance;

namespace CalnoRix.ZalriVio.Client
{
    public class ComputerToSessionObserver : DBObserver
    {
        static readonly ILog Log = LogManager.GetLogger("ComputerToSessionObserver");

        /// <summary>
        /// Only changes to these computer properties trigger session updates, and each must also be
        /// a key in cpuFieldMap, because the copy step indexes the map directly and would throw
        /// KeyNotFoundException otherwise.
        /// </summary>
        static readonly string[] cpuIndexFields = new string[]
        {
            "CPU",
            "CPUReady"
        };

        /// <summary>
        /// Maps a computer counter name to the session property it is written to, so CPU on a
        /// computer becomes ComputerCpu on each of its sessions.
        /// </summary>
        static readonly Dictionary<string, string> cpuFieldMap = new Dictionary<string, string>()
        {
            ["CPU"] = "ComputerCpu",
            ["CPUReady"] = "ComputerCpuReady"
        };

        IRecordsDB RecordsDB;

        public ComputerToSessionObserver(IRecordsDB recordsDB)
        {
            RecordsDB = recordsDB;
        }

        protected override void StartObserving()
        {
            // watch computers updates and backpropagate to there respective sessions
            var recordsObservable = RecordsDB.CreateRecordObservable(new ResourceDescriptor("Computers",
                                                                                            RecordsDBQueryType.Records));
            
            recordsObservable.OnDispatch((bufferedEvents) =>
            {
                List<UpdateState> updatedMachines = new List<UpdateState>();
                
                // because we batch updates we need to know which perf fields where updated
                // in the update and what machines/records are associated with the update
                // since we can't query the DB for this info, we track those fields
                // as the update is made and keep them for later
                bufferedEvents.Run(null, null, (addMachineEvt) =>
                {
                    // Keeps only the tracked fields this event changed; an event touching neither
                    // CPU nor CPUReady yields an empty array and is dropped.
                    var updatedFields = cpuIndexFields.Where(f => addMachineEvt.Context.HasUpdateOn(f)).ToArray();

                    if (updatedFields.Length > 0)
                    {
                        // The record is cast with as, so a record that is not a paMachineRecord is
                        // stored with a null MachineRecord.
                        var us = new UpdateState()
                        {
                            Batch = addMachineEvt.Batch,
                            MachineRecord = addMachineEvt.Record as paMachineRecord,
                            Fields = updatedFields,
                            Timestamp = addMachineEvt.UpdateTime
                        };
                        
                        updatedMachines.Add(us);
                    }
                });

                // backpropagate updates to Sessions
                if (updatedMachines.Count > 0)
                {
                    // Events from different batches stay apart so that each batch applies its own
                    // session updates when it completes.
                    var batches = updatedMachines.GroupBy(us => us.Batch);
                    foreach (var batchItems in batches)
                    {
                        var batch = batchItems.Key;
                        var updates = GetUpdatesForMachines(batchItems);
                        
                        // The merged dictionary is passed as the second argument and read back as
                        // r inside the callback; when the batch is null, the null-conditional
                        // skips registration, so those updates are logged but never applied.
                        batch?.OnComplete((r) =>
                        {
                            // map the updated perf fields to session fields
                            var machineUpdates = r as Dictionary<paMachineRecord, string[]>;
                            
                            // create a transaction
                            var transaction = RecordsDB.CreateTransaction(DBTransactionType.SourceUpdates);

                            // for each machine with updates then for each one of those machines
                            foreach (var mpair in machineUpdates)
                            {
                                // get affective machine and fields
                                paMachineRecord machineRecord = mpair.Key;
                                string[] machineUpdatedFields = mpair.Value;
                                
                                // Looks up the sessions whose parentId index equals this machine's
                                // ObjectId, which are the sessions belonging to that computer.
                                var items = RecordsDB.Query(
                                    new ResourceDescriptor("Sessions", machineRecord.ObjectId, RecordsDBQueryType.PropertyIndex)
                                    {
                                        IndexProperty = "parentId"
                                    });

                                // each session in that machine for that update
                                foreach (var sessionRecord in items.Cast<paRecord>())
                                {
                                    // create an data transport object for the session records to use
                                    var sessionRecordData = sessionRecord.CreateRecordData();

                                    // lookup the field in the perf counter
                                    // mapping these fields to a specific session one
                                    foreach (var field in machineUpdatedFields)
                                    {
                                        // A field whose value is not a PerfCounter is skipped, so
                                        // that session property is not added or changed in the
                                        // record data.
                                        var pValue = machineRecord.GetProperty(field) as PerfCounter;

                                        if (pValue != null)
                                        {
                                            sessionRecordData.AddOrUpdateProperty(cpuFieldMap[field], pValue.ToPerfData());
                                        }
                                    }

                                    // update transaction with session record
                                    transaction.Update(sessionRecordData);
                                }
                            }

                            // A single commit covers every session of every machine in the batch;
                            // a machine with no sessions adds nothing to it.
                            transaction.Commit();
                        },
                        updates);
                    }
                }
            });
            components.Add(recordsObservable);
            recordsObservable.Activate();
        }

        /// <summary>
        /// Merges a batch's events per machine into the distinct union of updated fields. For
        /// example, machine M updated with [CPU] and then with [CPU, CPUReady] in one batch has two
        /// entries, so a warning lists M's id, name and both timestamps, and the result is {M:
        /// [CPU, CPUReady]}.
        /// </summary>
        static Dictionary<paMachineRecord, String[]> GetUpdatesForMachines(IGrouping<DBUpdateBatch, UpdateState> machineUpdates)
        {
            var batch = machineUpdates.Key;
            var groupByComputers = machineUpdates.GroupBy(m => m.MachineRecord).ToList();

            // A null batch, or a machine that appears more than once, is only logged; the returned
            // dictionary is built the same way in every case.
            if (batch == null || groupByComputers.Any(g => g.Count() > 1))
            {
                // Exceptions thrown while building or serializing the warning are discarded, so
                // the merge below still runs.
                try
                {
                    var arr = groupByComputers.Select(g => {
                        return new
                        {
                            id = g.Key.ObjectGuid,
                            name = g.Key.ObjectName,
                            times = g.Select(i => i.Timestamp)
                        };
                    });
                    Log.Warn(JsonConvert.SerializeObject(new
                    {
                        batch = batch != null ? new { batchId = batch.ClientId, batchType = batch.TransactionType } : null,
                        dupComputers = arr
                    }));
                }
                catch (Exception)
                {

                }
            }

            return groupByComputers.ToDictionary(
                                    g => g.Key,
                                    g => g.Select(i => i.Fields).SelectMany(a => a).Distinct().ToArray());
        }

        /// <summary>
        /// Per-event snapshot of which tracked fields changed on which machine, in which batch and
        /// at what time.
        /// </summary>
        class UpdateState
        {
            internal DBUpdateBatch Batch { get; set; }
            internal paMachineRecord MachineRecord { get; set; }
            internal String[] Fields { get; set; }
            internal DateTime Timestamp { get; set; }
        }
    }
}
