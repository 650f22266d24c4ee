// Stands in for EngineIoClientDotNet's EngineIOException: the error of the Engine.IO transport
// (connecting, reading, writing), which the socket hands to its error listeners.
using System;

namespace Quobject.EngineIoClientDotNet.Client
{
    public class EngineIOException : Exception
    {
        public EngineIOException(string message, Exception cause) : base(message, cause)
        {
        }
    }
}
