// Stands in for CmdletInfo of System.Management.Automation: a cmdlet named together with its
// class, which the host runs without looking the name up.
using System;

namespace System.Management.Automation
{
    public class CmdletInfo
    {
        public CmdletInfo(string name, Type implementingType)
        {
            Name = name;
            ImplementingType = implementingType;
        }

        public string Name { get; }

        public Type ImplementingType { get; }
    }
}
