namespace AzureCloud.API.Models.HostPools
{
    /// <summary>
    /// Own enum starting on Monday; unlike System.DayOfWeek, zero is not Sunday.
    /// </summary>
    public enum DayOfWeek
    {
        Monday,  
        Tuesday,
        Wednesday,
        Thursday,
        Friday,
        Saturday,
        Sunday
    }
    
    /// <summary>
    /// Host pool kinds as the service reports them.
    /// </summary>
    public enum HostPoolType
    {
        BYODesktop,
        Personal,
        Pooled
    }

    /// <summary>
    /// Values are:
    /// Default : The VM will happen during your maintenance window
    /// Scheduled : The VM will happen during the next maintenance window.
    /// If your VM is going to be upgraded to a newer image, and you recently scheduled it for an earlier maintenance window but it couldn’t complete, 
    /// you can choose to display the session hosts ready for this upgrade by querying with this filter.
    /// This makes it possible for you to filter your session hosts to schedule a component update according to the availability of their maintenance window.
    /// </summary>
    public enum SessionHostComponentUpdateType
    {
        Default,
        Scheduled
    }
}
