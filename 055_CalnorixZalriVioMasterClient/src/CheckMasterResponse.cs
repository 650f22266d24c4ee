using UserManagement.Exceptions;

namespace Calnorix.ZalriVio.Master.Client
{
    /// <summary>
    /// The master service's answer: whether the call succeeded, whether the caller is the master,
    /// the current master's notifier (an empty one until set) and the error when there was one.
    /// </summary>
    public class CheckMasterResponse
    {
        public bool IsSuccess { get; set; }
        public bool IsMaster { get; set; }
        public NotifierDescriptor NotifierDescriptor { get; set; } = new NotifierDescriptor();
        public ErrorParameters Exception { get; set; }
    }
}
