/*
 * Defines an exception for a domain that cannot be found, a cancelable event-argument type that
 * carries an ADConnection, a previous exception and a Handled flag, and a cache holding one
 * dsForestScheme per forest name. The cache creates each scheme the first time its name is asked
 * for.
 */
using System;
using System.Collections.Generic;
using CalnoRix.General.DAL;
using DirectoryServices = System.DirectoryServices;
using log4net;
using System.Security.Principal;

using CalnoRix.General;
using System.Management;

namespace CalnoRix.DS.Cache
{
    public class DomainNotFoundException : Exception
    {
        public DomainNotFoundException(string msg) : base(msg) { }
        public DomainNotFoundException(string msg, Exception innerException) : base(msg, innerException) { }
    }

    public class ADConnectionRequiredEventArgs : System.ComponentModel.CancelEventArgs
    {
        public ADConnectionRequiredEventArgs() { }

        private ADConnection _ADConnection;
        public ADConnection ADConnection
        {
            get { return _ADConnection; }
            set { _ADConnection = value; }
        }

        private Exception _PreviousException;
        public Exception PreviousException
        {
            get { return _PreviousException; }
            set { _PreviousException = value; }
        }

        /// <summary>
        /// Starts false and is kept apart from the Cancel flag inherited from CancelEventArgs.
        /// </summary>
        private bool _Handled = false;
        public bool Handled
        {
            get { return _Handled; }
            set { _Handled = value; }
        }
    }

    public class dsForestSchemeCache
    {
        // Hashtable with the ForestName as key and a ForestScheme-object as value
        private Dictionary<sxCaseInsensitiveString, dsForestScheme> _dictScheme = new Dictionary<sxCaseInsensitiveString, dsForestScheme>();

        /// <summary>
        /// Internal, so only code in this assembly can create a cache.
        /// </summary>
        internal dsForestSchemeCache() { }

        public dsForestScheme this[string sForestName]
        {
            get
            {
                // Every lookup casts the name to sxCaseInsensitiveString, so names that key equal
                // share one scheme; the first lookup stores a new scheme and later lookups return
                // that same instance.
                if (!_dictScheme.ContainsKey((sxCaseInsensitiveString)sForestName))
                {
                    _dictScheme.Add((sxCaseInsensitiveString)sForestName, new dsForestScheme(sForestName));
                }
                return _dictScheme[(sxCaseInsensitiveString)sForestName];
            }
        }
    }//End Class dsForestSchemeCache
}//End Namespace CalnoRix.DS.Cache
