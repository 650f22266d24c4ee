/*
 * Reports whether a session record counts as a short-path session: only when its
 * AVDRdpSessionConnectionType counter exists, is not the NA placeholder, and reads exactly 1.
 */
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Performance;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats.Extensions
{
    public static class paAvdUserSessionExtensions
    {
        public static bool IsShortPathSession(this paRecord session)
        {
            // A missing property, data of another type or the NA placeholder all fall through to
            // false.
            if (session.GetPropertyData("AVDRdpSessionConnectionType") is CalnoRix.ZalriVio.Performance.PerfCounter perfData && perfData.Tag != PerfData.NA.Tag)
            {
                return perfData.fCurrentValue == 1f;
            }

            return false;
        }
    }
}
