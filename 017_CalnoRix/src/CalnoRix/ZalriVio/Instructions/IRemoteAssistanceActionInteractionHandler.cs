/*
 * Callback contract for remote-assistance actions: returns a PasswordString, takes a paAction in a
 * bool-returning call, and shows two user prompts.
 */
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Security;

namespace CalnoRix.ZalriVio.Instructions
{
    public interface IRemoteAssistanceActionInteractionHandler
    {
        PasswordString GetPassword();
        bool KillMsraExe(paAction oMessage);
        void PromptUserForGroupPolicyRemoval(paMachineRecord oMachine);
        void PromptUserForFeatureInstall(string msg);
    }
}
