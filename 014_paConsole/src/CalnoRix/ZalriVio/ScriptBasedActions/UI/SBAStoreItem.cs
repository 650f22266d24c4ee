/*
 * Wraps an SBA as a bindable store row: it picks a version, derives a StoreItemState and its
 * button text from that version's flags, and exposes sort keys, a text filter and three property
 * objects for grid cells. The version is chosen at construction and again on Invalidate, which
 * rebuilds the Title, Description and Status objects and raises PropertyChanged so a bound list
 * refreshes. SBAStoreItemProperty links a cell value back to its item and supplies its text and
 * image, falling back to the property name or null when version data cannot be read.
 */
using System;
using System.Linq;
using System.ComponentModel;
using CalnoRix.ZalriVio.Client.ScriptBasedActions.Repositories;
using CalnoRix.Collections;
using CalnoRix.ZalriVio.Client.ScriptBasedActions.Domain;

namespace CalnoRix.ZalriVio.ScriptBasedActions.UI
{
    public class SBAStoreItem : INotifyPropertyChanged, ISupportFilter
    {
        private SBA sba;
        private SBAVersion sbaVersion;
        private SBAStoreDataSource dataSource;
        private string treeNodeRootID;
        private SBAStoreItemProperty title;
        private SBAStoreItemProperty description;
        private SBAStoreItemProperty status;

        public SBAStoreItem(SBA sba, SBAStoreDataSource col)
        {
            this.sba = sba;
            UpdateVersionInfo(sba, col);
        }

        /// <summary>
        /// Prefers the latest community version and falls back to the version picked in
        /// UpdateVersionInfo. Sort keys and text can therefore come from a different version than
        /// State, which reads only the picked version.
        /// </summary>
        public SBAVersion GetDisplayVersion()
        {
            SBAVersion version = sba.LatestCommunityVersion;
            return version != null ? version : sbaVersion;
        }

        public string SBARootId
        {
            get { return treeNodeRootID; }
            set { treeNodeRootID = value; }
        }
        /// <summary>
        /// False when either version is missing or the latest is revoked; otherwise any difference
        /// between installed and latest, by the != operator, counts as an update.
        /// </summary>
        public bool HasUpdates
        {
            get 
            { 
                var installedVersion = sba.LatestInstalledVersion;
                var latestVersion = sba.LatestVersion;

                if (installedVersion == null || latestVersion == null || latestVersion.IsRevoked)
                    return false;
                return installedVersion != latestVersion;
            }
        }
        /// <summary>
        ///  return true if the item's version is downloaded and in use
        /// </summary>
        public bool IsInstalled
        {
            get 
            {
                var version = sba.LatestInstalledVersion;

                return version != null && version.IsDownloaded && version.IsInUse;
            }
        }
        /// <summary>
        ///  return true if the item's version is in use and it is not downloaded
        /// </summary>
        public bool IsUnAvailable
        {
            get {
                // Checks the latest version, whereas IsInstalled checks the latest installed one.
                var version = sba.LatestVersion;

                return version != null && version.IsInUse && !version.IsDownloaded;
            }
        }

        public SBAVersion Version
        {
            get { return sbaVersion; }
        }

        /// <summary>
        /// Fallback order is latest version, then latest community version, then GetInvalidVersion,
        /// so State's null branch is reached only if GetInvalidVersion returns null.
        /// </summary>
        private void UpdateVersionInfo(SBA sba, SBAStoreDataSource col)
        {
            sbaVersion = sba.LatestVersion;

            if (sbaVersion == null)
            {
                sbaVersion = sba.LatestCommunityVersion;
            }

            // If there is no version at all
            if (sbaVersion == null)
            {
               sbaVersion = sba.GetInvalidVersion();
            }

            dataSource = col;

            // update SBA & Version Inforamtion
            Title = new SBAStoreItemProperty(this, SBAStoreItemPropertyType.Title);
            Description = new SBAStoreItemProperty(this, SBAStoreItemPropertyType.Description);
            Status = new SBAStoreItemProperty(this, SBAStoreItemPropertyType.Status);
        }

        /// <summary>
        /// Call after the SBA's version data changes. PropertyChanged is raised only for the three
        /// property names; LastModified, DownloadCount and State are computed on read and send no
        /// notification.
        /// </summary>
        public void Invalidate()
        {
            UpdateVersionInfo(sba, dataSource);

            // Notify Collection to force update UI
            OnPropertyChanged("Title");
            OnPropertyChanged("Description");
            OnPropertyChanged("Status");
        }

        public SBAStoreItemProperty Title
        {
            get { return title; }
            private set { title = value; }
        }

        public SBAStoreItemProperty Description
        {
            get { return description; }
            private set { description = value; }
        }

        public SBAStoreItemProperty Status
        {
            get { return status; }
            private set { status = value; }
        }

        /// <summary>
        /// DateTime.MinValue when there is no display version, which puts the item last under
        /// SortByDate's descending order.
        /// </summary>
        public DateTime LastModified 
        { 
            get { 
                var version = GetDisplayVersion();
                return version == null ? DateTime.MinValue : version.SBADescriptor.DateModified; 
            } 
        }

        /// <summary>
        /// 0 when there is no display version or it has no share descriptor; this value feeds
        /// SortByPopularity and the install button's caption.
        /// </summary>
        public int DownloadCount
        {
            get {
                var version = GetDisplayVersion();
                if (version == null) 
                    return 0;
                if (version.SBADescriptor.ShareDescriptor == null)
                    return 0;
                return version.SBADescriptor.ShareDescriptor.DownloadCount; 
            } 
        }
       
        /// <summary>
        /// Checks run in priority order and the first match wins: no version gives NA, then
        /// downloading, download error, installed (HasUpdates or Installed), latest in use but not
        /// downloaded (NA), revoked, installing, and finally ReadyToDownload. A version that is
        /// both downloading and in error reports Downloading.
        /// </summary>
        public StoreItemState State
        {
            get
            {
                SBAVersion version = sbaVersion;

                if (version == null)
                {
                    return StoreItemState.NA;
                }

                if (version.IsDownloading)
                {
                    return StoreItemState.Downloading;
                }

                if (version.IsDownloadingError)
                {
                    return StoreItemState.Error;
                }

                if (this.IsInstalled)
                {
                    if (this.HasUpdates)
                    {
                        return StoreItemState.HasUpdates;
                    }
                    return StoreItemState.Installed;
                }
                else if (this.IsUnAvailable)
                {
                    return StoreItemState.NA;
                }
                else if (version.IsRevoked)
                {
                    return StoreItemState.Revoked;
                }
                else 
                {
                    if (version.IsInstalling)
                        return StoreItemState.Installing;

                    return StoreItemState.ReadyToDownload;
                }
            }
        }

        /// <summary>
        /// Button text for each state; NA and any unlisted state give "N/A".
        /// </summary>
        public string StateString
        {   
            get {
                switch (State)
                {
                    case StoreItemState.ReadyToDownload:
                        return "Add Script";
                    case StoreItemState.Installed:
                        return "Installed";
                    case StoreItemState.HasUpdates:
                        return "Update";
                    case StoreItemState.Downloading:
                        return "Downloading";
                    case StoreItemState.Error:
                        return "Error";
                    case StoreItemState.Revoked:
                        return "Revoked";
                    case StoreItemState.Installing:
                        return "Installing";
                    default:
                        return "N/A";
                }
            }
        }

        #region ISupportFilter

        /// <summary>
        /// Passes the request to the picked version; ignored when none is set.
        /// </summary>
        internal void SetSBADownloadRequest(SBACloudRequest request)
        {
            if (sbaVersion != null)
                sbaVersion.SetDownloadRequest(request);
        }
        /// <summary>
        /// A null or empty filter matches, as does an item without a version. Otherwise the
        /// lower-cased filter is looked for as a case-sensitive substring of each searchable
        /// string, so "Backup" matches "daily backup" but not "Daily Backup".
        /// </summary>
        public bool Satisfies(string filter)
        {
            var version = sbaVersion;

            if (version == null)
                return true;
         
            if (String.IsNullOrEmpty(filter))
                return true;

            filter = filter.ToLower();

            foreach(var s in version.SBADescriptor.GetSearchableStrings())
            {
                if (s.Contains(filter))
                    return true;
            }

            return false;
        }

        #endregion

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raised only from Invalidate.
        /// </summary>
        private void OnPropertyChanged(string prop)
        {
            if (this.PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(prop));
            }
        }
        #endregion

    }

    /// <summary>
    /// Grid cell value pairing an item with the field to show; the install cell casts its value to
    /// this type.
    /// </summary>
    public class SBAStoreItemProperty
    {
        SBAStoreItem container;
        public SBAStoreItemProperty(SBAStoreItem item, SBAStoreItemPropertyType prop)
        {
            Item = item;
            Property = prop;
        }
        public SBAStoreItem Item
        {
            get { return container; }
            private set { container = value; }
        }
        public SBAStoreItemPropertyType Property { get; private set; }
        /// <summary>
        /// Reads the display version's descriptor on each call, and Status renders as empty text.
        /// Any exception, such as from a missing version, or an unmatched property value returns
        /// the enum name instead.
        /// </summary>
        public override string ToString()
        {
            try
            {
                var version = Item.GetDisplayVersion();
                var descriptor = version.SBADescriptor;
                switch (Property)
                {
                    case SBAStoreItemPropertyType.Title:
                        return descriptor.Name;
                    case SBAStoreItemPropertyType.Description:
                        return descriptor.Description;
                    case SBAStoreItemPropertyType.Status:
                        return String.Empty;
                }
            }
            catch {}
            return Property.ToString();
        }

        /// <summary>
        /// Uses the picked version, not the display version. A descriptor with no image gets the
        /// built-in new or regular icon according to isNew, and an exception from GetImage returns
        /// null. Reading the descriptor happens outside the try, so a failure there is not caught.
        /// </summary>
        internal System.Drawing.Image GetValueImage(bool isNew)
        {
            var descriptor = Item.Version.SBADescriptor;
            try
            {
                var img = descriptor.GetImage();
                if (img == null)
                    img = (isNew) ? global::CalnoRix.Configuration.ConfigurationUIResources.sbaNew : global::CalnoRix.Configuration.ConfigurationUIResources.sba;
                return img;
            }
            catch {}
            return null;
        }
    }
}
