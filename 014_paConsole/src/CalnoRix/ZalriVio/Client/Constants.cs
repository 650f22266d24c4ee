namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// Column names of the record tables that the console's view filters are built on. Each value
    /// is the name of the record property the column shows.
    /// </summary>
    public static class Constants
    {
        #region Relation keys

        /// <summary>The host a computer runs on.</summary>
        public const string HostKey = "HostKey";

        public const string HostGuid = "HostGuid";

        public const string DatastoreGuid = "DatastoreGuid";

        /// <summary>The load balancer a service group belongs to.</summary>
        public const string LBGuid = "LBGuid";

        public const string ServiceGroupGuid = "ServiceGroupGuid";

        public const string GatewayGuid = "GatewayGuid";

        /// <summary>The extension (Linux data collector connection) that reports a computer.</summary>
        public const string ExtensionGuid = "ExtensionGuid";

        public const string SessionKey = "SessionKey";

        public const string NetScalerParentGuid = "NetScalerParentGuid";

        public const string sEXEProductVersion = "sEXEProductVersion";

        #endregion

        #region Folder path columns

        /// <summary>The hypervisor folder path of a virtual machine.</summary>
        public const string HOSTS_FOLDER_PATH_COLUMN = "hFolderPath";

        /// <summary>The Citrix folder path of a session.</summary>
        public const string XD_FOLDER_PATH_COLUMN = "xdFolderPath";

        public const string XD_BROKER_FOLDER_PATH = "xdBrokerFolderPath";

        public const string XD_VDA_FOLDER_PATH = "xdVDAFolderPath";

        /// <summary>The AWS connection folder of an AWS computer.</summary>
        public const string AWS_PARENT_FOLDER = "awsParentFolder";

        /// <summary>The AWS connection folder of an AWS workspace.</summary>
        public const string AWS_PARENT_FOLDER_PATH = "AwsParentFolderPath";

        public const string AZURE_PARENT_FOLDER_PATH = "AzureParentFolderPath";

        #endregion
    }
}
