// Stands in for CLAP's method marks: a verb (a command the parser runs, by name or alias), the
// help and empty-input handlers, and the error handler with the exception it is given.
using System;

namespace CLAP
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class VerbAttribute : Attribute
    {
        public string Description { get; set; }
        public string Aliases { get; set; }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class HelpAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class EmptyAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ErrorAttribute : Attribute
    {
    }

    public class ExceptionContext
    {
        public ExceptionContext(Exception exception)
        {
            Exception = exception;
        }

        public Exception Exception { get; private set; }
    }
}
