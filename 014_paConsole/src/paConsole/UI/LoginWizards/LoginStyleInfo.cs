/*
 * Holds one font and color pair for the login style tables.
 */
using System.ComponentModel;
using System.Drawing;
using System.Text;

namespace paConsole.UI.LoginWizards
{
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class LoginStyleInfo
    {
        public LoginStyleInfo()
        {
        }

        public Font Font
        {
            get;
            set;
        }

        public Color Color
        {
            get;
            set;
        }

        /// <summary>
        /// For a color built as FromArgb(51, 71, 91), this gives "Color: ff33475b, Font: ..."
        /// because Color.Name returns the hex ARGB value for an unnamed color.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("Color: ").Append(this.Color.Name).Append(", Font: ").AppendFormat("{0}", this.Font);
            return sb.ToString();
        }
    }
}
