namespace CalnoRix.Core.WebServices.Logger
{
    /// <summary>
    /// The level an activity log entry is written at.
    /// </summary>
    public enum eActivityLogLevel
    {
        Info,
        Warning,
        Error,
    }
}
