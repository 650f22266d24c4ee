/*
 * Collects the changes to a client model by key: additions, updates with the objects before and
 * after, and removals. Each Append method overwrites an earlier entry for the same key in its own
 * dictionary, but a key can sit in more than one dictionary at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalnoRix.ZalriVio.Client.ConfigurationModels
{
	public class ModelChangedEventArgs<TClient>
	{
		public ModelChangedEventArgs() {}

		private Dictionary<string, TClient> _additions = new Dictionary<string, TClient>();		// model key -> object (after added)
		private Dictionary<string, Tuple<TClient, TClient>> _updated = new Dictionary<string, Tuple<TClient, TClient>>();		// model key -> ( object before update, object after update )
		private Dictionary<string, TClient> _removed = new Dictionary<string, TClient>();		// model key -> object ( removed )

		public Dictionary<string, TClient> Additions { get { return _additions; } }
		public Dictionary<string, Tuple<TClient, TClient>> Updated { get { return _updated; } }
		public Dictionary<string, TClient> Removed { get { return _removed; } }


		public void AppendAddition( string key, TClient item ) { this.Additions[key] = item; }
		public void AppendRemoval( string key, TClient item ) { this.Removed[key] = item; }
		public void AppendUpdate( string key, TClient itemBeforeUpdate, TClient itemAfterUpdate ) { this.Updated[key] = Tuple.Create( itemBeforeUpdate, itemAfterUpdate ); }

		public IEnumerable<string> GetAllChangedItemKeys()
		{
			// Union drops duplicates, so a key found in both Updated and Removed is returned once;
			// the sequence is lazy and reflects the dictionaries at the time it is enumerated.
			return Additions.Keys.Union( Updated.Keys ).Union( Removed.Keys );
		}
	}
}
