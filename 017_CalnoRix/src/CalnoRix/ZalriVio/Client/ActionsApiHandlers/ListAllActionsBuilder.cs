/*
 * Merges two caching builders, one over built-in actions and one over SBA actions, into a single
 * list, while the build and update times come only from the SBA builder.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalnoRix.ZalriVio.Client.ActionsApiHandlers
{
    public class ListAllActionsBuilder : ICacheActionsBuilder, IListActionsBuilder, IDisposable
    {
        private readonly ICacheActionsBuilder _builInActionsBuilder;
        private readonly ICacheActionsBuilder _sbaActionsBuilder;

        public ListAllActionsBuilder()
        {
            _builInActionsBuilder = new CacheActionBuilder(new BuiltInActionsBuilder(), "BuiltIn");
            _sbaActionsBuilder = new CacheActionBuilder(new SbaActionsBuilder(), "SBA");
        }

        public event EventHandler<InstructionEventArgs> InstructionChanged;

        public IEnumerable<object> ListAll()
        {
            // If the built-in list is null, the whole ?. chain is null and the SBA list is
            // returned alone; otherwise Union joins both and drops duplicates by default equality.
            return _builInActionsBuilder.ListAll()?.Union(_sbaActionsBuilder.ListAll()) ?? _sbaActionsBuilder.ListAll();
        }

        public void Dispose()
        {
            _builInActionsBuilder?.Dispose();
            _sbaActionsBuilder?.Dispose();
        }

        public DateTime LastBuild => _sbaActionsBuilder.LastBuild;

        public DateTime LastUpdate => _sbaActionsBuilder.LastUpdate;
    }
}
