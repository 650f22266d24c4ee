using DevComponents.DotNetBar;
using CalnoRix.ZalriVio.Client.Records;

namespace paConsole.UI
{
    /// <summary>
    /// Wrapper class for the RdpTabItem and the RDP ActiveX Control that this represents
    /// </summary>
    public class RdpTabItem : IRemovableItem
    {
        private TabItem _TabItem;
        private IRDPUserControl _RdpConnection;
        private paRepositoryRecord _Record;
        private bool _CancelRemoveEvent;
        private TabControl _otabcontrol;

        public RdpTabItem(TabControl tabControl)
        {
            _otabcontrol = tabControl;
        }

        /// <summary>
        /// The Tab which is associated with this RDP control
        /// </summary>
        public TabItem TabItem
        {
            get { return _TabItem; }
            set { _TabItem = value; }
        }

        /// <summary>
        /// The RDP control that is associated with the TabItem.
        /// </summary>
        public IRDPUserControl RDPConnection
        {
            get { return _RdpConnection; }
            set { _RdpConnection = value; }
        }

        /// <summary>
        /// The record that this RDP connection is connecting to.
        /// </summary>
        public paRepositoryRecord Record
        {
            get { return _Record; }
            set { _Record = value; }
        }

        /// <summary>
        /// Gets and sets the value indicating whether the 
        /// CloseTab should be called when this tab's Tag is removed
        /// </summary>
        public bool CancelRemoveEvent
        {
            get { return _CancelRemoveEvent; }
            set { _CancelRemoveEvent = value; }
        }

        /// <summary>
        /// Retrieves a key to use when keeping the a list of RdpTabs. 
        /// </summary>
        /// <returns>An int to use as a list key</returns>
        public int GetKey()
        {
            // Records without a record share key 0, so several such items collide in a list keyed
            // by this value.
            if (this.Record == null)
                return 0;

            // The key is the tab's hash code, so it changes if a different TabItem is assigned;
            // TabItem must be set whenever Record is set, otherwise this throws.
            return this.TabItem.GetHashCode();
        }


        /// <summary>
        /// Sets the text of the Tab and the Form if the Form is active.
        /// </summary>
        /// <param name="text">The text to set these controls to</param>
        public void SetControlText(string text)
        {
            this.TabItem.Text = text;

            // The form caption follows the tab text only in a separate window and only for the
            // selected tab; the main window's caption is left unchanged.
            if (!IsInMainWindow && this.TabItem.IsSelected)
                _otabcontrol.FindForm().Text = text;
        }

        /// <summary>
        /// Sets the visibility of the RDP control and makes the specified tab "selected".
        /// </summary>
        public void SelectRdpControl()
        {
            _otabcontrol.SelectedTab = this.TabItem;
        }

        /// <summary>
        /// Gets and sets the value to specify whether this is inside the main window.
        /// </summary>
        public bool IsInMainWindow { get; set; }

        public TabControl Owner
        {
            get { return _otabcontrol; }
        }

        /// <summary>
        /// Moves the item to another tab control, which later selections and caption updates will
        /// use.
        /// </summary>
        public void SetTabControl(TabControl tabControl)
        {
            _otabcontrol = tabControl;
        }

        public void RemoveItem()
        {

        }

    }
}
