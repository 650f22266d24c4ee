/*
 * Extends the action listing builder with the times of the last full build and the last update.
 */
using System;

namespace CalnoRix.ZalriVio.Client.ActionsApiHandlers
{

    public interface ICacheActionsBuilder : IListActionsBuilder
    {

        DateTime LastBuild { get; }
        DateTime LastUpdate { get; }

    }

}
