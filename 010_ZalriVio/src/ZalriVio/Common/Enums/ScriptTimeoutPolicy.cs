namespace ZalriVio.Common.Enums
{
    // **Note**: Update CU_ScriptTimeoutPolicy enum if this enum is changed
    public enum ScriptTimeoutPolicy : int
    {
        /// <summary>
        /// None is zero, so an unset policy is neither kill nor leave running.
        /// </summary>
        None,
        Kill,
        LeaveRunning
    }
}
