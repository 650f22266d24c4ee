namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// The names of the properties and parameters that remote control actions carry between the
    /// console and the agent.
    /// </summary>
    public static class RemoteControlProperties
    {
        public const string key = "key";
        public const string tenant = "tenant";
        public const string viewOnly = "viewOnly";
        public const string fileTransferAllowed = "fileTransferAllowed";
        public const string elevatedCommandAllowed = "elevatedCommandAllowed";
        public const string hideWallPaper = "hideWallPaper";
        public const string needApproval = "needApproval";
        public const string remoteControlData = "remoteControlData";
        public const string remoteControlHeaders = "remoteControlHeaders";
    }
}
