/*
 * Adds an extension that tells whether a record is flagged as an AVD session host, treating a
 * missing property or a null value as false.
 */
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Schema.Properties;

namespace CalnoRix.ZalriVio.Client.Records.Azure
{
    public static class paAzureMachineRecordExtensions
    {
        public static bool IsAvdSessionHost(this paRecord record)
        {
            return (bool?)record.Properties["IsAvdMachine"]?.Value ?? false;
        }
    }
}
