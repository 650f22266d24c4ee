/*
 * Provides a ComboBox whose items are the SqlServerInfo entries returned by SqlServerInfo.Seek.
 * The constructor does not fill the list: Init must be called to load or reload it. Entries are
 * kept only once per server name.
 */
using System.Windows.Forms;
using System.ComponentModel;
using CalnoRix.DataBase;

namespace CalnoRix.Controls.Sql
{
    public class sxSqlServerCombo : ComboBox
    {
        private System.ComponentModel.IContainer components;

        public sxSqlServerCombo()
        {
        }

        public void Init()
        {
            string strName = string.Empty;
            // Clearing first means a repeated Init rebuilds the list from the latest Seek results.
            this.Items.Clear();
            // Seek runs before the try block, so an exception it throws reaches the caller, while
            // one thrown during the loop is swallowed and leaves the items added so far.
            SqlServerInfo[] sqlServers = SqlServerInfo.Seek();
            try
            {
                foreach (SqlServerInfo item in sqlServers )
                {
                    string strServerName = item.ServerName;
                    string strInstanceName = (item.InstanceName == string.Empty) ? string.Empty : @"\" + item.InstanceName;
                    strName = strServerName + strInstanceName;
                
                    bool bFound = false;
                    // The match is on ServerName alone, so a second instance on the same host is
                    // not added.
                    foreach(SqlServerInfo cbItem in this.Items)
                    {
                        if (cbItem.ServerName == item.ServerName)
                        {
                            bFound = true; 
                        }
                    }
                    if (!bFound)
                    {
                        this.Items.Add(item);
                    }
                }
            }
            catch
            {
            }

        }


        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
            
                // The constructor never calls InitializeComponent, so components can still be null
                // here.
                if(components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
            
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
    }
}
