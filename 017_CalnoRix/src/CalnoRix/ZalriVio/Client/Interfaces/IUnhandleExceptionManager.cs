/*
 * Receives unhandled thread exception arguments; also clears a recorded exception and checks a
 * file.
 */
using System.Threading;

namespace CalnoRix.ZalriVio.Client.Interfaces
{
    public interface IUnhandleExceptionManager
    {
        void OnUnhandledException(ThreadExceptionEventArgs e);
        void ClearUnHandleException();
        void CheckIfUnHandleExceptionInFile();
    }
}
