/*
 * Lazily creates one process-wide image list of eleven menu icons and hands it out through
 * Instance(), so every RSMenuItem indexes the same images. The order of the Add calls fixes each
 * icon's index, so inserting or reordering entries changes which icon an existing index shows.
 */
using DevComponents.DotNetBar;
using CalnoRix.ZalriVio.Analytic;
using System.Windows.Forms;

namespace paConsole.UI.Common
{
    class SharedMenuImages
    {
        private static SharedMenuImages _instance = null;

        /// <summary>
        /// The constructor is private, so only Instance() can build the object. The list is filled
        /// once, in index order 0 to 10 as the trailing comments mark.
        /// </summary>
        private SharedMenuImages()
        {
            sharedImageList = new System.Windows.Forms.ImageList();
            sharedImageList.Images.Add(global::paConsole.UI.Properties.Resources.folder16);         //0
            sharedImageList.Images.Add(global::paConsole.UI.Properties.Resources.folder_blue_16);    //1
            sharedImageList.Images.Add(global::paConsole.UI.Properties.Resources.Action_16);         //2
            sharedImageList.Images.Add(global::paConsole.UI.Properties.Resources.Monitor_File_system_16);    //3
            sharedImageList.Images.Add(global::paConsole.UI.Properties.Resources.Restart_Agent16);          //4
            sharedImageList.Images.Add(global::paConsole.UI.Properties.Resources.hypervisor_folder16);          //5
            sharedImageList.Images.Add(global::paConsole.UI.Properties.Resources.Monitor_services_16);          //6
            sharedImageList.Images.Add(global::paConsole.UI.Properties.Resources.UninstallAgent_16);         //7
            sharedImageList.Images.Add(global::paConsole.UI.Properties.Resources.Refresh_16);         //8
            sharedImageList.Images.Add(global::paConsole.UI.Properties.Resources.Refresh_user_Policy_16);         //9
            sharedImageList.Images.Add(global::paConsole.UI.Properties.Resources.combo_arrow16);         //10
        }

        public static SharedMenuImages Instance()
        {
            // The first call builds the instance and later calls return that same object, so the
            // images are loaded only once.
            if (_instance == null)
            {
                _instance = new SharedMenuImages();
            }

            return _instance;
        }

        public System.Windows.Forms.ImageList sharedImageList { get; private set; }
    }
}
