/*
 * Contract with one method taking ActionInvokedOnSelectedRecordsEventArgs for evaluation.
 */
namespace CalnoRix.ZalriVio.Instructions
{
    public interface IWOLUIHandler
    {
        void EvaluateRecords(ActionInvokedOnSelectedRecordsEventArgs e);
    }
}
