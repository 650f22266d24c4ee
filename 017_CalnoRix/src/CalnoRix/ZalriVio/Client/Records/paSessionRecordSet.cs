namespace CalnoRix.ZalriVio.Client.Records
{
    /// <summary>
    /// Typed collection of session records; all behaviour comes from the base record set.
    /// </summary>
    public class paSessionRecordSet : paMachineResourceRecordSet<paSessionRecord>
    {
        #region Fields


        #endregion

        #region Ctor.

        #endregion

        #region Properties


        #endregion

    }
}
