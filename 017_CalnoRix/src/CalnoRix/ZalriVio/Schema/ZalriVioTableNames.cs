namespace CalnoRix.ZalriVio.Schema
{
    /// <summary>
    /// Names of the schema's tables, as the schema registers them.
    /// </summary>
    public static class ZalriVioTableNames
    {
        public const string Accounts = "Accounts";
        public const string AvdApplicationGroups = "AvdApplicationGroups";
        public const string AvdHostPools = "AvdHostPools";
        public const string AvdRemoteApps = "AvdRemoteApps";
        public const string AvdUserSessions = "AvdUserSessions";
        public const string AvdWorkspaces = "AvdWorkspaces";
        public const string AwsComputer = "AwsComputer";
        public const string AwsWorkspace = "AwsWorkspace";
        public const string AzureVirtualDisk = "AzureVirtualDisk";
        public const string CloudConnectionsFolder = "CloudConnectionsFolder";
        public const string Computers = "Computers";
        public const string Datastores = "Datastores";
        public const string Events = "Events";
        public const string Folders = "Folders";
        public const string FsLogixDisks = "FsLogixDisks";
        public const string GPUs = "GPUs";
        public const string Gateways = "Gateways";
        public const string HFolders = "HFolders";
        public const string Hosts = "Hosts";
        public const string LBServiceGroups = "LBServiceGroups";
        public const string LBServices = "LBServices";
        public const string LoadBalancers = "LoadBalancers";
        public const string LogicalDisks = "LogicalDisks";
        public const string NICs = "NICs";
        public const string NetScalers = "NetScalers";
        public const string ProcessGroups = "ProcessGroups";
        public const string Processes = "Processes";
        public const string RegistrationFailureEvents = "RegistrationFailureEvents";
        public const string UAGs = "UAGs";
    }
}
