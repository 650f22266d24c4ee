using System.Management.Automation;
using ZalriVio.PowerShell.Configuration;

namespace ZalriVio.PowerShell.User.Cmdlets.Triggers
{
    /// <summary>
    /// <para type="synopsis">Disables a pre define ZalriVio trigger.</para>
    /// <para type="description">
    /// This commandlet is similar to Settings -> Triggers -> Incident Trigger -> right click on the toggle switch
    /// </para>
    /// </summary>
    /// <example>
    ///   <code>Disable-CUTrigger -TriggerId ea407404-69eb-4cd4-8abc-37be99b08813</code>
    /// </example>
    /// <example>
    ///   <code>Disable-CUTrigger -TriggerId ea407404-69eb-4cd4-8abc-37be99b08813,349dafcb-4b7d-4272-917c-9c51eab25657</code>
    ///   <para>This command disable tow trigger at once ea407404-69eb-4cd4-8abc-37be99b08813 and 349dafcb-4b7d-4272-917c-9c51eab25657</para>
    /// </example>
    /// <example>
    ///   <code>Disable-CUTrigger (Get-CUTriggers)[0]</code>
    /// </example>
    [Cmdlet(VerbsLifecycle.Disable, "CUTrigger")]
    public class DisableCuTrigger : ToggleCuTriggerBase
    {
        /// <summary>
        /// The only difference from Enable-CUTrigger is this value. The shared base does the rest
        /// of the work.
        /// </summary>
        protected override bool Enabled => false;
    }
}
