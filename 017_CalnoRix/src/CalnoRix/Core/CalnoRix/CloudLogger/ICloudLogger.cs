namespace CalnoRix.Core.CalnoRix.CloudLogger
{
    /// <summary>
    /// Takes usage events to report; ReportingEnabled turns their sending on or off.
    /// </summary>
    public interface ICloudLogger
    {
        bool ReportingEnabled { get; set; }

        void Log(CloudEventEntry entry);
    }
}
