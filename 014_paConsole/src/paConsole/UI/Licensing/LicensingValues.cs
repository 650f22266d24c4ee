/*
 * Plain data holder for licensing figures. Each of five categories has a value, a grade, a
 * coefficient and a display string, and there is one Total. No logic links these properties, so
 * whatever fills them must keep them consistent.
 */
namespace paConsole.UI.Licensing
{
    public class LicensingValues
    {
        public LicensingValues() { }

        public int ManagedServersValue { get; set; }
        public int ManagedServersGrade { get; set; }
        public int ManagedWSValue { get; set; }
        public int ManagedWSGrade { get; set; }
        public int CloudInstanceValue { get; set; }
        public int CloudInstanceGrade { get; set; }
        public int NetScalerValue { get; set; }
        public int NetScalerGrade { get; set; }
        public int UnManagedVmsValue { get; set; }
        public int UnManagedVmsGrade { get; set; }
        public int ManagedServersCoeff { get; set; }
        public int ManagedWSCoeff { get; set; }
        public int CloudInstanceCoeff { get; set; }
        public int NetScalerCoeff { get; set; }
        public int UnManagedVmCoeff { get; set; }

        public string ManagedServerDisplay { get; set; }
        public string ManagedWSDisplay { get; set; }
        public string CloudInstanceDisplay { get; set; }
        public string NetScalerDisplay { get; set; }
        public string UnManagedVMsDisplay { get; set; }

        /// <summary>
        /// Set independently; nothing in this class computes it from the other properties.
        /// </summary>
        public int Total { get; set; }
    }
}
