using System;

namespace ZalriVio.MultiDomainSupport
{
    /// <summary>
    /// A domain of the AD connections that the directory cache could not find; carries the
    /// cache's DomainNotFoundException as its inner exception.
    /// </summary>
    public class ZalriVioDomainNotFoundException : Exception
    {
        public ZalriVioDomainNotFoundException(CalnoRix.DS.Cache.DomainNotFoundException innerException)
            : base(innerException.Message, innerException)
        {
        }
    }
}
