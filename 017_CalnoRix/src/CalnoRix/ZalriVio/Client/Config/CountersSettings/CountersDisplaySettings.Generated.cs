/*
 * Holds the display options for counters (graph on or off, graph slot in seconds, number format
 * and text font) and maps them to XML elements. The Font itself is excluded from XML. Its family
 * name and size are saved and restored through two proxy properties, each of which rebuilds the
 * Font while keeping the other half.
 */
namespace CalnoRix.ZalriVio.Client.Config.CountersSettings
{
    using CalnoRix.Configuration;
    using System.Xml;
    using System.Xml.Serialization;
    using System.Linq;
    using System.ComponentModel;

    #region CountersDisplaySettings class

    /// <summary>
    /// CountersDisplaySettings class that holds and load CountersDisplaySettings from config file
    /// </summary>
    public class CountersDisplaySettings
    {
        private bool _bShowGraph;

        private int _iGraphSlotInSeconds;

        private string _sNumberFormat;
        private System.Drawing.Font _oTextFont;

        public CountersDisplaySettings()
        {
            // This must exist before any proxy setter runs: sFontFamilyName reads the current size
            // and sFontSize reads the current family, so a null font would make either setter
            // throw during deserialization.
            this.oTextFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
        }

        [System.Xml.Serialization.XmlElement("ShowGraph")]
        [CalnoRix.Configuration.ConfigAttribute()]
        public bool bShowGraph
        {
            get
            {
                return this._bShowGraph;
            }
            set
            {
                this._bShowGraph = value;
            }
        }

        [System.Xml.Serialization.XmlElement("GraphSlotInSeconds")]
        [CalnoRix.Configuration.ConfigAttribute()]
        public int iGraphSlotInSeconds
        {
            get
            {
                return this._iGraphSlotInSeconds;
            }
            set
            {
                this._iGraphSlotInSeconds = value;
            }
        }

        [CalnoRix.Configuration.ConfigAttribute()]
        [System.Xml.Serialization.XmlElement("NumberFormat")]
        public string sNumberFormat
        {
            get
            {
                return this._sNumberFormat;
            }
            set
            {
                this._sNumberFormat = value;
            }
        }

        [System.Xml.Serialization.XmlIgnore()]
        public System.Drawing.Font oTextFont
        {
            get
            {
                return this._oTextFont;
            }
            set
            {
                this._oTextFont = value;
            }
        }

        [CalnoRix.Configuration.ConfigAttribute()]
        [System.ComponentModel.Browsable(false)]
        [System.Xml.Serialization.XmlElement("FontName")]
        public string sFontFamilyName
        {
            get
            {
                return this.oTextFont.FontFamily.Name;
            }
            set
            {
                // Builds a new Font from the named family and the current size; for example,
                // setting "Arial" on the 8.25-point default gives Arial at 8.25. A family name
                // that is not installed makes FontFamily throw ArgumentException.
                this.oTextFont = new System.Drawing.Font(new System.Drawing.FontFamily(value), this.oTextFont.Size);
            }
        }

        [CalnoRix.Configuration.ConfigAttribute()]
        [System.Xml.Serialization.XmlElement("FontSize")]
        [System.ComponentModel.Browsable(false)]
        public float sFontSize
        {
            get
            {
                return this.oTextFont.Size;
            }
            set
            {
                // Keeps the current family and replaces only the size, so FontName and FontSize
                // give the same result whichever is deserialized first.
                this.oTextFont = new System.Drawing.Font(this.oTextFont.FontFamily, value);
            }
        }

        public static CountersDisplaySettings Default
        {
            get
            {
                // The font is left at the constructor's 8.25-point default. "#0.##" shows at least
                // one integer digit and at most two decimals, so 3.14159 displays as 3.14 and 2
                // displays as 2.
                return new CountersDisplaySettings
                {
                    bShowGraph = true,
                    iGraphSlotInSeconds = 3,
                    sNumberFormat = "#0.##",
                };
            }
        }
    }
    #endregion CountersDisplaySettings class
}
