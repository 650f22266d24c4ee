// Stands in for XenAPI.Failure of the XenServer SDK: an error the server answered with.
using System;
using System.Collections.Generic;

namespace XenAPI
{
    public class Failure : Exception
    {
        public Failure(List<string> errorDescription)
            : base(string.Join(" ", errorDescription))
        {
            ErrorDescription = errorDescription;
        }

        /// <summary>The error code first, then its parameters.</summary>
        public List<string> ErrorDescription { get; private set; }
    }
}
