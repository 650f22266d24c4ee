using System;
using System.Windows.Forms;
using DevComponents.DotNetBar.Controls;
using CalnoRix.ZalriVio.Client;

namespace paConsole.UI.StressSettings.AlertsSettings
{
	/// <summary>
	/// Custom usercontrol for the VERY high, High, Medium and Low threshold controls
	/// </summary>
	public partial class ucAlertThreshold : UserControl
	{
		private FolderStressLevelSettings _settings;

		#region Public Properties

		/// <summary>
		/// Gets or sets the name of the slider
		/// </summary>
		public string sText
		{
			get { return lblName.Text; }
			set { lblName.Text = value; }
		}
		/// <summary>
		/// Gets or sets the value of the slider
		/// </summary>
		public int Value
		{
			get { return slider1.Value; }
			// Goes through slider1_ValueChanged, so the label and listeners follow.
			set { this.slider1.Value = value; }
		}

		#endregion

		public ucAlertThreshold()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Maximum is set before Value so that a LoadValue above the previous maximum fits the new
		/// range. Setting Value can also raise SliderValueChanged during Init.
		/// </summary>
		public void  Init(FolderStressLevelSettings settings, int iMax)
		{
			_settings = settings;
			slider1.Maximum = iMax;
			slider1.Value = settings.LoadValue;
			// Set directly in case the value is unchanged and no ValueChanged arrives to replace
			// the "Current" placeholder.
			lblCurrent.Text = settings.LoadValue.ToString();
		}

		private void slider1_ValueChanged(object sender, EventArgs e)
		{
			lblCurrent.Text = slider1.Value.ToString();
			FireSliderValueChanged();
		}

		#region EventHandler

		/// <summary>
		/// Raised when slider value changed.
		/// </summary>
		public event EventHandler<SliderValueChangedEventArgs> SliderValueChanged;

		/// <summary>
		/// Fires the SliderValueChanged event.
		/// </summary>
		private void FireSliderValueChanged()
        {
			if (SliderValueChanged != null)
			{
				SliderValueChanged(this, new SliderValueChangedEventArgs { NewVal = this.slider1.Value });
			}
		}
		#endregion
	}
}
