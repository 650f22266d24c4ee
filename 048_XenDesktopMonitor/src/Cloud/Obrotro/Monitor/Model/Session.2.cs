using System;
using System.Collections.Generic;

namespace Cloud.Obrotro.Monitor.Model
{
    public partial class Session
    {
        /// <summary>
        /// The session's own dates that LastUpdateDate is taken from; a delta query asks for the
        /// sessions where any of them is past the cutoff.
        /// </summary>
        public static IEnumerable<string> FieldsForDeltaFilter
        {
            get
            {
                yield return nameof(ModifiedDate);
                yield return nameof(ConnectionStateChangeDate);
            }
        }

        /// <summary>
        /// A failed session is collected for as long as the connection failure logs are.
        /// </summary>
        public static TimeSpan MaxSessionFailureAge => ConnectionFailureLog.MaxConnectionFailureLogsAge;
    }
}
