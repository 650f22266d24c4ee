namespace CalnoRix.ZalriVio.Client.Records
{
    /// <summary>
    /// Resource record set wrapper
    /// </summary>
    public class paSessionRecordSet : paMachineResourceRecordSet<paSessionRecord>
    {
        /// <summary>
        /// Default ctor
        /// </summary>
        public paSessionRecordSet()
        {
        }
    }
}
