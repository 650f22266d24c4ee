namespace HorizonViewAccessor.ViewApiService
{
    using System.Xml.Serialization;
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public class RemoteAssistantTicketInfo : DynamicData
    {
        
        private string ticketField;
        
        /// <remarks/>
        [XmlElement(Order=0)]
            public string ticket
            {
                get
                {
                    return this.ticketField;
                }
                set
                {
                    this.ticketField = value;
                    this.RaisePropertyChanged("ticket");
                }
            }
        }
    }
