/*
 * Builds a fixed table of fonts and colors for the login screens and exposes each entry through a
 * named property. The constructor fills DefaultStyles once, keyed by the static name strings.
 * Every style property reads that table through GetLabelStyle, so replacing an entry in
 * DefaultStyles changes what the matching property returns. LoginStyleManager reads DefaultStyles
 * directly to restyle the controls tagged with these names.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace paConsole.UI.LoginWizards
{
    /// <summary>
    /// ExpandableObjectConverter lets a property grid expand this object to show each style
    /// property.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class LoginStyle
    {
        #region  Private Members
        /// <summary>
        /// Maps a style name to its font and color. It is filled in the constructor and read both
        /// by the properties below and by LoginStyleManager, so a key missing here leaves a tagged
        /// control unstyled.
        /// </summary>
        public Dictionary<string, LoginStyleInfo> DefaultStyles;

        /// <summary>
        /// Palette shared by all instances; several styles reuse one color, such as LightGrey for
        /// information, checkbox and waiting text.
        /// </summary>
        static private Color DarkGrey = Color.FromArgb(51, 71, 91);
        static private Color LightGrey = Color.FromArgb(81, 126, 141);
        static private Color BlackColor = Color.FromArgb(33, 39, 53);
        static private Color AqumarineColor = Color.FromArgb(15, 179, 193);
        static private Color DarkOrange = Color.FromArgb(236, 103, 0);

        #endregion

        #region Styles

        /// <summary>
        /// These strings are the dictionary keys. Designer code passes the same text as literals,
        /// so changing a value here breaks the match and those controls keep their designer look.
        /// </summary>
        static public string HeaderLabel = "HeaderLabel";
        static public string UserInputLabel = "UserInputLabel";
        static public string InnerLinksLablel = "InnerLinksLablel";
        static public string AdditionalLinksLablel = "AdditionalLinksLablel";
        static public string WaitingLablel = "WaitingLablel";
        static public string CheckBox = "CheckBox";
        static public string InformationLabel = "InformationLabel";
        static public string ProgressControl = "ProgressControl";
        static public string InnerLinksLablelOnHover = "InnerLinksLablelOnHover";
        #endregion
        #region Properties

        /// <summary>
        /// Each style property returns the dictionary entry for its key, or null if that entry has
        /// been removed.
        /// </summary>
        public LoginStyleInfo HeaderLabelStyle
        {
            get
            {
                return GetLabelStyle(HeaderLabel);
            }
        }

        public LoginStyleInfo UserInputLabelStyle
        {
            get
            {
                return GetLabelStyle(UserInputLabel);
            }
        }

        public LoginStyleInfo InnerLinksLablelStyle
        {
            get
            {
                return GetLabelStyle(InnerLinksLablel);
            }
        }

        public LoginStyleInfo AdditionalLinksLablelStyle
        {
            get
            {
                return GetLabelStyle(AdditionalLinksLablel);
            }
        }

        public LoginStyleInfo WaitingLablelStyle
        {
            get
            {
                return GetLabelStyle(WaitingLablel);
            }
        }

        public LoginStyleInfo CheckBoxStyle
        {
            get
            {
                return GetLabelStyle(CheckBox);
            }
        }

        public LoginStyleInfo InformationLabelStyle
        {
            get
            {
                return GetLabelStyle(InformationLabel);
            }
        }

        public LoginStyleInfo ProgressControlStyle
        {
            get
            {
                return GetLabelStyle(ProgressControl);
            }
        }

        public LoginStyleInfo InnerLinksLablelOnHoverStyle
        {
            get
            {
                return GetLabelStyle(InnerLinksLablelOnHover);
            }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Creates fresh LoginStyleInfo and Font objects for each instance. Inner links and their
        /// hover state differ only by the underline, and the waiting and progress styles use Segoe
        /// UI instead of Corbel.
        /// </summary>
        public LoginStyle()
        {
            this.DefaultStyles = new Dictionary<string, LoginStyleInfo>();

            // Header label 
            this.DefaultStyles[HeaderLabel] = new LoginStyleInfo
            {
                Font = new Font("Corbel", 21, FontStyle.Regular, GraphicsUnit.Point, ((Byte)(177))),
                Color = DarkGrey
            };


            //User input/ Email label
            this.DefaultStyles[UserInputLabel] = new LoginStyleInfo
            {
                Font = new Font("Corbel", 13, FontStyle.Regular, GraphicsUnit.Point, ((Byte)(177))),
                Color = BlackColor
            };

            // Information label
            this.DefaultStyles[InformationLabel] = new LoginStyleInfo
            {
                Font = new Font("Corbel", 12, FontStyle.Regular, GraphicsUnit.Point, 0),
                Color = LightGrey
            };

            // Inner links label 
            this.DefaultStyles[InnerLinksLablel] = new LoginStyleInfo
            {
                Font = new Font("Corbel", 10, FontStyle.Underline, GraphicsUnit.Point, ((Byte)(177))),
                Color = AqumarineColor
            };

            // Inner links label on hover
            this.DefaultStyles[InnerLinksLablelOnHover] = new LoginStyleInfo
            {
                Font = new Font("Corbel", 10, FontStyle.Regular, GraphicsUnit.Point, ((Byte)(177))),
                Color = AqumarineColor
            };

            //Additional links label
            this.DefaultStyles[AdditionalLinksLablel] = new LoginStyleInfo
            {
                Font = new Font("Corbel", 10, FontStyle.Underline, GraphicsUnit.Point, ((Byte)(177))),
                Color = AqumarineColor
            };

            //Checkbox
            this.DefaultStyles[CheckBox] = new LoginStyleInfo
            {
                Font = new Font("Corbel", 10, FontStyle.Regular, GraphicsUnit.Point, ((Byte)(177))),
                Color = LightGrey
            };

            //Waiting label
            this.DefaultStyles[WaitingLablel] = new LoginStyleInfo
            {
                Font = new Font("Segoe UI", 9, FontStyle.Regular, GraphicsUnit.Point, ((Byte)(0))),
                Color = LightGrey
            };

            // Progress style; LoginStyleManager also applies its color as ProgressColor when the
            // tagged control is a CircularProgress.
            this.DefaultStyles[ProgressControl] = new LoginStyleInfo
            {
                Font = new Font("Segoe UI", 12, FontStyle.Regular, GraphicsUnit.Point,  ((Byte)(0))),
                Color = DarkOrange
            };
        }
        #endregion
        /// <summary>
        /// Returns null for a null or empty key, and also when the key is absent, because
        /// TryGetValue leaves the out value null on a miss.
        /// </summary>
        private LoginStyleInfo GetLabelStyle(string key)
        {
            if (String.IsNullOrEmpty(key))
                return null;
            LoginStyleInfo style;
            DefaultStyles.TryGetValue(key, out style);
            return style;
        }
    }
}
