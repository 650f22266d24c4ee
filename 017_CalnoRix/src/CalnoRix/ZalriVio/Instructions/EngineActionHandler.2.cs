/*
 * Serves as the base for action handlers that need the engine, which is resolved from the service
 * directory each time it is read.
 */
using CalnoRix.ZalriVio.Client;
using CalnoRix.Services;

namespace CalnoRix.ZalriVio.Instructions
{
    public abstract class EngineActionHandler : ActionHandler
    {
        protected EngineActionHandler()
        {
        }

        public ISystem Engine => ServiceDirector.GetService<ISystem>();
    }
}
