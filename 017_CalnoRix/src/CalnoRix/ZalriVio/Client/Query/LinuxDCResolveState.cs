/*
 * Resolve state for Linux domain-controller checks, which also says whether unsupported Linux
 * flavors are accepted.
 */
using CalnoRix.ZalriVio.Client.Query.Interfaces;

namespace CalnoRix.ZalriVio.Client.Query
{
    public class LinuxDCResolveState : ResolveState
    {
        public bool IsAllowUnsupportedLinux { get; set; }

        public LinuxDCResolveState(bool isAllowUnsupportedLinux)
        {
            IsAllowUnsupportedLinux = isAllowUnsupportedLinux;
        }
    }
}
