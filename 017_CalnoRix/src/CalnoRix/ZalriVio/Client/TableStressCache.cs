namespace CalnoRix.ZalriVio.Client
{
    using System.Collections.Generic;
    using CalnoRix.ZalriVio.Client.Alerts;
    using CalnoRix.Mathematics;

    public class TableStressCache
    {
        /// <summary>
        /// Gets or sets the counters stress settings
        /// </summary>
        public CachedCounterStressSettingsExCollection CountersCollection { get; set; } // <counter name, cached counter settings>
        public string TableName { get; private set; }

        private const string AllFilter = "All";

        public TableStressCache(string table)
        {
            this.TableName = table;
            this.CountersCollection = new CachedCounterStressSettingsExCollection();
        }

        /// <summary>
        /// Gets the requested counter's stress settings.
        /// </summary>
        /// <param name="filter">The requested filter.</param>
        /// <param name="counterName">The requested counter.</param>
        /// <returns>The counter's cached settings</returns>
        public CounterStressDescriptor GetCounterStressDescriptor(string filter, string counterName)
        {
            CachedCounterStressSettings counter = GetCachedCounterStressDescriptor(filter, counterName, true);
            if (counter == null)
                return null;

            return counter.StressDescriptor;
        }


        /// <summary>
        /// Gets the requested counter's stress settings.
        /// </summary>
        /// <param name="filter">The requested filter.</param>
        /// <param name="counterName">The requested counter.</param>
        /// <returns>The counter's cached settings. null if not found.</returns>
        public CachedCounterStressSettings GetCachedCounterStressDescriptor(string filter, string counterName, bool searchInAllFilter)
        {
            CachedCounterStressSettingsEx parentCounter;
            CachedCounterStressSettings counter;
            if (CountersCollection.TryGetValue(counterName, out parentCounter))
            {
                if (parentCounter.CountersFilterCollection.TryGetValue(filter, out counter))
                {
                    return counter;
                }
            }

            // if not found, search in All filter
            if (searchInAllFilter)
            {
                if (CountersCollection.TryGetValue(counterName, out parentCounter))
                {
                    if (parentCounter.CountersFilterCollection.TryGetValue(AllFilter, out counter))
                    {
                        if (counter.Explicit || counter.IsDefaultSettings)
                        {
                            var counterCopy = new CachedCounterStressSettings(counter, filter);
                            parentCounter.CountersFilterCollection[filter] = counterCopy;

                            return counterCopy;
                        }
                    }
                }
            }

            return null;
        }
        public CachedCounterStressSettingsEx GetCachedCounterStressDescriptorEx(string counterName)
        {
            CachedCounterStressSettingsEx counter;
            if (CountersCollection.TryGetValue(counterName, out counter))
            {
                return counter;
            }
            return null;

        }
        /// <summary>
        /// Sets the stress descriptor for the provided filter.
        /// </summary>
        /// <param name="parentCompleteSet">The complete set of the counter's filter settings.</param>
        /// <param name="counter">Counter stress settings.</param>
        /// <param name="filter">The requested filter.</param>
        /// <param name="counterName">The counter's name.</param>
        /// <param name="tableName">Table name</param>
        public void SetCachedCounterStressDescriptor(CachedCounterStressSettingsEx parentCompleteSet, ref CachedCounterStressSettings counter, string filter, string counterName, string tableName)
        {
            CachedCounterStressSettingsEx parentCounter;
            if (!CountersCollection.TryGetValue(counterName, out parentCounter))
            {
                parentCounter = new CachedCounterStressSettingsEx(parentCompleteSet);
                CountersCollection[counterName] = parentCounter;
            }

            if (string.Compare(AllFilter, filter, true) == 0) // updating ALL filter
            {
                if (counter.Explicit)
                {
                    // copy to all entities without explicit
                    List<string> allTableFilters = AlertsFactory.GetEntityStressFilters(TableName);
                    foreach (string t in allTableFilters)
                    {
                        CachedCounterStressSettings counterStressSettings;
                        if (!(parentCounter.CountersFilterCollection.TryGetValue(t, out counterStressSettings) && counterStressSettings.Explicit))
                        {
                            if (string.Compare(t, counter.StressDescriptor.FilterName, true) != 0) // don't overwrite if filter name in desciptor is the same
                            {
                                counterStressSettings = new CachedCounterStressSettings(counter, t);

                                parentCounter.CountersFilterCollection[t] = counterStressSettings; // override existing settings
                            }

                        }
                    }
                }
                else if (parentCompleteSet != null)
                {
                    // keep the parent collection the same, no explicit value for All filter (less memory)
                    // update descendant filters, so that are not explicit
                    foreach (string t in parentCompleteSet.CountersFilterCollection.Keys)
                    {
                        if (string.Compare(AllFilter, t, true) != 0)
                        {
                            // update this counter stress for any descendants which are not explicit only
                            CachedCounterStressSettings counterStress;
                            if (!(parentCounter.CountersFilterCollection.TryGetValue(t, out counterStress) && counterStress.Explicit))
                            {
                                parentCounter.CountersFilterCollection[t] = new CachedCounterStressSettings(parentCompleteSet.CountersFilterCollection[t], t);
                            }
                        }
                    }
                }
            }
            else if (!counter.Explicit)
            {
                // setting All filter for child which is not explicit instead. point All filter in child to parent collection
                if (parentCounter.IsAllFilterExplicit)
                {
                    // explicity set all filter only for this child (child become expliict as end result) to avoid pointing to a parent well keep the same stress entity
                    CachedCounterStressSettings parentAllStressEntity = parentCounter.CountersFilterCollection[AllFilter];
                    counter = new CachedCounterStressSettings(parentAllStressEntity, filter); // override new counter returned to setter (ref object)
                }

            }

            parentCounter.CountersFilterCollection[filter] = counter;
        }

        public void RemoveCachedCounter(string counterName, string filter)
        {
            CachedCounterStressSettingsEx parentCounter;
            if (!CountersCollection.TryGetValue(counterName, out parentCounter))
                return;

            bool res = parentCounter.CountersFilterCollection.Remove(filter);

        }

        internal void CopyCountersFrom(TableStressCache aStressesCacheTableData)
        {
            
            foreach (string counterName in aStressesCacheTableData.CountersCollection.Keys)
            {
                CachedCounterStressSettingsEx parentCounter = new CachedCounterStressSettingsEx(aStressesCacheTableData.CountersCollection[counterName]);
                
                this.CountersCollection[counterName] = parentCounter;

                CachedCounterStressSettingsEx parentCounterOriginal = aStressesCacheTableData.CountersCollection[counterName];
                foreach (string filter in parentCounterOriginal.CountersFilterCollection.Keys)
                {
                    parentCounter.CountersFilterCollection[filter] = new CachedCounterStressSettings(parentCounterOriginal.CountersFilterCollection[filter],filter);
                }
            }
        }
    }
}
