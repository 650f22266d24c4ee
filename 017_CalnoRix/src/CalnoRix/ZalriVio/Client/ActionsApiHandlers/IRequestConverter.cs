/*
 * Converts a request of type T, together with its Instruction, into a ConvertRequestResult that
 * wraps type R.
 */
using CalnoRix.ZalriVio.Instructions;

namespace CalnoRix.ZalriVio.Client.ActionsApiHandlers
{
    public interface IRequestConverter<T,R>
    {
        ConvertRequestResult<R> ConvertRequest(T request, Instruction inst);
    }
}
