using System;
using System.Collections.Generic;

namespace CalnoRix.API.apiNet
{
    /// <summary>
    /// The domains found so far, by name (without case). The browser adds to it from a background
    /// thread, so readers walk a copy (SafeIterator).
    /// </summary>
    public class sxDomainBrowserCollection
    {
        private readonly List<sxDomainBrowser> m_Domains = new List<sxDomainBrowser>();

        public sxDomainBrowser this[string name]
        {
            get
            {
                lock (m_Domains)
                    return m_Domains.Find(d => string.Equals(d.Name, name, StringComparison.OrdinalIgnoreCase));
            }
        }

        public sxDomainBrowser[] SafeIterator()
        {
            lock (m_Domains)
                return m_Domains.ToArray();
        }

        /// <summary>
        /// Adds the domain unless one of its name is held; false when it was.
        /// </summary>
        internal bool Add(sxDomainBrowser domain)
        {
            lock (m_Domains)
            {
                if (m_Domains.Exists(d => string.Equals(d.Name, domain.Name, StringComparison.OrdinalIgnoreCase)))
                    return false;
                m_Domains.Add(domain);
                return true;
            }
        }
    }
}
