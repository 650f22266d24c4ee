/*
 * Declares an internal exception that carries only a message.
 */
using System;

namespace FolderTreeSync
{
    internal class InternalErrorException : Exception
    {
        public InternalErrorException(string message) : base(message)
        {
        }
    }
}
