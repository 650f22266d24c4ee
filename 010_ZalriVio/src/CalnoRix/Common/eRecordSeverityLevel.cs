namespace CalnoRix.Common
{
    //NEVER CHANGE ITEMS ORDER! Stress value is determined by them !
    public enum eRecordSeverityLevel : int
    {
        None = 1,
        Low,
        Medium,
        High,
        Critical,
        Advanced,
        ResolutionSummary,
    }
}
