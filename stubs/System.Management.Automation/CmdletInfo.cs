// Stands in for CmdletInfo of System.Management.Automation: a cmdlet named together with its
// class, which the host runs without looking the name up.
using System;

namespace System.Management.Automation
{
    public abstract class CommandInfo
    {
        public string Name { get; protected set; }
    }

    public class CmdletInfo : CommandInfo
    {
        public CmdletInfo(string name, Type implementingType)
        {
            Name = name;
            ImplementingType = implementingType;
        }

        public Type ImplementingType { get; }
    }
}
