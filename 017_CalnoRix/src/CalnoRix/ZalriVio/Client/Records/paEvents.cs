/*
 * Event argument classes derived from EventArgs that carry data about repository tree changes.
 * They cover a new root folder, a change of a given type to a child under a parent folder,
 * restored hypervisor view permission with a connectivity flag, committed RDP properties for a set
 * of records, and newly created volatile folders. Most are plain mutable holders. The two that
 * take sequences copy them into lists when they are constructed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CalnoRix.ConfigPluginPkg.ServerContracts;
using CalnoRix.Configuration;
using System.Collections;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Client.Records.DB;
using System.Windows.Forms;
using System.Collections.Concurrent;

namespace CalnoRix.ZalriVio.Client.Records
{
    public class RootFolderChangedEventArgs : System.EventArgs
    {
        private paFolderTree _oRootFolder;

        public RootFolderChangedEventArgs(paFolderTree oRootFolder)
        {
            RootFolder = oRootFolder;
        }


        public paFolderTree RootFolder { get => _oRootFolder; set => _oRootFolder = value; }
    }

    public class RepositoryChangedEventArgs : System.EventArgs
    {
        private paFolderRecord _Parent;
        private paRepositoryRecord _Child;
        private RepositoryItemChangeType _Action;
        private string _oldRecordName;

        /// <summary>
        /// The third parameter sets Action whatever change type is passed, despite its name.
        /// </summary>
        public RepositoryChangedEventArgs(paFolderRecord Parent, paRepositoryRecord Child, RepositoryItemChangeType add)
        {
            this.Parent = Parent;
            this.Child = Child;
            this.Action = add;
        }

        public paFolderRecord Parent
        {
            get
            {
                return this._Parent;
            }
            set
            {
                this._Parent = value;
            }
        }

        public paRepositoryRecord Child
        {
            get
            {
                return this._Child;
            }
            set
            {
                this._Child = value;
            }
        }

        public RepositoryItemChangeType Action
        {
            get
            {
                return this._Action;
            }
            set
            {
                this._Action = value;
            }
        }

        /// <summary>
        /// The constructor never sets this, so it stays null unless a caller assigns it afterward.
        /// </summary>
        public string OldRecordName
        {
            get
            {
                return this._oldRecordName;
            }
            set
            {
                this._oldRecordName = value;
            }
        }
    }

    public class HypervisorViewPermissionRestoredEventArgs : System.EventArgs
    {
        private paFolderRecord _Parent;
        private paRepositoryRecord _Child;
        private Boolean _connectivity;

        /// <summary>
        /// Connectivity is stored alongside the parent and child, and all three can still be
        /// changed after construction through their setters.
        /// </summary>
        public HypervisorViewPermissionRestoredEventArgs(paFolderRecord Parent, paRepositoryRecord Child, Boolean connectivity)
        {
            this.Parent = Parent;
            this.Child = Child;
            this.Connectivity = connectivity;

        }
        public paFolderRecord Parent
        {
            get
            {
                return this._Parent;
            }
            set
            {
                this._Parent = value;
            }
        }

        public paRepositoryRecord Child
        {
            get
            {
                return this._Child;
            }
            set
            {
                this._Child = value;
            }
        }

        public Boolean Connectivity
        {
            get
            {
                return this._connectivity;
            }
            set
            {
                this._connectivity = value;
            }
        }
    }

    public class RDPPropertiesCommitedEventArgs : System.EventArgs
    {

        /// <summary>
        /// The constructor does not set this, so it stays null until a caller assigns Properties.
        /// </summary>
        private RDPProperties _properties;
        private System.Collections.Generic.ICollection<paRepositoryRecord> _records;

        public RDPPropertiesCommitedEventArgs(IEnumerable<paRepositoryRecord> records)
        {
            // A null sequence leaves Records null. Otherwise the sequence is copied into a list,
            // so later changes to the caller's collection are not seen here. For example, a lazy
            // query is enumerated once, at this point.
            this._records = records?.ToList();
        }

        public RDPProperties Properties
        {
            get
            {
                return this._properties;
            }
            set
            {
                this._properties = value;
            }
        }

        public System.Collections.Generic.ICollection<paRepositoryRecord> Records
        {
            get
            {
                return this._records;
            }
            set
            {
                this._records = value;
            }
        }
    }

    public class VolatileFoldersCreatedArgs : EventArgs
    {
        readonly IReadOnlyCollection<paRepositoryRecord> _volatileFolders;

        public VolatileFoldersCreatedArgs(IEnumerable<paRepositoryRecord> volatileFolders)
        {
            // There is no null check here, so a null sequence makes ToList throw
            // ArgumentNullException. The list is a snapshot, and with no setter the collection
            // cannot be replaced afterward.
            _volatileFolders = volatileFolders.ToList();
        }

        public IReadOnlyCollection<paRepositoryRecord> VolatileFolders => this._volatileFolders;
    }
}
