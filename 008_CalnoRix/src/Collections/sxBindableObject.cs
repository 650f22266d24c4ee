using System.ComponentModel;

namespace CalnoRix.Collections
{
    /// <summary>
    /// Base of objects shown through data binding: raises PropertyChanged for the property named.
    /// </summary>
    public class sxBindableObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void FirePropertyChanged(string sPropertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(sPropertyName));
        }
    }
}
