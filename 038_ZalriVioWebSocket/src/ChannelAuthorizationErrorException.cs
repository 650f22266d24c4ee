/*
 * Defines the exception types for channel failures. Each passes a channel type and a message, plus
 * an optional inner exception, to WebSocketException. The authorization and websocket error
 * exceptions also carry an Error string that is set separately. The registration timeout exception
 * extends the registration exception with the TimeSpan it was raised for.
 */
namespace ZalriVio.WebSocket
{
    using System;

    public class ChannelAuthorizationErrorException : WebSocketException
    {
        /// <summary>
        /// Neither constructor sets this field, so Error stays null until a caller assigns it.
        /// </summary>
        private string _error;

        public ChannelAuthorizationErrorException(string chanelType, string message)
            : base(chanelType, message)
        { }

        public ChannelAuthorizationErrorException(string chanelType, string message, Exception ex)
            : base(chanelType, message, ex) { }

        public string Error
        {
            get
            {
                return _error;
            }

            set
            {
                this._error = value;
            }
        }
    }

    public class ChannelWebsocketErrorException : WebSocketException
    {
        /// <summary>
        /// As in the authorization exception, this stays null unless it is assigned after
        /// construction.
        /// </summary>
        private string _error;

        public ChannelWebsocketErrorException(string chanelType, string message)
            : base(chanelType, message)
        { }

        public ChannelWebsocketErrorException(string chanelType, string message, Exception ex)
            : base(chanelType, message, ex) { }

        public string Error
        {
            get
            {
                return _error;
            }

            set
            {
                this._error = value;
            }
        }
    }

    public class ChannelRegistrationException : WebSocketException
    {
        public ChannelRegistrationException(string chanelType, string message)
            : base(chanelType, message)
        { }

        public ChannelRegistrationException(string chanelType, string message, Exception ex)
            : base(chanelType, message, ex) { }
    }

    /// <summary>
    /// Because it derives from ChannelRegistrationException, any handler that catches registration
    /// failures also catches this one.
    /// </summary>
    public class ChannelRegistrationTimeoutException : ChannelRegistrationException
    {
        private TimeSpan _timeout;

        /// <summary>
        /// This is the only constructor: there is no overload that takes an inner exception, and
        /// the timeout is stored through the public setter.
        /// </summary>
        public ChannelRegistrationTimeoutException(TimeSpan timeout, string chanelType, string message) : base(chanelType, message)
        {
            Timeout = timeout;
        }

        public TimeSpan Timeout
        {
            get
            {
                return _timeout;
            }

            set
            {
                this._timeout = value;
            }
        }
    }
}
