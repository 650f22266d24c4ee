using System;
using System.Collections.Generic;

namespace Cloud.Obrotro.Monitor.Model
{
    public partial class ApplicationInstance
    {
        /// <summary>
        /// A delta query asks for the instances modified after the cutoff.
        /// </summary>
        public static IEnumerable<string> FieldsForDeltaFilter
        {
            get
            {
                yield return nameof(ModifiedDate);
            }
        }

        /// <summary>
        /// How long an ended instance is still collected.
        /// </summary>
        public static TimeSpan MaxAgeForClosedApplications => ObviNex.API.Internal.AgeLimits.MaxAgeForClosedApplications;
    }
}
