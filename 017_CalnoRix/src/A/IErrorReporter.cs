/*
 * Reports an error with its source, message and exception, with an optional details text.
 */
using System;

namespace A
{
    internal interface IErrorReporter
    {
        void ReportError(string source, string message, Exception exception);

        void ReportError(string source, string message, string details, Exception exception);
    }
}
