using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;
using System.ServiceModel;

namespace HorizonViewAccessor.ViewApiService {

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "urn:vdi")]
    public class MachineDeleteSpec : DynamicData {
        private bool deleteFromDiskField;

        private bool deleteFromDiskFieldSpecified;

        private bool archivePersistentDiskField;

        private bool archivePersistentDiskFieldSpecified;

        private DatastorePathId archiveDatastorePathField;

        private bool allowDeleteFromMultiDesktopsField;

        private bool allowDeleteFromMultiDesktopsFieldSpecified;

        private bool forceLogoffSessionField;

        private bool forceLogoffSessionFieldSpecified;

        public MachineDeleteSpec() { }

        [System.Xml.Serialization.XmlElementAttribute(Order = 0)]
        public bool deleteFromDisk {
            get {
                return this.deleteFromDiskField;
            }
            set {
                this.deleteFromDiskField = value;
                this.RaisePropertyChanged("deleteFromDisk");
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool deleteFromDiskSpecified {
            get {
                return this.deleteFromDiskFieldSpecified;
            }
            set {
                this.deleteFromDiskFieldSpecified = value;
                this.RaisePropertyChanged("deleteFromDiskSpecified");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 1)]
        public bool archivePersistentDisk {
            get {
                return this.archivePersistentDiskField;
            }
            set {
                this.archivePersistentDiskField = value;
                this.RaisePropertyChanged("archivePersistentDisk");
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool archivePersistentDiskSpecified {
            get {
                return this.archivePersistentDiskFieldSpecified;
            }
            set {
                this.archivePersistentDiskFieldSpecified = value;
                this.RaisePropertyChanged("archivePersistentDiskSpecified");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 2)]
        public DatastorePathId archiveDatastorePath {
            get {
                return this.archiveDatastorePathField;
            }
            set {
                this.archiveDatastorePathField = value;
                this.RaisePropertyChanged("archiveDatastorePath");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 3)]
        public bool allowDeleteFromMultiDesktops {
            get {
                return this.allowDeleteFromMultiDesktopsField;
            }
            set {
                this.allowDeleteFromMultiDesktopsField = value;
                this.RaisePropertyChanged("allowDeleteFromMultiDesktops");
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool allowDeleteFromMultiDesktopsSpecified {
            get {
                return this.allowDeleteFromMultiDesktopsFieldSpecified;
            }
            set {
                this.allowDeleteFromMultiDesktopsFieldSpecified = value;
                this.RaisePropertyChanged("allowDeleteFromMultiDesktopsSpecified");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 4)]
        public bool forceLogoffSession {
            get {
                return this.forceLogoffSessionField;
            }
            set {
                this.forceLogoffSessionField = value;
                this.RaisePropertyChanged("forceLogoffSession");
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool forceLogoffSessionSpecified {
            get {
                return this.forceLogoffSessionFieldSpecified;
            }
            set {
                this.forceLogoffSessionFieldSpecified = value;
                this.RaisePropertyChanged("forceLogoffSessionSpecified");
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "urn:vdi")]
    public class FarmImageManagementMaintenanceSettings : DynamicData {
        private ImageManagementStreamId imageManagementStreamField;

        private ImageManagementTagId imageManagementTagField;

        public FarmImageManagementMaintenanceSettings() { }

        [System.Xml.Serialization.XmlElementAttribute(Order = 0)]
        public ImageManagementStreamId imageManagementStream {
            get {
                return this.imageManagementStreamField;
            }
            set {
                this.imageManagementStreamField = value;
                this.RaisePropertyChanged("imageManagementStream");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 1)]
        public ImageManagementTagId imageManagementTag {
            get {
                return this.imageManagementTagField;
            }
            set {
                this.imageManagementTagField = value;
                this.RaisePropertyChanged("imageManagementTag");
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "urn:vdi")]
    public class FarmImageMaintenanceSettings : DynamicData {
        private BaseImageVmId parentVmField;

        private BaseImageSnapshotId snapshotField;

        public FarmImageMaintenanceSettings() { }

        [System.Xml.Serialization.XmlElementAttribute(Order = 0)]
        public BaseImageVmId parentVm {
            get {
                return this.parentVmField;
            }
            set {
                this.parentVmField = value;
                this.RaisePropertyChanged("parentVm");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 1)]
        public BaseImageSnapshotId snapshot {
            get {
                return this.snapshotField;
            }
            set {
                this.snapshotField = value;
                this.RaisePropertyChanged("snapshot");
            }
        }
    }
}
