/*
 * Lets the user type a search term in a small tool window and then confirm or cancel. Search
 * stores the text in SearchTerm and closes with OK. Cancel closes with Cancel, and SearchTerm
 * stays null on a fresh form. Ctrl+S and Ctrl+C are caught before the focused text box sees them
 * and act as the two buttons.
 */
using System;
using DevComponents.DotNetBar.Metro;
using System.Windows.Forms;

namespace CalnoRix.InstalledSoftwareControllerUI.Dialogs
{
    public partial class SearchForm : MetroForm
    {
        private string _searchTerm;

        public string SearchTerm
        {
            get { return _searchTerm; }
            private set { _searchTerm = value; }
        }

        public SearchForm()
        {
            InitializeComponent();
            this.searchTermText.Focus();
        }

        private void searchBtn_Click(object sender, EventArgs e)
        {
            SearchTerm = searchTermText.Text;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void cancelBtn_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Returning true marks the key as handled, so Ctrl+C here closes the dialog instead of
            // copying text from the box.
            if (keyData == (Keys.S | Keys.Control))
            {
                searchBtn_Click(null, null);
                return true;
            }
            if (keyData == (Keys.C | Keys.Control))
            {
                cancelBtn_Click(null, null);
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }
    }
}
