using System.Collections.Generic;
using CalnoRix.Configuration.Communicaton;

namespace CalnoRix.Configuration
{
    /// <summary>
    /// Holds reports of all commited and failed elements
    /// </summary>
    public class CheckInReport
    {
        /// <summary>
        /// Holds a report that contains the CheckInReport.Empty instance
        /// </summary>
        public static readonly CheckInReport Empty = new CheckInReport();

        /// <summary>
        /// Every collection starts empty, so the counts and the HasUpdates and HasFailures checks
        /// never see null.
        /// </summary>
        private CheckInReport()
        {
            CommitedUpdates = new ElementsUpdateCollection();
            FailedUpdates = new ElementsUpdateCollection();
            ExternalUpdates = new ElementsUpdateCollection();
        }

        /// <summary>
        /// Sorts each update from the check-in response into committed, failed or external updates,
        /// and attaches the local element it refers to.
        /// </summary>
        internal CheckInReport(ConfigurationCheckInResponse response, ConfigurationMap newMap, ConfigurationMap oldMap) : this()
        {
            foreach (var update in response.ElementUpdates)
            {
                // A removed element is gone from the new map, so it is looked up in the map from
                // before the check-in.
                var currentMap = update.UpdateType == UpdateRequestType.Remove ? oldMap : newMap;
                switch (update.UpdateSource)
                {
                    case UpdateSource.Response:
                        ConfigurationElementInfo configElement = null;
                        // When no element matches, ElementObject and the attribute fields stay
                        // unset, but the update is still sorted by its status below.
                        if ((configElement = currentMap.FindElementByUpdate(update)) != null)
                        {
                            // This both records whether the update targets an attribute and
                            // branches on it. For an attribute, the owning object is the parent's
                            // instance, and the attribute's name is stored separately.
                            if ((update.IsAttributeUpdate = configElement.IsAttribute))
                            {
                                if (configElement.ParentElement != null)
                                {
                                    update.ElementObject = configElement.ParentElement.Instance;
                                }
                                update.AttributePropertyName = configElement.Element.Name;
                            }
                            else
                            {
                                update.ElementObject = configElement.Instance;
                            }
                        }
                        // Statuses other than Success and Error go into neither collection.
                        switch (update.Status)
                        {
                            case UpdateStatus.Success:
                                CommitedUpdates.Add(update);
                                break;
                            case UpdateStatus.Error:
                                FailedUpdates.Add(update);
                                break;
                        }

                        // Set even when the lookup failed, in which case it is null.
                        update.UncommitedDataInfo = configElement;
                        break;

                    // Changes made by other clients are reported as they are, without any lookup
                    // in the maps. Sources other than these two are ignored.
                    case UpdateSource.ExternalUpdate:
                        ExternalUpdates.Add(update);
                        break;
                }
            }
        }

        /// <summary>
        /// Gets if there were any configuration updates
        /// </summary>
        public bool HasUpdates
        {
            get
            {
                // Failed updates alone do not count as updates.
                return CommitedUpdates.Count > 0 || ExternalUpdates.Count > 0;
            }
        }
        /// <summary>
        /// Gets if there were any configuration update failures
        /// </summary>
        public bool HasFailures
        {
            get
            {
                return FailedUpdates.Count > 0;
            }
        }

        private ElementsUpdateCollection _commitedUpdates;
        /// <summary>
        /// Gets the set of commited updates
        /// </summary>
        public ElementsUpdateCollection CommitedUpdates
        {
            get { return _commitedUpdates; }
            private set { _commitedUpdates = value; }
        }


        private ElementsUpdateCollection _failedUpdates;
        /// <summary>
        /// Gets the set of failed updates
        /// </summary>
        public ElementsUpdateCollection FailedUpdates
        {
            get { return _failedUpdates; }
            private set { _failedUpdates = value; }
        }
        private ElementsUpdateCollection _externalUpdates;
        /// <summary>
        /// Gets the set of updates made by other clients
        /// </summary>
        public ElementsUpdateCollection ExternalUpdates
        {
            get { return _externalUpdates; }
            private set { _externalUpdates = value; }
        }

        private ConfigurationUpdateEventsArgs UpdateEvents
        {
            get;
            set;
        }
        /// <summary>
        /// Without this call, the category queries report no updates and return an empty list.
        /// </summary>
        internal void SetUpdateEvents(ConfigurationUpdateEventsArgs updateEvents)
        {
            UpdateEvents = updateEvents;
        }
        /// <summary>
        /// Check if certain category has any updates committed
        /// </summary>
        /// <param name="category">The category to check</param>
        /// <returns>True if category is found or false</returns>
        public bool HasCategotyUpdates(string category)
        {
            if(UpdateEvents == null)
                return false;
            return UpdateEvents.HasCategotyUpdates(category);
        }

        /// <summary>
        /// Gets committed updates for a certain category 
        /// </summary>
        /// <param name="category">The category to get</param>
        /// <returns>The updates for the category</returns>
        public List<ConfigurationElementUpdateEventArgs> GetCategoryUpdates(string category)
        {
            if (UpdateEvents == null)
                return new List<ConfigurationElementUpdateEventArgs>();
            return UpdateEvents.GetCategoryUpdates(category);
        }
    }
}
