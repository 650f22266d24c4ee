namespace HorizonViewAccessor.ViewApiService
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "urn:vdi")]
    public class DesktopImageManagementPushImageSpec : DynamicData
    {

        private ImageManagementStreamId imageManagementStreamField;

        private ImageManagementTagId imageManagementTagField;

        private DesktopPushImageSettings settingsField;

        [System.Xml.Serialization.XmlElementAttribute(Order = 0)]
        public ImageManagementStreamId imageManagementStream
        {
            get
            {
                return this.imageManagementStreamField;
            }
            set
            {
                this.imageManagementStreamField = value;
                this.RaisePropertyChanged("imageManagementStream");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 1)]
        public ImageManagementTagId imageManagementTag
        {
            get
            {
                return this.imageManagementTagField;
            }
            set
            {
                this.imageManagementTagField = value;
                this.RaisePropertyChanged("imageManagementTag");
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
