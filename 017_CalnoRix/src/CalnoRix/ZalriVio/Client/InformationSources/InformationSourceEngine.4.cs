/*
 * Sums connection weights and looks up per-machine details for the engine, all from shared state.
 * The two weight totals pick connectedComputers values by connection direction and add up each
 * tree item's weight while holding that dictionary's lock. The private helpers send extension
 * records to ReConnect, pass machine record events on to computerDisconnectedHandler, and
 * disconnect a machine with no exception attached. The VM helpers query the records database for
 * Computers records and take the first one whose ObjectName matches. They return null when nothing
 * matches or when an exception occurs, and log the exception as a warning.
 */
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels;
using CalnoRix.ZalriVio.Client.InformationSources.Extension.Data;
using CalnoRix.ZalriVio.Client.LinuxAgent.Data;
using log4net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using paClient.Core.Artifactory.Data;
using paClient.Core.Shared.Models.Cache;
using paCommon.Core.Cache;
using paCommon.Core.data;
using CalnoRix.ZalriVio.Client.AgentsManagement;
using CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources;
using CalnoRix.ZalriVio.Client.CacheDataStore;
using CalnoRix.ZalriVio.Client.Healing;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Helpers;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using LibUserManagement.Client.WS;
using CalnoRix.ZalriVio.Configuration;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client.Config;
using System.Runtime.CompilerServices;
using CalnoRix.ZalriVio.Client.Dialogs;

namespace CalnoRix.ZalriVio.Client.InformationSources
{
    public partial class InformationSourceEngine : IInformationSourceEngine
    {
        public float GetTotalWeightForInboundComputerConnections()
        {
            float totalWeight = 0;
            lock (this.connectedComputers)
            {
                // The lock is held while the values are enumerated. With no inbound connections
                // the sum is over an empty sequence, so the result is 0.
                totalWeight += this.connectedComputers.Values
                    .Where(cs => cs.ConnectionType == ConnectionType.Inbound)
                    .Select(cs => cs.TreeItem.GetWeight())
                    .Sum();
            }
            return totalWeight;
        }

        public float GetTotalWeightForOutboundConnections()
        {
            lock (this.connectedComputers)
            {
                // Returning from inside the lock still releases it. For example, outbound weights
                // 1.5 and 2 give 3.5.
                return this.connectedComputers.Values
                    .Where(cs => cs.ConnectionType == ConnectionType.Outbound)
                    .Select(cs => cs.TreeItem.GetWeight())
                    .Sum();
            }
        }

        private void ReconnectExtensionRecord(CalnoRix.ZalriVio.Client.Records.paRepositoryRecord repositoryRecord)
        {
            // Records that do not implement IExtensionConnectionRecord are ignored.
            if (repositoryRecord is IExtensionConnectionRecord)
                ReConnect((IExtensionConnectionRecord)repositoryRecord);
        }

        private void RaiseMachineRecordChanged(object sender, MachineRecordEventArgs e)
        {
            // Does nothing when no handler is assigned. Otherwise it passes the received args on
            // with the engine, not the original sender, as the sender.
            if (computerDisconnectedHandler != null)
                computerDisconnectedHandler(this, e);
        }

        private Task DisconnectMachineAsync(paMachineRecord computer)
        {
            // The null is cast to Exception so that the overload taking an exception is chosen.
            return DisconnectComputer(computer, (Exception)null);
        }

        private float? GetVmSessionCount(String machineName)
        {
            try
            {
                List<Object> value = this.recordsDB.Query(new CalnoRix.ZalriVio.Client.Records.DB.ResourceDescriptor("Computers", CalnoRix.ZalriVio.Client.Records.DB.RecordsDBQueryType.Records));
                // Matching uses == and is case-sensitive, and the first record with that name
                // wins. A null query result also leads to null.
                paRecord performanceRecord = value?.Cast<paRecord>().FirstOrDefault(rec => rec.ObjectName == machineName);
                // If the attribute is missing or is not PerfData, the as-cast gives null and the
                // method returns null.
                var PerformanceData = performanceRecord?.GetAttribute("oUserSessions") as CalnoRix.ZalriVio.Performance.PerfData;
                if (PerformanceData != null)
                    return PerformanceData.fCurrentValue;
            }
            catch (Exception ex)
            {
                log.Warn($"Failed to get session count for VM '{machineName}'", ex);
            }
            return null;
        }

        private string GetVmMachineGuid(String machineName)
        {
            try
            {
                List<Object> value = this.recordsDB.Query(new CalnoRix.ZalriVio.Client.Records.DB.ResourceDescriptor("Computers", CalnoRix.ZalriVio.Client.Records.DB.RecordsDBQueryType.Records));
                paRecord performanceRecord = value?.Cast<paRecord>().FirstOrDefault(rec => rec.ObjectName == machineName);
                // Returns the record's ID. No match, or a null query result, falls through to
                // null.
                if (performanceRecord != null)
                    return performanceRecord.ID;
            }
            catch (Exception ex)
            {
                log.Warn($"Failed to get machine ObjectGuid for VM '{machineName}'", ex);
            }
            return null;
        }
    }
}
