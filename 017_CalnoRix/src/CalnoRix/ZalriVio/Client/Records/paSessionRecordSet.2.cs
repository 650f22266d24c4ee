using CalnoRix.ZalriVio.Configuration.Models.Repositories;

namespace CalnoRix.ZalriVio.Client.Records
{
    /// <summary>
    /// Defines a Session record set
    /// </summary>
    public class paSessionRecordSet : paMachineResourceRecordSet<paSessionRecord>
    {
    }
}
