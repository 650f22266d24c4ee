/*
 * Wraps a counter for display in a bound list. The constructor copies the counter's names and
 * explicit-settings flag and looks up its description in the schema, and the Image property turns
 * that flag into an information icon. Changes to the flag should go through SetExplicitValue,
 * which tells bindings that Image changed so a bound grid redraws the icon.
 * SelectedCounterInfoEventArgs carries a table and counter name pair as event arguments.
 */
using CalnoRix.CommonLIB;
using CommonResources = paConsole.UI.Properties.Resources;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.ZalriVio.Schema;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace paConsole.UI.StressSettings
{
    public class CounterDisplayInfo : INotifyPropertyChanged
    {
        private string _counterName;
        private string _displayName;
        private string _description;
        private bool _isExplicit;

        public CounterDisplayInfo(UICounterInfo counter)
        {
            CounterName = counter.CounterName;
            DisplayName = counter.DisplayName;
            IsExplicit = counter.HasExplicitSettings();

            // The schema is indexed by table name and counter name; when the lookup yields null,
            // Description stays null.
            ZalriVioFieldDescriptor schemaItem = ZalriVioSchemaFactory.Schema[counter.TableName, counter.CounterName];

            if (schemaItem != null)
            {
                Description = schemaItem.Description;
            }
        }

        public string CounterName { get => _counterName; set => _counterName = value; }

        public string DisplayName { get => _displayName; set => _displayName = value; }

        /// <summary>
        /// Derived, not stored: an explicit counter shows the information symbol, and any other
        /// counter shows no image.
        /// </summary>
        public Image Image
        {
            get
            {
                if (IsExplicit)
                {
                    return CommonResources.Symbol_Information;
                }
                else
                {
                    return null;
                }
            }
        }

        public string Description { get => _description; set => _description = value; }

        public bool IsExplicit { get => _isExplicit; set => _isExplicit = value; }

        /// <summary>
        /// Setting IsExplicit alone raises no event, so this method raises PropertyChanged under
        /// the name Image, the property a binding shows for the flag.
        /// </summary>
        public void SetExplicitValue(bool value)
        {
            IsExplicit = value;
            if(PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(Image)));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }

    /// <summary>
    /// Both names start null and are filled in through the setters by whoever raises the event.
    /// </summary>
    public class SelectedCounterInfoEventArgs : EventArgs
    {
        private string _tableName;
        private string _counterName;

        public SelectedCounterInfoEventArgs()
        {

        }

        public string TableName
        {
            get { return _tableName; }
            set { _tableName = value; }
        }

        public string CounterName
        {
            get { return _counterName; }
            set { _counterName = value; }
        }


    }
}
