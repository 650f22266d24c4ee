/*
 * A plain panel whose iSpacing property sets equal padding on all four sides, 3 pixels by default.
 */
using System.Windows.Forms;

namespace CalnoRix.Controls
{
    public class sxSpacingFrame: Panel
    {
        public sxSpacingFrame()
        {
            this.iSpacing = 3;
        }

        public int iSpacing
        {
            get 
            {
                // Padding.All returns -1 when the four sides differ.
                return Padding.All;
            }

            set
            {
                Padding = new Padding(value);
            }
        }

    }
}
