using System;
using System.Runtime.CompilerServices;
using log4net;

namespace AzureCloud.API.Extensions
{
    /// <summary>
    /// This class provides extensions to logger classes.
    /// </summary>
    public static class LoggerExtensions
    {
        /// <summary>
        /// This method provides an extension method to log4net <see cref="ILog"/> interface to current context method callers
        /// name in their respective messages.
        /// </summary>
        /// <param name="logger">The logger instance.</param>
        /// <param name="message">The message to log.</param>
        /// <param name="exception">The exception being logged.</param>
        /// <param name="methodName">The current context method's name.</param>
        public static void InfoWithMethodName(this ILog logger, string message, Exception? exception = null, [CallerMemberName] string? methodName = null)
        {
            // Checking the level first avoids building the interpolated message when Info is off.
            // The compiler fills methodName with the caller's member name unless one is passed;
            // output reads "method=Name message".
            if (logger.IsInfoEnabled)
            {
                logger.Info($"method={methodName} {message}", exception);
            }
        }

        /// <summary>
        /// This method provides an extension method to log4net <see cref="ILog"/> interface to current context method callers
        /// name in their respective messages.
        /// </summary>
        /// <param name="logger">The logger instance.</param>
        /// <param name="message">The message to log.</param>
        /// <param name="exception">The exception being logged.</param>
        /// <param name="methodName">The current context method's name.</param>
        public static void DebugWithMethodName(this ILog logger, string message, Exception? exception = null, [CallerMemberName] string? methodName = null)
        {
            // Same level guard and output format as InfoWithMethodName, at Debug level.
            if (logger.IsDebugEnabled)
            {
                logger.Debug($"method={methodName} {message}", exception);
            }
        }

        /// <summary>
        /// This method provides an extension method to log4net <see cref="ILog"/> interface to current context method callers
        /// name in their respective messages.
        /// </summary>
        /// <param name="logger">The logger instance.</param>
        /// <param name="message">The message to log.</param>
        /// <param name="exception">The exception being logged.</param>
        /// <param name="methodName">The current context method's name.</param>
        public static void WarnWithMethodName(this ILog logger, string message, Exception? exception = null, [CallerMemberName] string? methodName = null)
        {
            // Same level guard and output format as InfoWithMethodName, at Warn level.
            if (logger.IsWarnEnabled)
            {
                logger.Warn($"method={methodName} {message}", exception);
            }
        }
    }
}
