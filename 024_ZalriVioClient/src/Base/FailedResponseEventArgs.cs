using System.Net.Http;
using System;

namespace ZalriVio.Client.Base
{
    /// <summary>
    /// Provides data for an event raised when an HTTP response failed.
    /// </summary>
    public class FailedResponseEventArgs : EventArgs
    {
        private readonly HttpResponseMessage _response;
        /// <summary>
        /// False until a handler sets it, so a handler can mark the failed response as dealt with.
        /// </summary>
        private bool _isHandled;

        /// <summary>
        /// Creates a new instance of the <see cref="FailedResponseEventArgs"/> class.
        /// </summary>
        /// <param name="response">HTTP response message</param>
        public FailedResponseEventArgs(HttpResponseMessage response)
        {
            // Stored as given with no null check; the caller keeps ownership of the response.
            _response = response;
        }

        /// <summary>
        /// Gets the HTTP response message.
        /// </summary>
        public HttpResponseMessage Response => _response;

        /// <summary>
        /// Gets or sets a value indicating whether the event was handled.
        /// </summary>
        public bool IsHandled
        {
            get => _isHandled;
            set => _isHandled = value;
        }
    }
}
