using System;
using System.Collections.Generic;

namespace Cloud.Obrotro.Monitor.Model
{
    public partial class ConnectionFailureLog
    {
        public string MachineId { get; set; }

        public Machine Machine { get; set; }

        /// <summary>
        /// A delta query asks for the failures modified after the cutoff.
        /// </summary>
        public static IEnumerable<string> FieldsForDeltaFilter
        {
            get
            {
                yield return nameof(ModifiedDate);
            }
        }

        /// <summary>
        /// The window SatisfySnapshotCriteria keeps failures for.
        /// </summary>
        public static TimeSpan MaxConnectionFailureLogsAge => TimeSpan.FromMinutes(ConnectionFailureLogsMinutes);
    }
}
