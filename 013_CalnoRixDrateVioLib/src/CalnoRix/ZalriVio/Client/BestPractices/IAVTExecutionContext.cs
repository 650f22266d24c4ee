/*
 * Contract for running an operation on a property collection, then closing.
 */
namespace CalnoRix.ZalriVio.Client.BestPractices
{
    public interface IAVTExecutionContext
    {
        void RunOperation(CalnoRix.DrateVio.Lib.Services.IAVTPropertyCollection propertyBag);
        void Close();
    }
   
}
