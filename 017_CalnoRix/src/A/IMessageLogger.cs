/*
 * Logging contract with debug, info, warn and error levels, where an error may also carry an
 * exception.
 */
using System;

namespace A
{
    internal interface IMessageLogger
    {
        void Debug(string message);

        void Info(string message);

        void Warn(string message);

        void Error(string message);

        void Error(string message, Exception exception);
    }
}
