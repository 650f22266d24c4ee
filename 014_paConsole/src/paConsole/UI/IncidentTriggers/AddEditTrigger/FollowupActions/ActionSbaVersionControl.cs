/*
 * Carries one SBAVersion together with an AutoActionDeclineReason and a flag for whether the
 * security policy was checked. All three values are set through the constructor and can be changed
 * later through public properties; the ToString override turns the version's descriptor into text.
 */
using CalnoRix.ZalriVio.Client.ScriptBasedActions.Domain;
using System.Windows.Forms;

namespace paConsole.UI.IncidentTriggers.AddEditTrigger.FollowupActions
{
    public class ActionSbaVersionControl
    {
        private SBAVersion _sBAVersion;
        private bool _wasSecurityPolicyChecked = false;

        public ActionSbaVersionControl(SBAVersion sBAVersion, AutoActionDeclineReason autoActionDeclineReason, bool securityPolicyChecked)
        {
            this.sBAVersion = sBAVersion;
            this.autoActionDeclineReason = autoActionDeclineReason;
            this.wasSecurityPolicyChecked = securityPolicyChecked;
        }

        public SBAVersion sBAVersion { get => _sBAVersion; set => _sBAVersion = value; }
        public AutoActionDeclineReason autoActionDeclineReason { get; set; }
        public bool wasSecurityPolicyChecked { get => _wasSecurityPolicyChecked; set => _wasSecurityPolicyChecked = value; }

        public override string ToString()
        {
            // If either sBAVersion or its SBADescriptor is null, the text falls back to the
            // object's default type name instead of throwing.
            return sBAVersion?.SBADescriptor?.ToString() ?? base.ToString();
        }
    }
}
