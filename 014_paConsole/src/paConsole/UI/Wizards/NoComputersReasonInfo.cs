/*
 * Holds one survey reason for the no-computers form: its enum value, the text shown, the checkbox
 * it is bound to and its on-screen position, which the form fills in and later reads back.
 */
using System.Windows.Forms;
using UserManagement.DataContracts;

namespace paConsole.UI.Wizards
{
    public class NoComputersReasonInfo
    {
        public ReasonsForNoComputers ReasonsForNoComputers
        {
            get;set;
        }
        private string _displayText;
        private CheckBox _cbReason;
        private int _displayOrder;

        public string DisplayText
        {
            get
            {
                return _displayText;
            }
            set
            {
                _displayText = value;
            }
        }

        public CheckBox cbReason
        {
            get
            {
                return _cbReason;
            }
            set
            {
                _cbReason = value;
            }
        }

	    /// <summary>
	    /// Zero-based slot on screen; the own-reason entry always gets 4 so it sorts last.
	    /// </summary>
	    public int DisplayOrder
	    {
		    get
		    {
			    return _displayOrder;
		    }
		    set
		    {
			    _displayOrder = value;
		    }
	    }
    }
}
