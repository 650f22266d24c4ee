/*
 * An attribute with no members or usage restrictions; it only marks what it is applied to.
 */
using System;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Security
{
    public class SensitiveMethodAttribute : Attribute
    {
        public SensitiveMethodAttribute()
        {
        }
    }
}
