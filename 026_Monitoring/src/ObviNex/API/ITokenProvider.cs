using System;
using System.Net.Http;
using ObviNex.Authentication;
using System.Threading.Tasks;

namespace ObviNex.API
{
    /// <summary>
    /// Supplies access tokens and the connection settings every client call shares, and collects
    /// the log entries those calls produce.
    /// </summary>
    public interface ITokenProvider
    {
        // Cloud parameters
        string CustomerID { get; }
        string ClientId { get; }
        string ClientSecret { get; }

        /// <summary>
        /// Applies to the handlers that CreateWebRequestHandler builds, so set it before clients
        /// are created.
        /// </summary>
        System.Net.IWebProxy WebProxy { get; set; }
        bool IgnoreSSLErrors { get; set; }

        Task<Token> GetToken();
        /// <summary>
        /// Instructs the token provider to generate a new token
        /// if it is determined that the old one was invalid
        /// assumed to return a token
        /// important to block on this call!
        /// </summary>
        /// <param name="tok"></param>
        /// <returns></returns>
        Task<Token> InvalidedToken(Token tok);

        /// <summary>
        /// Instructs the token provider to regenerate the token.
        /// Assumed to return a new token after regeneration
        /// important to block on this call
        /// </summary>
        /// <returns></returns>
        Task<Token> Generate();

        WebRequestHandler CreateWebRequestHandler();

        /// <summary>
        /// Entries appended here are passed on to subscribers of OnInvokeEnd.
        /// </summary>
        void AppendAPIInvokationResult(APILogEntry e);
        event Action<APILogEntry> OnInvokeEnd;
        bool ExpectingLogging { get; }
    }
}
