/*
 * Tracks, for each record ID, whether a machine currently counts toward a VM grade and a cloud
 * grade, and keeps the sums of those grades across all tracked records. ComputerViewUsageState
 * routes each incoming record to its ComputerUsageState. That entry's InvalidateGrade recomputes
 * both grades from the record's AssociationMask and state properties, then reports old minus new.
 * The caller subtracts that difference from the shared totals with Interlocked, so the totals move
 * by new minus old. Remove drops an entry and takes its last grades out of the totals, while each
 * entry's own lock serializes its recomputation.
 */
using CalnoRix.ZalriVio.Azure.Extensions;
using CalnoRix.ZalriVio.Client.Records;
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace CalnoRix.ZalriVio.Client.RestrictionsManager
{
    public class ComputerViewUsageState
    {
        /// <summary>
        /// Running sums of the VMGrade and CloudGrade held by the tracked entries, changed only
        /// through Interlocked.Add.
        /// </summary>
        private int totalVMGrade;
        private int totalCloudGrade;
        /// <summary>
        /// Keyed by record ID; each value holds the grades last counted into the totals for that
        /// ID.
        /// </summary>
        private ConcurrentDictionary<string, ComputerUsageState> dicGrades = new ConcurrentDictionary<string, ComputerUsageState>();

        public ComputerViewUsageState() { }

        public int VMTotalGrade => totalVMGrade;

        public int CloudTotalGrade => totalCloudGrade;

        public void AddOrUpdate(paRecord record)
        {
            // Creates the entry the first time an ID is seen or reuses the existing one, then
            // applies the grade difference to the totals.
            ComputerUsageState usage = dicGrades.AddOrUpdate(record.ID, id =>
            {
                ComputerUsageState result = new ComputerUsageState { Id = id };
                // A new entry starts at 0/0, so the change is the negation of the new grades: a
                // running AWS VM yields (0, -1), and subtracting it raises totalCloudGrade by 1.
                Tuple<int, int> changes = result.InvalidateGrade(record);
                int updateVM = Interlocked.Add(ref totalVMGrade, -changes.Item1);
                int updateCloud = Interlocked.Add(ref totalCloudGrade, -changes.Item2);
                return result;
            }, (id, prevUsage) =>
            {
                // The change is old minus new: if the previous VM grade was 1 and the machine is
                // now off, the change is 1 and totalVMGrade drops by 1.
                Tuple<int, int> changes = prevUsage.InvalidateGrade(record);
                int updateVM = Interlocked.Add(ref totalVMGrade, -changes.Item1);
                int updateCloud = Interlocked.Add(ref totalCloudGrade, -changes.Item2);
                return prevUsage;
            });
        }

        public void Remove(AssociationRecord record)
        {
            // Subtracts the grades as last stored; an ID that is not present leaves the totals
            // untouched.
            if (dicGrades.TryRemove(record.ID, out ComputerUsageState prevUsage))
            {
                int updateVM = Interlocked.Add(ref totalVMGrade, -prevUsage.VMGrade);
                int updateCloud = Interlocked.Add(ref totalCloudGrade, -prevUsage.CloudGrade);
            }
        }
    }

    /// <summary>
    /// Grade holder for one record, where InvalidateGrade sets VMGrade and CloudGrade to 0 or 1.
    /// </summary>
    public class ComputerUsageState
    {
        //Filter records by view mask
        const int HorizonPublishMask = 1;
        const int HorizonSessionMask = 2;
        const int HorizonPoolMask = 4;
        const int ManagedVMMask = 8;
        const int AwsVMMask = 16;
        private int AzureVMMask = 128;

        /// <summary>
        /// Guards InvalidateGrade so reading the old grades and writing the new ones happen as one
        /// step per entry.
        /// </summary>
        private object lockObj = new object();

        public ComputerUsageState() { }

        public string Id { get; set; }
        public int VMGrade { get; set; }
        public int CloudGrade { get; set; }

        /// <summary>
        /// Returns (old VMGrade - new VMGrade, old CloudGrade - new CloudGrade) and stores the new
        /// grades.
        /// </summary>
        public Tuple<int, int> InvalidateGrade(paRecord record)
        {
            lock (lockObj)
            {
                int newVMGrade = 0;
                int newCloudGrade = 0;

                object objMask = record.GetPropertyData("AssociationMask");
                // With no mask the record matches no category, and both grades fall to 0.
                if (objMask != null)
                {
                    int mask = Convert.ToInt32(objMask);
                    bool maskPublish = (mask & HorizonPublishMask) != 0;
                    bool maskSession = (mask & HorizonSessionMask) != 0;
                    bool maskPool = (mask & HorizonPoolMask) != 0;
                    bool maskManagedVM = (mask & ManagedVMMask) != 0;
                    bool maskAwsVM = (mask & AwsVMMask) != 0;
                    bool maskAzureVM = (mask & AzureVMMask) != 0;

                    // The pool bit zeroes both grades outright, returns the old grades as the
                    // change and skips every other check.
                    if (maskPool)
                    {
                        Tuple<int, int> newGrades = Tuple.Create(VMGrade, CloudGrade);

                        VMGrade = 0;
                        CloudGrade = 0;
                        return newGrades;
                    }

                    // The publish bit zeroes the grades only when Status is exactly "Ready";
                    // otherwise evaluation goes on to the session and VM bits.
                    if (maskPublish)
                    {
                        object objStatus = record.GetPropertyData("Status");
                        if (objStatus != null)
                        {
                            string state = (string)objStatus;
                            if (state == "Ready")
                            {
                                Tuple<int, int> newGrades = Tuple.Create(VMGrade, CloudGrade);

                                VMGrade = 0;
                                CloudGrade = 0;
                                return newGrades;
                            }
                        }
                    }

                    // The session bit is checked before the managed VM bit, so with both set the
                    // VM grade depends on the power state, not on the mask alone.
                    if (maskSession)
                    {
                        object objPowerState = record.GetPropertyData("vmPowerState");
                        if (objPowerState != null)
                        {
                            string state = (string)objPowerState;
                            if (state == "Powered On")
                            {
                                newVMGrade = 1;
                            }
                        }
                    }
                    else if (maskManagedVM)
                    {
                        newVMGrade = 1;
                    }

                    // The AWS bit is likewise checked before the Azure bit; mask 24 (8|16) with
                    // AwsState "running" gives grades of 1 and 1.
                    if (maskAwsVM)
                    {
                        object objState = record.GetPropertyData("AwsState");
                        if (objState != null)
                        {
                            string state = (string)objState;
                            if (state == "running")
                            {
                                newCloudGrade = 1;
                            }
                        }
                    }
                    else if (maskAzureVM)
                    {
                        if (record.AzureMachineIsRunning())
                        {
                            newCloudGrade = 1;
                        }
                    }
                }

                int VMGradeChange = VMGrade - newVMGrade;
                VMGrade = newVMGrade;

                int cloudGradeChange = CloudGrade - newCloudGrade;
                CloudGrade = newCloudGrade;

                return Tuple.Create(VMGradeChange, cloudGradeChange);
            }
        }
    }
}
