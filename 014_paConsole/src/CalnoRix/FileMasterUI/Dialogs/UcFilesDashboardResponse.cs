using System;
using Dashboards.Shared;

namespace CalnoRix.FileMasterUI.Dialogs
{
    /// <summary>
    /// What a files dashboard page returns when the wizard closes: the instances chosen, the source
    /// and target paths of the action and the page's own settings in Tag.
    /// </summary>
    public class UcFilesDashboardResponse
    {
        public ProviderDescriptor[] SelectedInstances { get; set; }
        public String Source { get; set; }
        public String Target { get; set; }
        public Object Tag { get; set; }
    }
}
