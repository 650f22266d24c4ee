// Stands in for PSSnapInException of Windows PowerShell's System.Management.Automation.Runspaces:
// a snap-in that could not be loaded, or the warning given while loading it.
using System;

namespace System.Management.Automation.Runspaces
{
    public class PSSnapInException : RuntimeException
    {
        public PSSnapInException()
        {
        }

        public PSSnapInException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
