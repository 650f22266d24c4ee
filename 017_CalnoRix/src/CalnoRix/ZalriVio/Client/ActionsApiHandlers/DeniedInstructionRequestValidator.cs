/*
 * Rejects requests whose inst value the instruction-denied handler does not accept and ties them
 * to the InstructionDenied code. Each validator instance creates its own handler.
 */
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;

namespace CalnoRix.ZalriVio.Client.ActionsApiHandlers
{
    public class DeniedInstructionRequestValidator<T> : RequestValidatorBase<T> where T : ActionRequestBase
    {
        private readonly ActionApiInstructionDeniedHandler _instructionDenied;
        public DeniedInstructionRequestValidator()
        {
            _instructionDenied = new ActionApiInstructionDeniedHandler();
        }

        public override ActionsAPIErrorCode ErrorCode => ActionsAPIErrorCode.InstructionDenied;

        protected override bool IsValid(T request)
        {
            return _instructionDenied.IsValidInstruction(request.inst);
        }
    }
}
