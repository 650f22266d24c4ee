/*
 * Logs failed operations, either with a message or with target and domain details; both overloads
 * take an exception.
 */
using System;

namespace FolderTreeSync
{
    internal interface IOperationFailureLogger
    {
        void LogOperationFailure(string operation, string message, Exception exception);

        void LogOperationFailureDetails(string operation, string target, string domain, Exception exception);
    }
}
