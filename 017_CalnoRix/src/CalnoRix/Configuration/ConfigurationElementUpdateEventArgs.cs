using System;
using System.Collections.Generic;

namespace CalnoRix.Configuration
{
    /// <summary>
    /// One element of the configuration that an update added, changed or removed, with the object
    /// it belongs to.
    /// </summary>
    public class ConfigurationElementUpdateEventArgs : EventArgs
    {
        public ConfigurationElementUpdateEventArgs(ConfigurationElementInfo info, UpdateRequestType updateType, bool autorollback)
            : this(info, info?.Element, updateType, autorollback)
        {
        }

        public ConfigurationElementUpdateEventArgs(ConfigurationElementInfo info, ConfigurationElement element, UpdateRequestType updateType, bool autorollback)
        {
            ElementObjectInfo = info;
            Element = element;
            UpdateType = updateType;
            AutoRollback = autorollback;
        }

        public ConfigurationElementInfo ElementObjectInfo { get; }

        public ConfigurationElement Element { get; }

        public UpdateRequestType UpdateType { get; }

        public bool AutoRollback { get; }

        public UpdateStatus Status { get; set; }

        public UpdateSource UpdateSource { get; set; }

        /// <summary>
        /// True when the update is the service's response to a change sent from here.
        /// </summary>
        public bool IsResponse => UpdateSource == UpdateSource.Response;

        public ElementUpdateErrorDescription ErrorDescriptor { get; set; }

        public List<ConfigurationElementUpdateEventArgs> ImplicitUpdates { get; set; }

        public string ElementPath => ElementObjectInfo?.Path ?? Element?.Path;

        public string Category => ElementObjectInfo?.Category;

        public bool IsCollection => ElementObjectInfo != null && ElementObjectInfo.IsCollection;

        public bool IsCollectionItem => ElementObjectInfo != null && ElementObjectInfo.IsCollectionItem;

        /// <summary>
        /// True when the update is of an attribute (a property value) rather than of an element.
        /// </summary>
        public bool IsProperty => ElementObjectInfo != null && ElementObjectInfo.IsAttribute;

        /// <summary>
        /// The object the update is about: for a property the object holding it.
        /// </summary>
        public object ElementObject => ElementObjectInfo?.InstanceOwner;

        public ConfigurationElementInfo ParentElementInfo => ElementObjectInfo?.ParentElement;

        public object ParentElementObject => ParentElementInfo?.Instance;

        /// <summary>
        /// The new value of an updated property, or the element's object.
        /// </summary>
        public object Value => ElementObjectInfo?.Instance;

        public object OldValue { get; set; }

        public ConfigurationUpdateRequest Request
        {
            get
            {
                switch (UpdateType)
                {
                    case UpdateRequestType.Add:
                        return ConfigurationUpdateRequest.Created;
                    case UpdateRequestType.Remove:
                        return ConfigurationUpdateRequest.Deleted;
                    default:
                        return ConfigurationUpdateRequest.Updated;
                }
            }
        }
    }
}
