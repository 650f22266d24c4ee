using System;
using System.Collections.Generic;
using log4net;

namespace libAppExecute.Startup
{
    public static class StartupHelper
    {
        /// <summary>
        /// Creates each handler type in list order, runs it when ShouldHandle agrees, and stops
        /// after the first handler that finishes the start-up. A handler that throws is logged and
        /// the exception goes on to the caller.
        /// </summary>
        public static void RunHandlers(IEnumerable<Type> handlerTypes, ILog log, string[] args)
        {
            foreach (Type handlerType in handlerTypes)
            {
                IStartupHandler handler = (IStartupHandler)Activator.CreateInstance(handlerType);
                if (!handler.ShouldHandle(args))
                    continue;

                if (log != null)
                    log.Debug("Running start-up handler " + handlerType.Name);
                try
                {
                    handler.HandleStartup(args);
                }
                catch (Exception ex)
                {
                    if (log != null)
                        log.Error("Start-up handler " + handlerType.Name + " failed", ex);
                    throw;
                }

                if (handler.IsFinishStartup)
                {
                    if (log != null)
                        log.Debug("Start-up finished by " + handlerType.Name);
                    return;
                }
            }
        }
    }
}
