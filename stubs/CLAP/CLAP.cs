// Stands in for CLAP (Command-Line Auto Parser): the attributes that mark a class's verbs, its
// help, empty-line and error handlers, and the context an error handler is given. The project
// calls no parser of it; these are the members its Runner names.
using System;

namespace CLAP
{
    /// <summary>
    /// Marks a method as a verb, run by its name or one of its comma-separated aliases.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class VerbAttribute : Attribute
    {
        public string Description { get; set; }

        public string Aliases { get; set; }
    }

    /// <summary>
    /// Marks the method that is given the help text.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class HelpAttribute : Attribute
    {
    }

    /// <summary>
    /// Marks the method that runs when no verb is given.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class EmptyAttribute : Attribute
    {
    }

    /// <summary>
    /// Marks the method that is given a verb's failure.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ErrorAttribute : Attribute
    {
    }

    /// <summary>
    /// A verb's failure, as an error handler is given it.
    /// </summary>
    public class ExceptionContext
    {
        public ExceptionContext(Exception exception)
        {
            Exception = exception;
        }

        public Exception Exception { get; private set; }
    }
}
