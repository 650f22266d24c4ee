/*
 * Builds one ImageList of eleven project icons on first use and hands the same list to every
 * caller, so every style using it shares one set of image indexes.
 */
using System.Windows.Forms;

namespace paConsole.UI.ElvaVelMonitor
{
    internal class SharedImageList
    {
        private readonly ImageList _imageList;
        private static SharedImageList _instance;

        #region CTor
        /// <summary>
        /// The order of the Add calls fixes each icon's index, from 0 for folder16 to 10 for
        /// combo_arrow16, and inserting or reordering icons shifts every ImageIndex already in use.
        /// </summary>
        private SharedImageList()
        {
            _imageList = new ImageList();
            sharedImageList.Images.Add( Properties.Resources.folder16 );
            sharedImageList.Images.Add( Properties.Resources.folder_blue_16 );
            sharedImageList.Images.Add( Properties.Resources.Action_16 );
            sharedImageList.Images.Add( Properties.Resources.Monitor_File_system_16 );
            sharedImageList.Images.Add( Properties.Resources.Restart_Agent16 );
            sharedImageList.Images.Add( Properties.Resources.hypervisor_folder16 );
            sharedImageList.Images.Add( Properties.Resources.Monitor_services_16 );
            sharedImageList.Images.Add( Properties.Resources.UninstallAgent_16 );
            sharedImageList.Images.Add( Properties.Resources.Refresh_16 );
            sharedImageList.Images.Add( Properties.Resources.Refresh_user_Policy_16 );
            sharedImageList.Images.Add( Properties.Resources.combo_arrow16 );
        }
        #endregion

        /// <summary>
        /// Creates the instance on the first call and returns that same instance on every later
        /// call.
        /// </summary>
        public static SharedImageList Instance()
        {
            return _instance ?? ( _instance = new SharedImageList() );
        }

        public ImageList sharedImageList => _imageList;
    }
}
