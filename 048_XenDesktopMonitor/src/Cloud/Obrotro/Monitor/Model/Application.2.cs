using System.Collections.Generic;

namespace Cloud.Obrotro.Monitor.Model
{
    public partial class Application
    {
        /// <summary>
        /// A delta query asks for the applications modified after the cutoff.
        /// </summary>
        public static IEnumerable<string> FieldsForDeltaFilter
        {
            get
            {
                yield return nameof(ModifiedDate);
            }
        }
    }
}
