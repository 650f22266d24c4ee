using System.Runtime.Serialization;

namespace CalnoRix.UMPrivateCloud.Lib.Data
{
    /// <summary>
    /// Fault the private-cloud user-management service returns when its database call was chosen
    /// as a deadlock victim, so the caller may try again.
    /// </summary>
    [DataContract]
    public class UMSqlExecutionDeadlockExceptionData : SQlExceptionData
    {
    }
}
