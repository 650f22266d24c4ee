using System.Collections.Generic;

namespace Cloud.Obrotro.Monitor.Model
{
    public partial class Machine
    {
        /// <summary>
        /// The machine's own dates that LastUpdateDate is taken from; a delta query asks for the
        /// machines where any of them is past the cutoff.
        /// </summary>
        public static IEnumerable<string> FieldsForDeltaFilter
        {
            get
            {
                yield return nameof(ModifiedDate);
                yield return nameof(RegistrationStateChangeDate);
                yield return nameof(PowerStateChangeDate);
            }
        }

        /// <summary>
        /// The machine's delivery group id, or the given id for a machine in no group.
        /// </summary>
        public string GetSafeDesktopGroupId(string defaultDesktopGroupId)
        {
            return DesktopGroupId?.ToString() ?? defaultDesktopGroupId;
        }
    }
}
