/*
 * Holds an alert address for data binding, built from an AlertItem or a plain string, and raises
 * PropertyChanged when the address is set to a new value.
 */
using System.ComponentModel;
using Common;
using log4net;
using CalnoRix.ZalriVio.Client;

namespace paConsole.UI.StressSettings.AlertsSettings
{
	public	class BindedAlertItem:INotifyPropertyChanged
	{
		private string _adress;
		public BindedAlertItem(AlertItem item)
		{
			_adress = item.AlertAdress;
		}

		public BindedAlertItem(string adress)
		{
			_adress = adress;
		}

		public string Adress
		{
			get { return _adress; }
			set
			{
				// The comparison ignores case, so setting "A@x" over "a@x" keeps the old text and
				// raises no event.
				if (string.Compare(value, _adress, true) == 0) return;
				_adress = value;
				if (PropertyChanged != null)
				{
					PropertyChanged(this, new PropertyChangedEventArgs("Adress"));
				}
			}
		}


		public event PropertyChangedEventHandler PropertyChanged;
	}
}
