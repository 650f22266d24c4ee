/*
 * Contract of three asynchronous methods, each taking a CancellationToken and returning a Task.
 */
using System.Threading;
using System.Threading.Tasks;

namespace A
{
    internal interface WBI
    {
        Task U(CancellationToken cancellationToken);
        Task W(CancellationToken cancellationToken);
        Task Z(CancellationToken cancellationToken);
    }
}
