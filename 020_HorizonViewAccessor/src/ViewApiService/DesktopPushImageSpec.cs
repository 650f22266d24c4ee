namespace HorizonViewAccessor.ViewApiService
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "urn:vdi")]
    public class DesktopPushImageSpec : DynamicData
    {

        private BaseImageVmId parentVmField;

        private BaseImageSnapshotId snapshotField;

        private DesktopPushImageSettings settingsField;

        [System.Xml.Serialization.XmlElementAttribute(Order = 0)]
        public BaseImageVmId parentVm
        {
            get
            {
                return this.parentVmField;
            }
            set
            {
                this.parentVmField = value;
                this.RaisePropertyChanged("parentVm");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 1)]
        public BaseImageSnapshotId snapshot
        {
            get
            {
                return this.snapshotField;
            }
            set
            {
                this.snapshotField = value;
                this.RaisePropertyChanged("snapshot");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 2)]
        public DesktopPushImageSettings settings
        {
            get
            {
                return this.settingsField;
            }
            set
            {
                this.settingsField = value;
                this.RaisePropertyChanged("settings");
            }
        }
    }
}
