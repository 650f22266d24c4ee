/*
 * Contract for a disposable source that lists all actions as untyped objects and raises
 * InstructionChanged when an instruction changes.
 */
using CalnoRix.ZalriVio.Instructions;
using System;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.ActionsApiHandlers
{
    public interface IListActionsBuilder : IDisposable
    {
        
        IEnumerable<object> ListAll();

        event EventHandler<InstructionEventArgs> InstructionChanged;

    }
}
