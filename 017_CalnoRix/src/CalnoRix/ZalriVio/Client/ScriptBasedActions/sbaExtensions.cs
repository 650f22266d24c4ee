/*
 * Decides whether one script action version may run automatically and returns the reason when it
 * may not. First, any argument that needs user input declines the version at once. Otherwise an
 * OtherComputer target is declined unless its default computer has a guid and an FQDN, and that
 * FQDN resolves to a computer that is not a virtual center. Required credentials are then checked,
 * and a missing shared credential replaces any earlier computer decline.
 */
#region

using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Client.ScriptBasedActions.Domain;
using CalnoRix.ZalriVio.Store;
using CalnoRix.ZalriVio.Store.Domain;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;

#endregion

namespace CalnoRix.ZalriVio.Client.ScriptBasedActions
{
    public static class SbaExtensions
    {
        /// <summary>
        /// version, its SBADescriptor and its ExecutionDescriptor are dereferenced without null
        /// checks, and paConsoleEngine is used only for OtherComputer targets.
        /// </summary>
        public static AutoActionDeclineReason AllowedBySbaSignature(this SBAVersion version, paConsoleEngine paConsoleEngine)
        {
            var result = AutoActionDeclineReason.Allowed;

            if (version.SBADescriptor.ExecutionDescriptor.Arguments != null && version.SBADescriptor.ExecutionDescriptor.Arguments.Count > 0)
            {
                foreach (var argument in version.SBADescriptor.ExecutionDescriptor.Arguments)
                {
                    if (argument.Value.RequiresUserInput())
                    {
                        result = AutoActionDeclineReason.DeclinedBySBASignature;
                        // The first argument that needs input settles the result, and the
                        // remaining arguments are not checked.
                        break;
                        // Stop looping
                    }
                }
            }

            // Computer and credential checks run only when no argument needs user input.
            if (result == AutoActionDeclineReason.Allowed)
            {
                if (version.SBADescriptor.ExecutionDescriptor.eExecutionContext == global::CalnoRix.ZalriVio.Store.Domain.SBAExecutionContext.OtherComputer)
                {
                    // Declined until every condition below is met, so a missing guid, a missing
                    // FQDN or an unknown computer keeps this reason.
                    result = AutoActionDeclineReason.DeclinedByDefaultComputer;
                    if (version.SBADescriptor.ExecutionDescriptor.DefaultComputerParams != null)
                    {
                        if (!string.IsNullOrEmpty(version.SBADescriptor.ExecutionDescriptor.DefaultComputerParams.ComputerGuid))
                        {
                            if (!string.IsNullOrEmpty(version.SBADescriptor.ExecutionDescriptor.DefaultComputerParams.FQDN))
                            {
                                var fqdn = version.SBADescriptor.ExecutionDescriptor.DefaultComputerParams.FQDN;
                                // The guid is only checked to be non-empty, and the lookup itself
                                // uses the FQDN.
                                var tree = paConsoleEngine.ComputersComponent.TryGetComputerByName(fqdn);
                                if (tree != null)
                                {
                                    if(tree.ComputerType!=ComputerType.TypeOrionVirtualCenter)
                                        result = AutoActionDeclineReason.Allowed;
                                }
                            }
                        }
                    }
                }

                // Runs whatever the computer check decided. For example, if the computer is
                // unresolved and the credential guid is empty, the result becomes
                // DeclinedByDefaultCred.
                if (version.SBADescriptor.ExecutionDescriptor.RequiresCredentials)
                {
                    // Short-circuits, so the key chain is queried only for a non-empty guid.
                    if (string.IsNullOrEmpty(version.SBADescriptor.ExecutionDescriptor.DefaultSharedCredGuid) ||
                        KeyChainFactory.SharedChain.GetItem(version.SBADescriptor.ExecutionDescriptor.DefaultSharedCredGuid) == null)
                        result = AutoActionDeclineReason.DeclinedByDefaultCred;
                }
            }

            return result;
        }
    }
}
