using System;
using System.Diagnostics;
using System.Text;

namespace CalnoRix.General
{
    /// <summary>
    /// Texts of exceptions and call stacks for logs and messages.
    /// </summary>
    public static class sxDebug
    {
        /// <summary>
        /// The messages of the exception and of every inner exception, outermost first, one per
        /// line (or joined by the given separator).
        /// </summary>
        public static string GetRecursiveException(this Exception ex, string separator = "\r\n")
        {
            StringBuilder sb = new StringBuilder();
            for (Exception current = ex; current != null; current = current.InnerException)
            {
                if (sb.Length > 0)
                    sb.Append(separator);
                sb.Append(current.Message);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Like GetRecursiveException, with each exception's type and stack trace.
        /// </summary>
        public static string GetRecursiveExceptionInfo(Exception ex)
        {
            StringBuilder sb = new StringBuilder();
            for (Exception current = ex; current != null; current = current.InnerException)
            {
                if (sb.Length > 0)
                    sb.Append("\r\n---> ");
                sb.Append(current.GetType().FullName).Append(": ").Append(current.Message);
                if (current.StackTrace != null)
                    sb.Append("\r\n").Append(current.StackTrace);
            }
            return sb.ToString();
        }

        /// <summary>
        /// The stack of the caller, without this method's own frame.
        /// </summary>
        public static string GetStackTrace()
        {
            return new StackTrace(1, true).ToString();
        }

        /// <summary>
        /// The caller's stack as "Type.Method" lines, without this method's own frame.
        /// </summary>
        public static string GetStackTraceWithDeclaringType()
        {
            StringBuilder sb = new StringBuilder();
            foreach (StackFrame frame in new StackTrace(1, false).GetFrames() ?? new StackFrame[0])
            {
                var method = frame.GetMethod();
                if (method == null)
                    continue;
                if (method.DeclaringType != null)
                    sb.Append(method.DeclaringType.FullName).Append('.');
                sb.Append(method.Name).Append("\r\n");
            }
            return sb.ToString();
        }

        public static void WriteLine(string message)
        {
            Trace.WriteLine(message);
        }
    }
}
