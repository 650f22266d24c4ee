using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace HorizonViewAccessor.ViewApiService
{
    /// <summary>
    /// Base of the View API data objects: raises PropertyChanged for the setters of the classes
    /// derived from it.
    /// </summary>
    [GeneratedCode("System.Xml", "4.7.2612.0")]
    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "urn:vdi")]
    public abstract class DynamicData : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            var propertyChanged = PropertyChanged;
            if (propertyChanged != null)
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
