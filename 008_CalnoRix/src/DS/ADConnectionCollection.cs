using System;
using System.Collections.Generic;

namespace CalnoRix.DS
{
    /// <summary>
    /// The domain connections keyed by lowercase FQDN (the key is matched without regard to
    /// case), and which of them is the primary one.
    /// </summary>
    public class ADConnectionCollection : Dictionary<string, ADConnection>
    {
        public ADConnectionCollection() : base(StringComparer.OrdinalIgnoreCase)
        {
        }

        public ADConnection PrimaryADConnection { get; set; }
    }
}
