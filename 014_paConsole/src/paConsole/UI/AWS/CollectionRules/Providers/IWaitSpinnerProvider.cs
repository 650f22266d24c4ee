/*
 * Runs a caller-supplied asynchronous function and hands back its result with the same generic
 * type.
 */
using System;
using System.Threading.Tasks;

namespace paConsole.UI.AWS.CollectionRules.Providers
{
    public interface IWaitSpinnerProvider
    {
        Task<TReturnType> RunAsync<TReturnType>(Func<Task<TReturnType>> runFunction);
    }
}
