/*
 * Exception for access denied on the local computer. The parameterless constructor reuses
 * ServiceException.GetErrorDescription(2), so its message is " Access Denied" with a leading
 * space; the other constructors pass straight to Exception.
 */
using System;
using System.Runtime.Serialization;

namespace CalnoRix.WMI
{
    [Serializable]
	public class AccessDeniedOnLocalComputerException : Exception
	{
		public AccessDeniedOnLocalComputerException() :
            base(ServiceException.GetErrorDescription(2))
        {
        }
        public AccessDeniedOnLocalComputerException(string message) : base(message) { }
        public AccessDeniedOnLocalComputerException(string message, Exception inner) : base(message, inner) { }
        protected AccessDeniedOnLocalComputerException(
          SerializationInfo info,
          StreamingContext context) : base(info, context) { }
	}
}
