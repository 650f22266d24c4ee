/*
 * Contract for tracking running actions by id: add one, delete one, count per id, remove timed-out
 * actions per id or everywhere, and get a total.
 */
using CalnoRix.ZalriVio.Instructions;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.Instructions
{
    public interface ITargetRunningList
    {
        void Add(paAction act);
        paAction Delete(string actionId);
        int GetActionCount(string id);
        List<paAction> DeleteTimeoutActions(string id);
        List<paAction> DeleteTimeoutActions();
        IEnumerable<paAction> GetAllRunningActions();
        int TotalCount { get;}
    }
}
