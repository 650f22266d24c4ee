/*
 * Makes a DateTimePicker able to show no date, with DateTime.MinValue standing for that state.
 * Setting it blanks the display with a one-space custom format and remembers the previous format.
 * The getter reports MinValue while blank. The control starts blank, fills in the current time
 * when entered while enabled, shows a real value again when the drop-down closes, and goes blank
 * on the Delete key.
 */
using System;
using System.Windows.Forms;
namespace CalnoRix.Controls.Schedule.SubControls
{
    public class ucNullableDateTimePicker:System.Windows.Forms.DateTimePicker
    {
        private string savedCustomFormat;
        /// <summary>
        /// True while the picker shows no date; base.Value still holds the last real value, which
        /// the getter hides.
        /// </summary>
        private bool isNull;
        private System.Windows.Forms.DateTimePickerFormat savedFormat = System.Windows.Forms.DateTimePickerFormat.Long;

        public ucNullableDateTimePicker()
        {
            Value = System.DateTime.MinValue;
            this.Enter +=new EventHandler(OnPickerEnter);
        }

        void OnPickerEnter(object sender, EventArgs e)
        {
            if (this.Enabled)
                if(Value==DateTime.MinValue)
                    Value = DateTime.Now;
        }
        public new DateTime Value
        {
            get => isNull?DateTime.MinValue:base.Value;
            set
            {
                if (value == DateTime.MinValue)
                {
                    // Saving only on the first change to blank keeps a second clear from
                    // overwriting the saved format with the blank one.
                    if (!isNull)
                    {
                        savedFormat = Format;
                        savedCustomFormat = CustomFormat;
                        isNull = true;
                    }

                    Format = DateTimePickerFormat.Custom;
                    CustomFormat = " ";
                }
                else
                {
                    if (isNull)
                    {
                        Format = savedFormat;
                        CustomFormat = savedCustomFormat;
                        isNull = false;
                    }
                    base.Value = value;
                }
            }
        }
        protected override void OnCloseUp(EventArgs eventargs)
        {

            // The display comes back only if no mouse button is down as the drop-down closes; the
            // getter then returns whatever base.Value holds.
            if (Control.MouseButtons == MouseButtons.None)
            {
                if (isNull)
                {
                    Format = savedFormat;
                    CustomFormat = savedCustomFormat;
                    isNull = false;
                }
            }
            base.OnCloseUp(eventargs);
        }
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyCode == Keys.Delete)
                Value = DateTime.MinValue;
        }


    }

}
