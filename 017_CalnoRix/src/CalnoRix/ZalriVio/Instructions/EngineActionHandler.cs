/*
 * Abstract handler base whose Engine property resolves ISystem from ServiceDirector on every read.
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
