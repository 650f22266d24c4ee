namespace HyperVCollector
{
    /// <summary>
    /// Return codes of Msvm_ShutdownComponent.InitiateShutdown.
    /// </summary>
    public enum ShutdownResult : uint
    {
        CompletedWithNoError = 0,
        MethodParametersCheckedJobStarted = 4096,
        Failed = 32768,
        AccessDenied = 32769,
        NotSupported = 32770,
        UnknownError = 32771,
        Timeout = 32772,
        InvalidParameter = 32773,
        SystemIsInUse = 32774,
        InvalidStateForThisOperation = 32775,
        IncorrectDataType = 32776,
        SystemIsNotAvailable = 32777,
        OutOfMemory = 32778
    }
}
