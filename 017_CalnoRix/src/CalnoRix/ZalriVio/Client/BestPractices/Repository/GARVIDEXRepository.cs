/*
 * Keeps GARVIDEXItem wrappers in a dictionary keyed by settings Id, and every method that touches
 * the dictionary holds the same lock. Add wraps incoming settings together with the shared
 * bpRepository. Edit swaps the settings held by an existing item, and EditBehaviors asks an
 * existing item to refresh its behaviors. GetGARVIDEXCollection returns a separate list of the
 * current items.
 */
using System.Collections.Generic;
using CalnoRix.Collections.Generic;
using System.Collections.ObjectModel;

namespace CalnoRix.ZalriVio.Client.BestPractices.Repository
{
    public class GARVIDEXRepository
    {
        #region Dim
        private IBestPracticeRepository _bpRepository;
        private object _syncObject;
        private Dictionary<string, GARVIDEXItem> _garvidexCollection;
        #endregion Dim
        #region Ctor
        public GARVIDEXRepository(IBestPracticeRepository bpRepository)
        {
            _bpRepository = bpRepository;
            _garvidexCollection = new Dictionary<string, GARVIDEXItem>();
            _syncObject = new object();
        }
        #endregion Ctor
        #region Public Methods
        /// <summary>
        /// Adding an Id that already exists replaces the stored item instead of throwing, and a
        /// null Id makes the dictionary indexer throw.
        /// </summary>
        public void Add(GARVIDEXSettings garvidex)
        {
            if (garvidex == null)
                throw new System.Exception("Can't add null GARVIDEX.");
            lock (_syncObject)
            {
                GARVIDEXItem garvidexItem = new GARVIDEXItem(garvidex, _bpRepository);
                _garvidexCollection[garvidex.Id] = garvidexItem;
            }

        }
        /// <summary>
        /// Removing an Id that is not present does nothing.
        /// </summary>
        public void Remove(string id)
        {
            lock (_syncObject)
            {
                if (_garvidexCollection.ContainsKey(id))
                {
                    _garvidexCollection.Remove(id);
                }
            }
        }
        /// <summary>
        /// An unknown Id is ignored. Only the Settings reference is swapped, so
        /// InputStringDictionary and the base behaviors built in the constructor are not rebuilt,
        /// and no PropertyChanged is raised.
        /// </summary>
        public void Edit(GARVIDEXSettings garvidexSettings)
        {
            if (garvidexSettings == null)
                throw new System.Exception("Can't edit null GARVIDEX.");
            lock (_syncObject)
            {
                GARVIDEXItem garvidex;
                if (_garvidexCollection.TryGetValue(garvidexSettings.Id, out garvidex))
                {
                    garvidex.Settings = garvidexSettings;
                }
            }
        }
        /// <summary>
        /// Unknown Ids are ignored here too. The item's Settings is left as it is, and only
        /// RefreshBehaviors is called on it.
        /// </summary>
        internal void EditBehaviors(GARVIDEXSettings garvidexSettings)
        {
            if (garvidexSettings == null)
                throw new System.Exception("Can't edit null GARVIDEX.");
            lock (_syncObject)
            {
                GARVIDEXItem garvidex;
                if (_garvidexCollection.TryGetValue(garvidexSettings.Id, out garvidex))
                    garvidex.RefreshBehaviors();
            }
        }

        /// <summary>
        /// When the Id is not found this returns false and garvidex comes back null.
        /// </summary>
        public bool TryGetGARVIDEX(string id, out GARVIDEXItem garvidex)
        {
            lock (_syncObject)
            {
                return _garvidexCollection.TryGetValue(id, out garvidex);
            }
        }
        /// <summary>
        /// The references are copied while the lock is held, so callers can walk the result without
        /// holding the lock. The items themselves are shared, though, so edits to them are also
        /// visible in the repository.
        /// </summary>
        public Collection<GARVIDEXItem> GetGARVIDEXCollection()
        {
            Collection<GARVIDEXItem> collectionToReturn = new Collection<GARVIDEXItem>();
            lock (_syncObject)
            {
                foreach (GARVIDEXItem garvidex in _garvidexCollection.Values)
                {
                    collectionToReturn.Add(garvidex);
                }
            }
            return collectionToReturn;
        }
        #endregion Public Methods
    }
}
