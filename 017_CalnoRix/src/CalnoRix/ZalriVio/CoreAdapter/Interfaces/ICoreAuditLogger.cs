/*
 * Asynchronous audit logger: the initial message returns a bool, and the completed and error
 * messages take no arguments.
 */
using System.Threading.Tasks;

namespace CalnoRix.ZalriVio.CoreAdapter.Interfaces
{
    public interface ICoreAuditLogger
    {
        Task<bool> LogInitialMessage(bool isInitiatedBySystem, string triggeredBy);
        Task LogCompletedMessage();
        Task LogErrorMessage();
    }
}
