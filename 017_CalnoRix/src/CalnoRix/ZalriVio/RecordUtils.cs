/*
 * Helpers over client records: one reads the host name from whichever supported record type it is
 * given, and the other rounds a time up to the next minute boundary that is a multiple of a given
 * step.
 */
using System;
using System.Windows.Forms;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;

namespace CalnoRix.ZalriVio
{
    public class RecordUtils
    {
        public RecordUtils()
        {
        }

        /// <summary>
        /// Checks each record type in turn and returns that type's host name; a record of any other
        /// type throws NotSupportedException.
        /// </summary>
        public static string GetMachineOrVMFqdn(paRecord record)
        {
            if (record is paMachineRecord)
                return (record as paMachineRecord).FQDN;
            else if (record is paVirtualMachineRecord)
                return (record as paVirtualMachineRecord).oData?.GuestHostName;
            else if (record is paXDVDARecord)
                return (record as paXDVDARecord).GuestHostName;
            else if (record is paXDBrokerRecord)
                return (record as paXDBrokerRecord).GuestHostName;
            else if (record is CloudConnectorRecord)
                return (record as CloudConnectorRecord).GuestHostName;

            throw new NotSupportedException();
        }


        public static DateTime TimeRoundUp(DateTime date, int timeFrame)
        {
            DateTime result;
            var baseTime = new DateTime(date.Year, date.Month, date.Day, date.Hour, date.Minute, 0);

            // Minutes to add to reach the next multiple of timeFrame within the hour; for example
            // 10:07:30 with a step of 5 gives 2, then 3, so the result is 10:10. A timeFrame of
            // zero throws DivideByZeroException.
            var secondsModule = date.Minute % timeFrame != 0 ? timeFrame - date.Minute % timeFrame : 0;

            result = baseTime.AddMinutes(secondsModule);

            // When date already sits on a boundary, the first result is not later than it, so a
            // full step is added: 10:10:00 or 10:10:30 with a step of 5 both give 10:15.
            if (result <= date)
            {
                baseTime = new DateTime(date.Year, date.Month, date.Day, date.Hour, date.Minute, 0);
                result = baseTime.AddMinutes(timeFrame - date.Minute % timeFrame);
            }

            return result;
        }
    }
}
