/*
 * Hands out one DefaultUIHandler per instruction id, creating each on demand and caching it in a
 * concurrent dictionary; its own action callbacks do nothing.
 */
using System.Collections.Concurrent;

namespace CalnoRix.ZalriVio.Instructions
{
    public class ConsoleUIHandler : DefaultUIHandler
    {
        protected ConcurrentDictionary<string,DefaultUIHandler> dynamicHandlers;
        public ConsoleUIHandler(string instructionId)
            : base(instructionId)
        {
            dynamicHandlers = new ConcurrentDictionary<string, DefaultUIHandler>();
        }
        public override void OnActionDone(paAction oAction)
        {
        }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
        }
        /// <summary>
        /// A null instructionId throws ArgumentNullException from the dictionary lookup.
        /// </summary>
        public DefaultUIHandler GetConsoleUIHandler(string instructionId)
        {
            DefaultUIHandler handler = null;
            if (!dynamicHandlers.TryGetValue(instructionId, out handler))
            {
                handler = new DefaultUIHandler(instructionId);
                // If another thread adds a handler for the same id between the lookup and this
                // add, the stored handler is returned and the new one is dropped, so each id keeps
                // a single instance.
                if (!dynamicHandlers.TryAdd(instructionId, handler))
                {
                    return dynamicHandlers[instructionId];
                }
                           
            }
            return handler;

        }
    }
}
