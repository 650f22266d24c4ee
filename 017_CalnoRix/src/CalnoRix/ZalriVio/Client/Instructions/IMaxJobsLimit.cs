/*
 * Contract with one method returning the auto exec job limit for triggers.
 */
namespace CalnoRix.ZalriVio.Client.Instructions
{
    public interface IMaxJobsLimit
    {
        int MaxAutoExecJobsTrigger();
    }
}
