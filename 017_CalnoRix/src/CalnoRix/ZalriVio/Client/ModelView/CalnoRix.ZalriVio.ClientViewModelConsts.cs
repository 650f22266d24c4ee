/*
 * Holds relation names as shared string values, grouped under a nested class so callers can
 * reference one field instead of retyping the literal. Neither class holds instance state: each
 * has only an empty public constructor, and every value is a static readonly field. Nothing in
 * this code ties a name to a table or checks how it is used, so callers must pass the exact
 * strings defined here.
 */
namespace CalnoRix.ZalriVio.Client.ModelView
{
    public class ViewModelConsts
    {
        public ViewModelConsts()
        {
        }

        /// <summary>
        /// Nested inside ViewModelConsts, so callers reach a value as
        /// ViewModelConsts.ViewModelRelationName followed by the field name.
        /// </summary>
        public class ViewModelRelationName
        {
            public ViewModelRelationName()
            {
            }

            /// <summary>
            /// These are static readonly rather than const, so callers read each value from this
            /// assembly at run time instead of copying it at compile time; the trade-off is that
            /// they cannot appear in switch case labels or attribute arguments.
            /// </summary>
            public static readonly string Machine2CitrixLicensing = "machine2CitrixLicensing";

            public static readonly string Machine2Session = "machine2Session";

            public static readonly string Machine2Process = "machine2Process";
            public static readonly string Machine2vDisk = "machine2vDisk";
            public static readonly string Machine2LogicalDisk = "machine2LogicalDisk";
            public static readonly string Machine2FsLogixDisk = "machine2FsLogixDisk";

            /// <summary>
            /// The values do not share one casing rule: host2Vm starts lowercase while the rest of
            /// this group starts uppercase, so any case-sensitive comparison must use each value
            /// exactly as written.
            /// </summary>
            public static readonly string Host2Vm = "host2Vm";
            public static readonly string Host2DSHA = "Host2DSHA";
            public static readonly string Host2GPU = "Host2GPU";
            public static readonly string Host2vGPU = "Host2vGPU";
            public static readonly string DSHA2vDisk = "DSHA2vDisk";
            public static readonly string DataStore2vDisk = "DataStore2vDisk";
            public static readonly string DataStore2DSHA = "DataStore2DSHA";

            public static readonly string Account2Session = "account2Session";

            public static readonly string Account2Process = "account2Process";

            public static readonly string Executable2Process = "executable2Process";

            public static readonly string Executable2Session = "Executable2Session";

            public static readonly string VDA2Session = "VDA2Session";
            public static readonly string VM2Session = "VM2Session";
            /// <summary>
            /// The field is named VM2VDisk but its value is VM2vDisk, and any lookup by string sees
            /// only the value.
            /// </summary>
            public static readonly string VM2VDisk = "VM2vDisk";
            public static readonly string NetScale2LoadBalancer = "NetScale2LoadBalancer";
            public static readonly string NetScale2LBServiceGroup = "NetScale2LBServiceGroup";
            public static readonly string NetScale2LBService = "NetScale2LBService";
            public static readonly string NetScale2HDXSession = "NetScale2HDXSession";
            public static readonly string NetScale2Gateway = "NetScale2Gateway";
            public static readonly string NetScale2STA = "NetScale2STA";
            public static readonly string NetScale2NIC = "NetScale2NIC";
            public static readonly string LoadBalancer2LBServiceGroup = "LoadBalancer2LBServiceGroup";
            public static readonly string LoadBalancer2LBService = "LoadBalancer2LBService";
            public static readonly string LBServiceGroup2LBService = "LBServiceGroup2LBService";
            public static readonly string Gateway2STA = "Gateway2STA";
            public static readonly string vSAN2DSHA = "vSAN2DSHA";
            public static readonly string azComp2vDisk = "azComp2vDisk";
            /// <summary>
            /// From here on the names join their two parts with To instead of 2, and each value
            /// matches its field name exactly.
            /// </summary>
            public static readonly string AvdWorkspaceToHostPool = "AvdWorkspaceToHostPool";
            public static readonly string AvdWorkspaceToAppGroup = "AvdWorkspaceToAppGroup";
            public static readonly string AvdWorkspaceToUserSession = "AvdWorkspaceToUserSession";
            public static readonly string AvdWorkspaceToRemoteApp = "AvdWorkspaceToRemoteApp";
            public static readonly string AvdHostPoolToMachine = "AvdHostPoolToMachine";
            public static readonly string AvdHostPoolToSession = "AvdHostPoolToSession";
            public static readonly string AvdAppGroupToRemoteApp = "AvdAppGroupToRemoteApp";
            public static readonly string CitrixConnectionFailureToSession = "CitrixConnectionFailureToSession";
        }
    }
}
