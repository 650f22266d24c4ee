/*
 * Holds the publishing, change-commit and event-subscription logic of a configuration adapter for
 * a root type T. T must carry a ConfigurationRoot attribute, which supplies the root name, product
 * key and structure version. Publishing sends a request and either takes the returned object or
 * polls until the server reports 100% progress and then reloads. On a service outage it raises
 * PublishFailed and, unless a handler asks to try again, switches to offline mode before retrying.
 * Commit methods apply element updates to the live Map or revert pending ones, creating any
 * missing ancestor elements from the most recent map when needed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using CalnoRix.Configuration.Communicaton.Interfaces;
using CalnoRix.Configuration.Communicaton.Models;
using CalnoRix.Configuration.Events;
using CalnoRix.Configuration.Exceptions;
using CalnoRix.Configuration.Interfaces;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Models;

namespace CalnoRix.Configuration;

public partial class ConfigurationAdapter<T> : ConfigurationBaseObject, IConfigurationAdapter<T>, IPublicConfigurationPublisher<T> where T : class
{
    /// <summary>
    /// Each event keeps its handlers in its own delegate field, changed only through the lock-free
    /// AddEventHandler and RemoveEventHandler helpers below.
    /// </summary>
    public event EventHandler<SharedConfigurationDiscoveredEventArgs> SharedConfigurationFound
    {
        add { AddEventHandler(ref c02aa9db725c01e184b0f48d2f6cbd732, value); }
        remove { RemoveEventHandler(ref c02aa9db725c01e184b0f48d2f6cbd732, value); }
    }

    public event EventHandler<PublishConfigurationEventArgs<T>> BeforePublish
    {
        add { AddEventHandler(ref cc7e9e590f576d6fc5205cc10ebd40fae, value); }
        remove { RemoveEventHandler(ref cc7e9e590f576d6fc5205cc10ebd40fae, value); }
    }

    public event EventHandler<PublishEventArgs<T>> AfterPublish
    {
        add { AddEventHandler(ref cc691d7ae7884ee76edc79edd719192cd, value); }
        remove { RemoveEventHandler(ref cc691d7ae7884ee76edc79edd719192cd, value); }
    }

    public event EventHandler<PublishFailedEventArgs> PublishFailed
    {
        add { AddEventHandler(ref c6f46e77b549f332c564e1e1386d18cc3, value); }
        remove { RemoveEventHandler(ref c6f46e77b549f332c564e1e1386d18cc3, value); }
    }

    public event EventHandler<EventArgs> ConfigurationUpgradeFailed
    {
        add { AddEventHandler(ref cfffdab96cffaa4fa92dd36525425d2d0, value); }
        remove { RemoveEventHandler(ref cfffdab96cffaa4fa92dd36525425d2d0, value); }
    }

    [Obsolete("Use PublicConfigurationLoaded and CommonConfigurationLoaded in ConfigurationManager instead")]
    public event EventHandler<ConfigurationEventArgs<T>> ConfigurationLoaded
    {
        add { AddEventHandler(ref ceaf7d71d4c9bff0efcb32a591b432bdf, value); }
        remove { RemoveEventHandler(ref ceaf7d71d4c9bff0efcb32a591b432bdf, value); }
    }

    public event EventHandler<ConfigurationEventArgs<T>> LdsConfigurationLoaded
    {
        add { AddEventHandler(ref cd80beb7cb79e26e313c53232a0ce90e0, value); }
        remove { RemoveEventHandler(ref cd80beb7cb79e26e313c53232a0ce90e0, value); }
    }

    /// <summary>
    /// Subscribes without a lock. It combines the handler into a snapshot of the field, and
    /// CompareExchange stores the result only if the field still holds that snapshot. If another
    /// thread changed the field in between, the loop repeats with the newer value, so no concurrent
    /// subscription is lost.
    /// </summary>
    private static void AddEventHandler<TArgs>(ref EventHandler<TArgs> handlerField, EventHandler<TArgs> value)
    {
        EventHandler<TArgs> current = handlerField;
        EventHandler<TArgs> previous;
        do
        {
            previous = current;
            EventHandler<TArgs> combined = (EventHandler<TArgs>)Delegate.Combine(previous, value);
            current = Interlocked.CompareExchange(ref handlerField, combined, previous);
        }
        while (current != previous);
    }

    /// <summary>
    /// Works like AddEventHandler but uses Delegate.Remove. Removing a handler that was never added
    /// leaves the list unchanged, and the loop still ends after one successful exchange.
    /// </summary>
    private static void RemoveEventHandler<TArgs>(ref EventHandler<TArgs> handlerField, EventHandler<TArgs> value)
    {
        EventHandler<TArgs> current = handlerField;
        EventHandler<TArgs> previous;
        do
        {
            previous = current;
            EventHandler<TArgs> reduced = (EventHandler<TArgs>)Delegate.Remove(previous, value);
            current = Interlocked.CompareExchange(ref handlerField, reduced, previous);
        }
        while (current != previous);
    }

    /// <summary>
    /// Returns the configuration object that ends up current after publishing, either from the
    /// response or reloaded after the server finishes processing.
    /// </summary>
    private ConfigurationBaseObject PublishConfiguration(ConfigurationBaseObject configuration, ConfigurationVersionDescriptor versionDescriptor, bool overrideExisting, bool skipNotification)
    {
        try
        {
            ConfigurationPublishRequest request = new ConfigurationPublishRequest
            {
                OverrideExisting = overrideExisting,
                ConfigurationObject = configuration,
                MaxRevision = configuration.Revision
            };
            // Only a first-revision publish carries model data, taken from every controller that
            // implements IProductModelsController.
            if (configuration.Revision == 1)
            {
                // IsBaseData marks controllers that are also master model controllers.
                request.ModelsData = cfcab4f830f2bae1282bf7e4ae9751509.Where((IGeneralConfigurationController ctrl) => ctrl is IProductModelsController).Select((IGeneralConfigurationController ctrl) => new ModelData
                {
                    Data = ctrl.GetModels(),
                    IsBaseData = ctrl is IMasterModelsController
                }).ToArray();
            }

            ConfigurationPublishResult response = PublishConfiguration(request, skipNotification);
            // With WaitForLatestVersion the response object is not used. The method waits for the
            // server to finish, then fetches the result and applies it locally through
            // UpdateConfiguration.
            if (response.UsedMethod == SyncMethod.WaitForLatestVersion)
            {
                WaitForPublishComplete(versionDescriptor, skipNotification);
                configuration = GetConfiguration(versionDescriptor, configuration).ConfigurationObject;
                UpdateConfiguration(configuration);
            }
            else
            {
                configuration = response.ConfigurationObject;
            }

            return configuration;
        }
        catch (ServiceUnavailableException e)
        {
            PublishFailedEventArgs failedArgs = new PublishFailedEventArgs(e);
            RaisePublishFailed(failedArgs);
            // A handler can set TryAgain to retry while staying online. Otherwise the adapter goes
            // offline first, so the recursive call below runs against the offline state.
            if (!failedArgs.TryAgain)
            {
                SwitchToOfflineMode(verifyOfflineState: false);
            }

            return PublishConfiguration(configuration, versionDescriptor, overrideExisting, skipNotification);
        }
    }

    /// <summary>
    /// Overload that always suppresses notifications while polling.
    /// </summary>
    private void WaitForPublishComplete(ConfigurationVersionDescriptor versionDescriptor)
    {
        WaitForPublishComplete(versionDescriptor, skipNotification: true);
    }

    /// <summary>
    /// Blocks the calling thread until the publish tracked by versionDescriptor reports completion.
    /// It raises progress events along the way.
    /// </summary>
    private void WaitForPublishComplete(ConfigurationVersionDescriptor versionDescriptor, bool skipNotification)
    {
        AsyncActionInfo info = new AsyncActionInfo();
        info.InstanceName = versionDescriptor.InstanceName;
        WaitForVersionEventArgs e = new WaitForVersionEventArgs();
        e.AsyncInfo = info;
        RaiseWaitingForVersion(e);
        try
        {
            ConfigurationRequest request = new ConfigurationRequest(versionDescriptor);
            // Progress starts from a fresh AsyncActionInfo and is polled every 500 ms until the
            // server reports 100 or more. For example, responses of 40, 80 and 100 take three
            // polls.
            while (e.AsyncInfo.Progress < 100)
            {
                Thread.Sleep(500);
                QueryAsyncProgressResponse response = CheckForProgress(request, skipNotification);
                e.AsyncInfo = response.AsyncActionInfo;
                Debug($"Publish progress: {response.AsyncActionInfo.Progress}");
                RaiseUpdatingVersionProgress(e);
            }
        }
        finally
        {
            // The completion event is raised even if a progress query throws, so listeners that
            // reacted to WaitingForVersion can always close out.
            RaiseWaitingForVersionComplete(e);
        }
    }

    /// <summary>
    /// Reads the ConfigurationRoot attribute of T and copies its settings into this instance.
    /// </summary>
    private void DetectRootAttribute()
    {
        ConfigurationRootAttribute configurationRootParameters = GetConfigurationRootParameters();
        InitConfigurationParameters(configurationRootParameters);
    }

    private ConfigurationRootAttribute GetConfigurationRootParameters()
    {
        return ConfigManager.GetConfigurationRootParameters(typeof(T));
    }

    private void InitConfigurationParameters(ConfigurationRootAttribute rootAttribute)
    {
        // A type without the attribute cannot be used as a configuration root, so initialization
        // stops here with an exception.
        if (rootAttribute == null)
        {
            throw new Exception($"Type '{typeof(T).Name}' must be marked with ConfigurationRoot atribute.");
        }

        RootElementName = rootAttribute.Name;
        ProductKey = rootAttribute.ProductId;
        StructureVersion = rootAttribute.StructureVersion;
    }

    private void UpdateDescriptorInformation(ConfigurationVersionDescriptor descriptor)
    {
        UpdateVersionDescriptor(descriptor);
    }

    private void UpdateRevision(int revision)
    {
        // A revision of 0 leaves the current Revision unchanged. Any other value replaces it and
        // is logged with the old value.
        if (revision != 0)
        {
            Verbose($"Instance Revision has been changed from {Revision} to {revision}");
            Revision = revision;
        }
    }

    /// <summary>
    /// Reports a crossed offline limit as an OfflineRestrictionCrossed event instead of an
    /// exception. Other exceptions from the check end it without raising an event.
    /// </summary>
    private void ValidateOfflineRestriction()
    {
        // When cac236ecca922ad3356d639f3ff924b09 is false, no validation happens.
        if (!cac236ecca922ad3356d639f3ff924b09)
        {
            return;
        }

        try
        {
            ValidateOfflineRestriction2();
        }
        catch (OfflineRestrictionCrossedException ex)
        {
            RaiseOfflineRestrictionCrossed(new OfflineRestrictionEventArgs(ex.TimeInOffline, ex.MaxAllowedTimeInOffline));
        }
        catch (Exception)
        {
        }
    }

    private void ValidateOfflineRestriction2()
    {
        // The limit applies only to secure, non-shared configurations that are not already in
        // offline mode.
        if (IsSharedStorage || InstanceDescriptor.OfflineMode || !InstanceDescriptor.IsSecureConfiguration)
        {
            return;
        }

        Verbose("Validating security restrictions.");
        // Elapsed time is measured in local time since LastSecuredConnection. For example, with a
        // 60-minute limit and a last secure connection 90 minutes ago, 90 > 60 and the exception
        // carries 90 and 60 minutes.
        TimeSpan timeSpan = DateTime.Now.Subtract(LastSecuredConnection);
        if (timeSpan.TotalMinutes > (double)InstanceDescriptor.MaxTimeOfflineInMinutes)
        {
            throw new OfflineRestrictionCrossedException(timeSpan, TimeSpan.FromMinutes(InstanceDescriptor.MaxTimeOfflineInMinutes));
        }
    }

    /// <summary>
    /// Commits the full set of pending changes of one object, which must be an element of Map.
    /// </summary>
    private void CommitChanges(object objectToCommit)
    {
        ConfigurationElementInfo configurationElementInfo = Map.FindElementByObject(objectToCommit);
        if (configurationElementInfo == null)
        {
            throw new Exception("Commit changes is not relevant for the given object. Object was not found");
        }

        ApplicationPendingChangesInfo applicationPendingChangesInfo = configurationElementInfo.GetChanges(SyncType.Full);
        CommitChanges(applicationPendingChangesInfo);
    }

    /// <summary>
    /// With no update requests, no events are raised. Otherwise listeners are notified first, then
    /// each request is reverted in tree order.
    /// </summary>
    private void CommitChanges(ApplicationPendingChangesInfo response)
    {
        if (response.UpdateRequests.Count == 0)
        {
            return;
        }

        List<ConfigurationElementUpdateEventArgs> list = new List<ConfigurationElementUpdateEventArgs>();
        RaiseConfigurationUpdating(response.UpdateRequests);
        foreach (ConfigurationElementUpdate item in response.UpdateRequests.SortByTreeOrder())
        {
            // Requests whose element cannot be found are skipped and produce no event or rollback
            // entry.
            if (!CommitChangesOnMap(item, response.MostRecentMap))
            {
                continue;
            }

            // Every reverted item has uncommitted data info set by CommitChangesOnMap. It is
            // reported as an auto-rollback event and recorded in AutoRollbackFailures.
            ConfigurationElementInfo uncommitedDataInfo = item.UncommitedDataInfo;
            if (uncommitedDataInfo != null)
            {
                list.Add(new ConfigurationElementUpdateEventArgs(uncommitedDataInfo, item.UpdateType, autorollback: true));
                response.AutoRollbackFailures.Add(item);
            }
        }

        CommitChangesEnd(list);
    }

    /// <summary>
    /// Reverts a single pending change and returns true only if its element was found. A pending
    /// Add is undone by deleting the element found in the most recent map. A pending Remove or
    /// Update is undone by restoring the element in the live Map.
    /// </summary>
    private bool CommitChangesOnMap(ConfigurationElementUpdate change, ConfigurationMap updatesSourceMap)
    {
        ConfigurationElementInfo configurationElementInfo = null;
        bool result = false;
        switch (change.UpdateType)
        {
        case UpdateRequestType.Add:
            configurationElementInfo = GetConfigationTelementInMap(updatesSourceMap, change);
            if (configurationElementInfo != null)
            {
                change.SetUncommitedDataInfo(configurationElementInfo);
                configurationElementInfo.Delete(change);
                result = true;
            }

            break;
        case UpdateRequestType.Remove:
        case UpdateRequestType.Update:
            configurationElementInfo = GetConfigationTelementInMap(Map, change);
            if (configurationElementInfo != null)
            {
                change.SetUncommitedDataInfo(configurationElementInfo);
                configurationElementInfo.RestoreChanges();
                result = true;
            }

            break;
        }

        return result;
    }

    /// <summary>
    /// Applies an update to the live Map using the current VersionNumber and Revision. No changes
    /// info is passed, so missing ancestors are not created.
    /// </summary>
    private ConfigurationElementUpdateEventArgs CommitChangesOnMap(ConfigurationElementUpdate updateRequest, UpdatesInstanceCreator updateCreator)
    {
        return CommitChangesOnMap(Map, updateRequest, updateCreator, VersionNumber, Revision);
    }

    /// <summary>
    /// Applies one update request to map and returns the resulting event args, or null when nothing
    /// changed.
    /// </summary>
    private static ConfigurationElementUpdateEventArgs CommitChangesOnMap(ConfigurationMap map, ConfigurationElementUpdate updateRequest, UpdatesInstanceCreator updateCreator, long updatesSourceMapVersion, int? newRevision, ApplicationPendingChangesInfo changesInfo = null)
    {
        ConfigurationElementUpdateEventArgs result = null;
        ConfigurationElementInfo parentConfigurationElementInfo = GetConfigationTelementInMap(map, updateRequest);
        switch (updateRequest.UpdateType)
        {
        case UpdateRequestType.Remove:
            // A Remove runs when no revision is given, or when no element on the path up to the
            // root holds upgraded configuration extracted at or below newRevision.
            if (parentConfigurationElementInfo != null && (!newRevision.HasValue || !IsOkToRemoveField(parentConfigurationElementInfo, newRevision.Value)))
            {
                result = parentConfigurationElementInfo.Delete(updateRequest);
            }

            break;
        case UpdateRequestType.Update:
        case UpdateRequestType.Add:
        {
            // For Add and Update, if the element itself is absent, its parent is used to attach
            // it.
            if (parentConfigurationElementInfo == null)
            {
                parentConfigurationElementInfo = map.FindParentElement(updateRequest.ElementPath);
            }

            if (parentConfigurationElementInfo != null)
            {
                result = parentConfigurationElementInfo.AddOrUpdate(updateRequest, updatesSourceMapVersion, updateCreator);
                break;
            }

            // Without changes info there is no source from which to rebuild missing ancestors, so
            // the update is dropped.
            if (changesInfo == null)
            {
                break;
            }

            // Walks up from the matching element in the most recent map until an ancestor exists
            // in map. Every missing element on the way is pushed, starting with the target itself,
            // so the outermost missing ancestor ends up on top of the stack.
            Stack<ConfigurationElementInfo> stack = new Stack<ConfigurationElementInfo>();
            for (ConfigurationElementInfo configurationElementInfo = changesInfo.MostRecentMap.FindElementByPath(updateRequest.ElementPath); parentConfigurationElementInfo == null && configurationElementInfo != null; configurationElementInfo = configurationElementInfo.ParentElement)
            {
                parentConfigurationElementInfo = map.FindElementByPath(configurationElementInfo.Path);
                if (parentConfigurationElementInfo != null)
                {
                    break;
                }

                stack.Push(configurationElementInfo);
            }

            if (parentConfigurationElementInfo != null && stack.Count > 0)
            {
                // If the only missing element is the target, there are no ancestors to create, so
                // the update cannot be placed.
                if (stack.Count == 1)
                {
                    throw new Exception("Failed to find suitable configuration element to update.");
                }

                ElementsUpdateCollection elementsUpdateCollection = new ElementsUpdateCollection();
                // Pops every missing ancestor except the target, outermost first, and turns each
                // into an Add request. Collection elements get no Element value.
                while (stack.Count > 1)
                {
                    ConfigurationElementInfo configurationElementInfo2 = stack.Pop();
                    ConfigurationElementUpdate configurationElementUpdate = changesInfo.CreateChangeRequest(UpdateRequestType.Add, configurationElementInfo2);
                    if (!configurationElementInfo2.IsCollection)
                    {
                        configurationElementUpdate.Element = configurationElementInfo2.Element;
                    }

                    elementsUpdateCollection.Add(configurationElementUpdate);
                }

                foreach (ConfigurationElementUpdate item in elementsUpdateCollection)
                {
                    // Ancestors are added with source version 0 and without changes info, so they
                    // cannot start further ancestor creation.
                    CommitChangesOnMap(map, item, updateCreator, 0L, newRevision);
                }

                // With the ancestors now present, the original request is applied again and its
                // parent is found directly.
                return CommitChangesOnMap(map, updateRequest, updateCreator, updatesSourceMapVersion, newRevision, changesInfo);
            }

            break;
        }
        }

        return result;
    }

    /// <summary>
    /// Walks from the element up to the root. Example: an ancestor holding upgraded configuration
    /// with ExtractedRevision 3 gives true for newRevision 4 and false for newRevision 2.
    /// </summary>
    private static bool IsOkToRemoveField(ConfigurationElementInfo fieldToRemove, int newRevision)
    {
        while (fieldToRemove != null)
        {
            if (fieldToRemove.PropertyAttribute is ConfigElementAttribute configElementAttribute && configElementAttribute.HoldsUpgradedConfiguration && newRevision >= configElementAttribute.ExtractedRevision)
            {
                return true;
            }

            fieldToRemove = fieldToRemove.ParentElement;
        }

        return false;
    }

    /// <summary>
    /// Finds the element for a change by its path. First, for response updates whose uncommitted
    /// element has a different path (compared without case), that element is renamed to the
    /// change's path. The element at the old path in map is renamed as well, so the lookup by the
    /// new path finds it.
    /// </summary>
    private static ConfigurationElementInfo GetConfigationTelementInMap(ConfigurationMap map, ConfigurationElementUpdate change)
    {
        if (change.UpdateSource == UpdateSource.Response && change.UncommitedDataInfo != null)
        {
            ConfigurationElementInfo uncommitedDataInfo = change.UncommitedDataInfo;
            if (string.Compare(uncommitedDataInfo.Path, change.ElementPath, ignoreCase: true) != 0)
            {
                string path = uncommitedDataInfo.Path;
                uncommitedDataInfo.Map.UpdateConfigurationElementPath(uncommitedDataInfo, change.ElementPath);
                ConfigurationElementInfo configurationElementInfo = map.FindElementByPath(path);
                if (configurationElementInfo != null)
                {
                    map.UpdateConfigurationElementPath(configurationElementInfo, change.ElementPath);
                }
            }
        }

        return map.FindElementByPath(change.ElementPath);
    }
}
