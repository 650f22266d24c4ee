using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Instructions;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor
{
    /// <summary>
    /// One check of whether an instruction may run on a subject record for a user.
    /// </summary>
    public interface IActionApiValidationHandler
    {
        ActionsApiValidationResponse Validate(Instruction inst, paRecord subject, PrincipleContext user);
    }
}
