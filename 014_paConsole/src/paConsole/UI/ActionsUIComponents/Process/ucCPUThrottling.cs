/*
 * Keeps a slider and a numeric box showing the same CPU limit percentage and saves it as the
 * action's "cpulimit" property. Each ValueChanged handler copies its control's value to the other
 * control and to _labelValue, with supressAllEventHandler stopping that copy from re-entering the
 * first handler.
 */
using CalnoRix.ZalriVio.Instructions;
using System;
using System.Windows.Forms;

namespace paConsole.UI.ActionsUIComponents.Process
{
    public partial class ucCPUThrottling : UserControl, IActionUIComponent
    {
        /// <summary>
        /// Set only inside the two handlers while one control is being updated from the other.
        /// </summary>
        private bool supressAllEventHandler;
        /// <summary>
        /// Holds the value that SetProperties stores. It starts at the slider's designer value and
        /// then changes only through these handlers.
        /// </summary>
        private int _labelValue;
        private System.Drawing.Image _image;

        public ucCPUThrottling()
        {
            InitializeComponent();
            _labelValue = cpuSlider.Value;
        }

        private void cpuSlider_ValueChanged(object sender, EventArgs e)
        {
            if (supressAllEventHandler)
                return;
            
            try
            {
                supressAllEventHandler = true;
                cpuLimitInput.Value = cpuSlider.Value;
                _labelValue = cpuSlider.Value;
            }
            finally
            {
                supressAllEventHandler = false;
            }

        }

        private void cpuLimitInput_ValueChanged(object sender, EventArgs e)
        {
            if (supressAllEventHandler)
                return;
            
            try
            {

                supressAllEventHandler = true;
                cpuSlider.Value = cpuLimitInput.Value;
                _labelValue = cpuSlider.Value;
            }
            finally
            {
                supressAllEventHandler = false;
            }
        }

        private void _InitBuiltInActioComponentImage()
        {
            IInstructionImageProvider imageProvider = InstructionFactory.CreateFactory().ImageProvider;

            if (imageProvider.HasImage("9F3FD77F-2BCC-4651-BAC8-A11B455C9122"))
            {
                Image = imageProvider.GetInstructionImage("9F3FD77F-2BCC-4651-BAC8-A11B455C9122");
            }
        }

        public System.Drawing.Image Image
        {
            get { return _image; }
            set { _image = value; }
        }

        public void SetProperties(ActionConfig oActionConfig)
        {
            oActionConfig.SetProperty("cpulimit", this._labelValue);
        }

        public bool ValidateProperties(ActionConfig oActionConfig)
        {
            // Nothing is checked here; the numeric box's designer range of 0 to 100 is the only
            // limit shown.
            return true;
        }

        public void InitFormPropertyBag(InitActionUIArgs args)
        {
            _InitBuiltInActioComponentImage();
            
            ActionProperty actionPropertyValue;

           // Only the slider is set; when the value differs, its ValueChanged handler updates the
           // numeric box and _labelValue. A missing "cpulimit" keeps the designer value of 100.
           if (args.PropertyBag.TryGetValue("cpulimit", out actionPropertyValue))
            {
                this.cpuSlider.Value = Convert.ToInt32(actionPropertyValue.GetValue());
            }
        }
    }
}
