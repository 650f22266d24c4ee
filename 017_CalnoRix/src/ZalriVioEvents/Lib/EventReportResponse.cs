using UserManagement.Exceptions;

namespace ZalriVioEvents.Lib
{
    /// <summary>
    /// The reply of the events reporter's ReportEvents call: whether the batch was taken, and the
    /// error details when it was not.
    /// </summary>
    public class EventReportResponse
    {
        public bool IsSuccess { get; set; }

        public ErrorParameters oException { get; set; }
    }
}
