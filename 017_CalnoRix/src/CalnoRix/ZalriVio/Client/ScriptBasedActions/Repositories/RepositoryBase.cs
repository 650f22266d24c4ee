/*
 * Provides the load and unload life cycle, a shared lock, a logger and change events for script
 * repositories. Load and Unload call the OnLoad and OnUnLoad hooks, track IsLoaded, and raise
 * Loaded or Unloaded, logging any exception instead of propagating it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using log4net;
using CalnoRix.ZalriVio.Client.ScriptBasedActions.Domain;
using CalnoRix.ZalriVio.Store;
using CalnoRix.ZalriVio.Store.Domain;
namespace CalnoRix.ZalriVio.Client.ScriptBasedActions.Repositories
{
    public abstract class RepositoryBase
    {
        /// <summary>
        /// Shared with subclasses so they lock their collections on this same object.
        /// </summary>
        protected object syncRoot = new object();
        protected RepositoryBase(ZalriVioStore store)
        {
            // GetRepositoryType is called during base construction, before any subclass
            // constructor body runs, so overrides must not rely on subclass fields.
            this.RepositoryType = GetRepositoryType();
            this.SBACollection = new SBACollection();
            this.ZalriVioStore = store;
        }

        protected abstract RepositoryType GetRepositoryType();
        /// <summary>
        /// Static, so every repository subclass logs through one logger named after RepositoryBase.
        /// </summary>
        protected static readonly ILog log = LogManager.GetLogger(
            System.Reflection.MethodInfo.GetCurrentMethod().
                DeclaringType.FullName);

        public void Load()
        {
            DoLoad();
        }

        public void Unload()
        {
            DoUnLoad();
        }

        public bool IsLoaded{ get; private set; }

        public RepositoryType RepositoryType{ get; private set; }

        public SBACollection SBACollection { get; private set; }
        public ZalriVioStore ZalriVioStore { get; private set; }

        protected void RemoveVersion(string rootVersionId, string versionId)
        {
            lock (syncRoot)
            {
                this.SBACollection.RemoveVersion(rootVersionId, versionId);
            }
        }

        public event EventHandler Loaded;
        public event EventHandler Unloaded;
        public event EventHandler<SBARepositoryEventsArgs> RepositoryChanged;

        /// <summary>
        /// IsLoaded is set only after OnLoad returns. If OnLoad throws, the error is logged,
        /// IsLoaded is not set, and Loaded is not raised.
        /// </summary>
        private void DoLoad()
        {
            try
            {
                this.OnLoad();
                this.IsLoaded = true;
                if (Loaded != null)
                {
                    Loaded(this, EventArgs.Empty);
                }
            }
            catch (Exception ex)
            {
                log.Error("Error on load", ex);
            }
        }

        /// <summary>
        /// IsLoaded is cleared after OnUnLoad, even when it throws. It is therefore still true
        /// while OnUnLoad runs, which CachedRepository.SaveCache relies on to write during unload.
        /// </summary>
        private void DoUnLoad()
        {
            try
            {
                this.OnUnLoad();
                if (Unloaded != null)
                {
                    Unloaded(this, EventArgs.Empty);
                }
            }
            catch (Exception ex)
            {
                log.Error("Error on unload", ex);
            }
            this.IsLoaded = false;
        }

        /// <summary>
        /// A null or empty list is ignored. The OnRepositoryChanged hook runs before external
        /// handlers, and an exception from either is logged instead of reaching the caller.
        /// </summary>
        protected void FireRepositoryChanged(List<SBADescriptor> items, ListChangedType changeType)
        {
            try
            {
                if (items == null || items.Count == 0)
                {
                    return;
                }

                SBARepositoryEventsArgs evt = new SBARepositoryEventsArgs();
                evt.ChangeType = changeType;
                evt.Items = items;

                this.OnRepositoryChanged(evt);
                if (this.RepositoryChanged != null)
                {
                    this.RepositoryChanged(this, evt);
                }
            }
            catch (Exception ex)
            {
                log.Error("Error on repository changed", ex);
            }
        }
        protected virtual void OnLoad(){}
        protected virtual void OnUnLoad(){}
        protected virtual void OnRepositoryChanged(SBARepositoryEventsArgs e){}
    }
}
