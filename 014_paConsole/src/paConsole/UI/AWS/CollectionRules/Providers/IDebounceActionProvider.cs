/*
 * Contract for handing an Action to a debounced runner; nothing is returned or awaited.
 */
using System;

namespace paConsole.UI.AWS.CollectionRules.Providers
{
    public interface IDebounceActionProvider
    {
        void RunDebounced(Action action);
    }
}
