/*
 * Exception that records which channel type failed alongside the message, with overloads that also
 * store an integer error code or wrap an inner exception; both properties remain settable after
 * construction.
 */
using System;

namespace ZalriVio.WebSocket
{
    public class WebSocketException : Exception
    {

        private string _ChannelType;
        private int _ErrorCode;

        /// <summary>
        /// ErrorCode stays at its default 0 here and in the inner-exception overload, so a 0 cannot
        /// be told apart from an actual code of 0.
        /// </summary>
        public WebSocketException(string chanelType, string message) : base(message)
        {
            ChannelType = chanelType;
        }
        public WebSocketException(string chanelType, string message, int errorCode) : base(message)
        {
            ChannelType = chanelType;
            ErrorCode = errorCode;
        }
        /// <summary>
        /// Passing ex to the base constructor exposes it as InnerException.
        /// </summary>
        public WebSocketException(string chanelType, string message, Exception ex) : base(message, ex)
        {
            ChannelType = chanelType;
        }
        public string ChannelType
        {
            get
            {
                return _ChannelType;
            }
            set
            {
                _ChannelType = value;
            }
        }

        public int ErrorCode
        {
            get
            {
                return _ErrorCode;
            }
            set
            {
                _ErrorCode = value;
            }
        }
    }
}
