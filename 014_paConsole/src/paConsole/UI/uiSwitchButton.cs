/*
 * Extends a DotNetBar switch so a click on its knob flips Value: mouse-down records the press
 * point only when it lands on the knob, and mouse-up toggles if the release is within 3 pixels
 * horizontally.
 */
using System.Windows.Forms;
using System.Drawing;
using DevComponents.DotNetBar.Controls;

namespace paConsole.UI
{
    /// <summary>
    /// Holds the checked value before and after a switch change.
    /// </summary>
    public class SwitchChangeEventArgs : System.EventArgs
    {
        bool newCheckedValue;
        bool oldCheckedValue;

        public SwitchChangeEventArgs()
        {

        }

        public bool NewCheckedValue
        {
            get { return newCheckedValue; }
            set { newCheckedValue = value; }
        }
        public bool OldCheckedValue
        {
            get { return oldCheckedValue; }
            set { oldCheckedValue = value; }
        }
    }

    public class sxSwitchButton : SwitchButton
    {
        Point point;

		public sxSwitchButton()
		{

		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);

			int LOffset = 0;
			int ROffset = SwitchWidth;

			// When on, the knob sits at the right edge, so Width 60 and SwitchWidth 20 give 40 to
			// 60.
			if (this.Value)
			{
				LOffset = this.Width - SwitchWidth;
				ROffset = this.Width;
			}

			if (e.X < LOffset || e.X > ROffset)
			{
				point = Point.Empty;
				return;
			}
			point = e.Location;
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);

			// A horizontal move over 3 pixels is treated as a drag, so Value is left as it is.
			if (System.Math.Abs(e.X - point.X) > 3)
			{
				point = Point.Empty;
				return;
			}
			point = Point.Empty;

			this.Value = !this.Value;
		}
	}
}
