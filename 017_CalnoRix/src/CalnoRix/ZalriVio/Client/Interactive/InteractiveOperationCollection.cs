using System;
using System.Collections.ObjectModel;

namespace CalnoRix.ZalriVio.Client.Interactive
{
    /// <summary>
    /// The operations offered on a selection, keyed by their operation id (an instruction id or a
    /// toolbar operation); an id is offered once.
    /// </summary>
    [Serializable]
    public class InteractiveOperationCollection : KeyedCollection<object, InteractiveOperation>
    {
        public bool ContainsKey(object operationId)
        {
            return Contains(operationId);
        }

        protected override object GetKeyForItem(InteractiveOperation item)
        {
            return item.oOperationId;
        }
    }
}
