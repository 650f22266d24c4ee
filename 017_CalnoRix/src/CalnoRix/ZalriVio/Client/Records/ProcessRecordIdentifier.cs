/*
 * Builds a process record's ID in two formats from machine, PID and the dtStartTime property. The
 * online format packs machine ID, PID and start time together, and the on-prem format separates
 * them with dashes.
 */
using paClient.Core;
using CalnoRix.ZalriVio.Stats;
using System;

namespace CalnoRix.ZalriVio.Client.Records
{
    public class ProcessRecordIdentifier : LazyRecordIdentifierWithOnPrem<paProcessRecord>
    {
        public ProcessRecordIdentifier(paProcessRecord record) : base(record)
        {
        }

        protected override string GenerateIdOnline(paProcessRecord process)
        {
            string machineGuid = process.oMachine.ID;
            string PID = process.oData.iPID.ToString();
            DateTime dtStartTime = process.oData.GetPropertyValue<DateTime>("dtStartTime");
            // Machine ID M1 with PID 42 gives M1P42 followed by the UTC start time as fourteen
            // digits.
            return $"{machineGuid}P{PID}{dtStartTime.ToUniversalTime():yyyyMMddHHmmss}";
        }

        protected override string GenerateIdOnPrem(paProcessRecord process)
        {
            // Uses the same UTC start time as the online format, expressed as a Unix time number.
            long startTime = process.oData.GetPropertyValue<DateTime>("dtStartTime").ToUniversalTime().ToUnixTime();

            // Uses the machine's ObjectName, not its ID.
            return $"{process.oMachine.ObjectName}-{process.oData.iPID}-{startTime}";
        }

    }
}
