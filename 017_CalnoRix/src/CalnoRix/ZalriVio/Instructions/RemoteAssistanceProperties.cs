namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// The names of the properties that remote assistance and remote control actions carry
    /// between the console and the agent.
    /// </summary>
    public static class RemoteAssistanceProperties
    {
        public const string requestingUser = "requestingUser";
        public const string installRequestId = "installRequestId";
        public const string FeatureInstall = "FeatureInstall";
        public const string FeatureInstallMsg = "FeatureInstallMsg";
        public const string FeatureInstallSuccess = "FeatureInstallSuccess";
        public const string FeatureInstallError = "FeatureInstallError";
        public const string OSProductType = "OSProductType";
        public const string OSVersion = "OSVersion";
        public const string RDPInitialProgramRestrictions = "RDPInitialProgramRestrictions";
        public const string closemsrarequest = "closemsrarequest";
        public const string closemsraresponse = "closemsraresponse";
        public const string errorMessage = "errorMessage";
        public const string gpOperation = "gpOperation";
        public const string gpOperationError = "gpOperationError";
        public const string gpOperationSuccess = "gpOperationSuccess";
        public const string invitation = "invitation";
        public const string machineName = "machineName";
        public const string password = "password";
        public const string protocolType = "protocolType";
        public const string sessionId = "sessionId";
    }
}
