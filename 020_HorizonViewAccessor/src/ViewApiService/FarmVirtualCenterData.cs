namespace HorizonViewAccessor.ViewApiService {
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public class FarmVirtualCenterData : DynamicData {
        
        private VirtualCenterId virtualCenterField;
        
        private string parentVmPathField;
        
        private string snapshotPathField;
        
        private string parentVmMoidField;
        
        private string snapshotMoidField;
        
        private string pendingImageParentVmPathField;
        
        private string pendingImageSnapshotPathField;
        
        private string pendingImageParentVmMoidField;
        
        private string pendingImageSnapshotMoidField;
        
        private ImageManagementStreamId imageManagementStreamField;
        
        private ImageManagementTagId imageManagementTagField;
        
        private ImageManagementStreamId pendingImageManagementStreamField;
        
        private ImageManagementTagId pendingImageManagementTagField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public VirtualCenterId virtualCenter {
            get {
                return this.virtualCenterField;
            }
            set {
                this.virtualCenterField = value;
                this.RaisePropertyChanged("virtualCenter");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string parentVmPath {
            get {
                return this.parentVmPathField;
            }
            set {
                this.parentVmPathField = value;
                this.RaisePropertyChanged("parentVmPath");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string snapshotPath {
            get {
                return this.snapshotPathField;
            }
            set {
                this.snapshotPathField = value;
                this.RaisePropertyChanged("snapshotPath");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string parentVmMoid {
            get {
                return this.parentVmMoidField;
            }
            set {
                this.parentVmMoidField = value;
                this.RaisePropertyChanged("parentVmMoid");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public string snapshotMoid {
            get {
                return this.snapshotMoidField;
            }
            set {
                this.snapshotMoidField = value;
                this.RaisePropertyChanged("snapshotMoid");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public string pendingImageParentVmPath {
            get {
                return this.pendingImageParentVmPathField;
            }
            set {
                this.pendingImageParentVmPathField = value;
                this.RaisePropertyChanged("pendingImageParentVmPath");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public string pendingImageSnapshotPath {
            get {
                return this.pendingImageSnapshotPathField;
            }
            set {
                this.pendingImageSnapshotPathField = value;
                this.RaisePropertyChanged("pendingImageSnapshotPath");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=7)]
        public string pendingImageParentVmMoid {
            get {
                return this.pendingImageParentVmMoidField;
            }
            set {
                this.pendingImageParentVmMoidField = value;
                this.RaisePropertyChanged("pendingImageParentVmMoid");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=8)]
        public string pendingImageSnapshotMoid {
            get {
                return this.pendingImageSnapshotMoidField;
            }
            set {
                this.pendingImageSnapshotMoidField = value;
                this.RaisePropertyChanged("pendingImageSnapshotMoid");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=9)]
        public ImageManagementStreamId imageManagementStream {
            get {
                return this.imageManagementStreamField;
            }
            set {
                this.imageManagementStreamField = value;
                this.RaisePropertyChanged("imageManagementStream");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=10)]
        public ImageManagementTagId imageManagementTag {
            get {
                return this.imageManagementTagField;
            }
            set {
                this.imageManagementTagField = value;
                this.RaisePropertyChanged("imageManagementTag");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=11)]
        public ImageManagementStreamId pendingImageManagementStream {
            get {
                return this.pendingImageManagementStreamField;
            }
            set {
                this.pendingImageManagementStreamField = value;
                this.RaisePropertyChanged("pendingImageManagementStream");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=12)]
        public ImageManagementTagId pendingImageManagementTag {
            get {
                return this.pendingImageManagementTagField;
            }
            set {
                this.pendingImageManagementTagField = value;
                this.RaisePropertyChanged("pendingImageManagementTag");
            }
        }
    }
}
