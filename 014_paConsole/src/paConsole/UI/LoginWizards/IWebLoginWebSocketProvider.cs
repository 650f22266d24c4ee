/*
 * Takes parameters through InitProvider, builds a URL, and starts under a cancellation token or
 * stops, both asynchronously.
 */
using System.Threading;
using System.Threading.Tasks;

namespace paConsole.UI.LoginWizards
{
    public interface IWebLoginWebSocketProvider
    {
        void InitProvider(WebLoginWebSocketParams context);
        string CreateUrl();
        Task Start(CancellationToken token);
        Task Stop();
    }
}
