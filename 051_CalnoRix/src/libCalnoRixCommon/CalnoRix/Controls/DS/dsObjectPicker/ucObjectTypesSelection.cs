/*
 * Shows one row per directory object type (Users, Machines, Groups, Containers, OUs, Other Types),
 * each a panel holding a checkbox, an icon and a label, and converts between those checkboxes and
 * an e_ADType flag value. The enabled flag set decides which rows can be toggled and, when hiding
 * is turned on, which rows are shown. The checked flag set decides the starting tick marks. Each
 * public setter stores its value and applies it to the controls at once. Reading eTypesChecked
 * rebuilds the flags from the live checkboxes, so it reports the user's clicks rather than the
 * stored value.
 */
using System.ComponentModel;  
using System.Windows.Forms;  
using DevComponents.DotNetBar.Controls;

namespace libCalnoRixCommon.CalnoRix.Controls.DS.dsObjectPicker  
{  
    public partial class ucObjectTypesSelection : UserControl  
    {  
        /// <summary>
        /// When true and not every type is enabled, rows for disabled types are hidden rather than
        /// only greyed out. SetVisibility reads it.
        /// </summary>
        private bool m_bHideDisabledTypes;  
        
        /// <summary>
        /// Flags of the types the user may toggle; each flag that is set enables the matching label
        /// and checkbox.
        /// </summary>
        private global::CalnoRix.DS.e_ADType m_eTypesEnabled;  
        /// <summary>
        /// Holds only the starting selection: clicks change the checkboxes, not this field.
        /// </summary>
        private global::CalnoRix.DS.e_ADType m_eTypesChecked;  
  
        public ucObjectTypesSelection()  
        {  
            // The enable and check passes run on the fields' default values. SetVisibility is not
            // called, so all six rows keep the visibility the designer gave them.
            InitializeComponent();  
  
            SetEnabledStates();  
            SetDefaultSelection();  
        }  
  
        public ucObjectTypesSelection(global::CalnoRix.DS.e_ADType eTypesEnabled, global::CalnoRix.DS.e_ADType eTypesSelected, bool bHideDisabledTypes)  
        {  
            // Must come first, because every Set method below writes to controls that
            // InitializeComponent creates.
            InitializeComponent();  
  
            // The fields are stored before the Set passes because those passes read them.
            this.m_eTypesEnabled = eTypesEnabled;  
            this.m_eTypesChecked = eTypesSelected;  
            this.m_bHideDisabledTypes = bHideDisabledTypes;  
  
            SetEnabledStates();  
            SetDefaultSelection();  
            SetVisibility();  
        }  
  
        private void SetVisibility()  
        {  
            // Hiding applies only when it is requested and the enabled set is not All; otherwise
            // every row is shown. Hidden rows drop out of the top-down flow panel, so the
            // remaining rows close up.
            if (m_bHideDisabledTypes && m_eTypesEnabled != global::CalnoRix.DS.e_ADType.All)  
            {  
                // A row stays visible only if all bits of its flag are in the enabled set. For
                // example, enabled = User | Group shows the Users and Groups rows and hides the
                // other four.
                pnlObjectTypeContainer.Visible = (eTypesEnabled & global::CalnoRix.DS.e_ADType.Container) == global::CalnoRix.DS.e_ADType.Container;  
                pnlObjectTypesComputers.Visible = (eTypesEnabled & global::CalnoRix.DS.e_ADType.Computer) == global::CalnoRix.DS.e_ADType.Computer;  
                pnlObjectTypesGroups.Visible = (eTypesEnabled & global::CalnoRix.DS.e_ADType.Group) == global::CalnoRix.DS.e_ADType.Group;  
                pnlObjectTypesOthers.Visible = (eTypesEnabled & global::CalnoRix.DS.e_ADType.Others) == global::CalnoRix.DS.e_ADType.Others;  
                pnlObjectTypesOU.Visible = (eTypesEnabled & global::CalnoRix.DS.e_ADType.OU) == global::CalnoRix.DS.e_ADType.OU;  
                pnlObjectTypeUsers.Visible = (eTypesEnabled & global::CalnoRix.DS.e_ADType.User) == global::CalnoRix.DS.e_ADType.User;  
            }  
            else  
            {  
                pnlObjectTypeContainer.Visible = true;  
                pnlObjectTypesComputers.Visible = true;  
                pnlObjectTypesGroups.Visible = true;  
                pnlObjectTypesOthers.Visible = true;  
                pnlObjectTypesOU.Visible = true;  
                pnlObjectTypeUsers.Visible = true;  
            }  
  
        }  
  
        private void SetEnabledStates()  
        {  
            // Each type's label and checkbox get the same test, while the icon is left enabled. A
            // disabled checkbox keeps whatever Checked value it already has.
            lblObjectTypeContainer.Enabled = (eTypesEnabled & global::CalnoRix.DS.e_ADType.Container) == global::CalnoRix.DS.e_ADType.Container;  
            chkObjectTypeContainer.Enabled = (eTypesEnabled & global::CalnoRix.DS.e_ADType.Container) == global::CalnoRix.DS.e_ADType.Container;  
  
            lblObjectTypesComputers.Enabled = (eTypesEnabled & global::CalnoRix.DS.e_ADType.Computer) == global::CalnoRix.DS.e_ADType.Computer;  
            chkObjectTypesComputer.Enabled = (eTypesEnabled & global::CalnoRix.DS.e_ADType.Computer) == global::CalnoRix.DS.e_ADType.Computer;  
  
            lblObjectTypesGroups.Enabled = (eTypesEnabled & global::CalnoRix.DS.e_ADType.Group) == global::CalnoRix.DS.e_ADType.Group;  
            chkObjectTypesGroups.Enabled = (eTypesEnabled & global::CalnoRix.DS.e_ADType.Group) == global::CalnoRix.DS.e_ADType.Group;  
  
            lblObjectTypesOUs.Enabled = (eTypesEnabled & global::CalnoRix.DS.e_ADType.OU) == global::CalnoRix.DS.e_ADType.OU;  
            chkObjectTypesOU.Enabled = (eTypesEnabled & global::CalnoRix.DS.e_ADType.OU) == global::CalnoRix.DS.e_ADType.OU;  
  
            lblObjectTypesUsers.Enabled = (eTypesEnabled & global::CalnoRix.DS.e_ADType.User) == global::CalnoRix.DS.e_ADType.User;  
            chkObjectTypeUsers.Enabled = (eTypesEnabled & global::CalnoRix.DS.e_ADType.User) == global::CalnoRix.DS.e_ADType.User;  
  
            lblObjectTypesOthers.Enabled = (eTypesEnabled & global::CalnoRix.DS.e_ADType.Others) == global::CalnoRix.DS.e_ADType.Others;  
            chkObjectTypesOthers.Enabled = (eTypesEnabled & global::CalnoRix.DS.e_ADType.Others) == global::CalnoRix.DS.e_ADType.Others;  
        }  
  
        private void SetDefaultSelection()  
        {  
            // Sets each checkbox from the flags without looking at the enabled set. A disabled
            // type can therefore start checked, and GetSelectedTypes will then include it.
            chkObjectTypeContainer.Checked = (m_eTypesChecked & global::CalnoRix.DS.e_ADType.Container) == global::CalnoRix.DS.e_ADType.Container;  
            chkObjectTypesComputer.Checked = (m_eTypesChecked & global::CalnoRix.DS.e_ADType.Computer) == global::CalnoRix.DS.e_ADType.Computer;  
            chkObjectTypesGroups.Checked = (m_eTypesChecked & global::CalnoRix.DS.e_ADType.Group) == global::CalnoRix.DS.e_ADType.Group;  
            chkObjectTypesOU.Checked = (m_eTypesChecked & global::CalnoRix.DS.e_ADType.OU) == global::CalnoRix.DS.e_ADType.OU;  
            chkObjectTypeUsers.Checked = (m_eTypesChecked & global::CalnoRix.DS.e_ADType.User) == global::CalnoRix.DS.e_ADType.User;  
            chkObjectTypesOthers.Checked = (m_eTypesChecked & global::CalnoRix.DS.e_ADType.Others) == global::CalnoRix.DS.e_ADType.Others;  
        }  
  
        private global::CalnoRix.DS.e_ADType GetSelectedTypes()  
        {  
            // Starts from None and ORs in one flag per ticked checkbox. For example, Users and OUs
            // ticked gives User | OU, and nothing ticked gives None.
            global::CalnoRix.DS.e_ADType eSelectedTypes = global::CalnoRix.DS.e_ADType.None;  
  
            if (chkObjectTypeContainer.Checked)  
            {  
                eSelectedTypes |= global::CalnoRix.DS.e_ADType.Container;  
            }  
            if (chkObjectTypesComputer.Checked)  
            {  
                eSelectedTypes |= global::CalnoRix.DS.e_ADType.Computer;  
            }  
            if (chkObjectTypesGroups.Checked)  
            {  
                eSelectedTypes |= global::CalnoRix.DS.e_ADType.Group;  
            }  
            if (chkObjectTypesOthers.Checked)  
            {  
                eSelectedTypes |= global::CalnoRix.DS.e_ADType.Others;  
            }  
            if (chkObjectTypesOU.Checked)  
            {  
                eSelectedTypes |= global::CalnoRix.DS.e_ADType.OU;  
            }  
            if (chkObjectTypeUsers.Checked)  
            {  
                eSelectedTypes |= global::CalnoRix.DS.e_ADType.User;  
            }  
  
            return eSelectedTypes;  
        }  
  
        public global::CalnoRix.DS.e_ADType eTypesEnabled  
        {  
            get  
            {  
                return this.m_eTypesEnabled;  
            }  
            set  
            {  
                this.m_eTypesEnabled = value;  
                // Only the enable states are refreshed here. Row visibility is recomputed only
                // when bHideDisabledTypes is set or by the three-argument constructor.
                SetEnabledStates();  
            }  
        }  
  
        public global::CalnoRix.DS.e_ADType eTypesChecked  
        {  
            get  
            {  
                // Reads the live checkboxes, so the result can differ from the value last
                // assigned.
                return GetSelectedTypes();  
            }  
            set  
            {  
                this.m_eTypesChecked = value;  
                SetDefaultSelection();  
            }  
        }

        // 添加属性以设置Border类型  
        public DevComponents.DotNetBar.eBorderType Border
        {
            // Forwards to the background panel's style, which the designer starts as a single
            // line.
            get { return this.pnlBKG.Style.Border; }
            set { this.pnlBKG.Style.Border = value; }
        }
        
        public bool bHideDisabledTypes  
        {  
            get  
            {  
                return this.m_bHideDisabledTypes;  
            }  
            set  
            {  
                this.m_bHideDisabledTypes = value;  
                // Reapplies visibility immediately, using the current enabled set.
                SetVisibility();  
            }  
        }  
    }  
}  
