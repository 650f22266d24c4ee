/*
 * Builds one shared WinForms ImageList of eleven resource icons and hands it out through a lazily
 * created single instance, so every caller gets the same list.
 */
using paConsole.UI.Properties;

namespace GarmeRo
{
    internal class GlobalVariable
    {

        private readonly System.Windows.Forms.ImageList _sharedImageList;

        private static GlobalVariable _instance;

        private GlobalVariable()
        {
            this._sharedImageList = new System.Windows.Forms.ImageList();
            // Images are added without keys, so each one is reached by its index; the order of
            // these calls fixes those indices, starting at 0 for folder16.
            this.sharedImageList.Images.Add(Resources.folder16);
            this.sharedImageList.Images.Add(Resources.folder_blue_16);
            this.sharedImageList.Images.Add(Resources.Action_16);
            this.sharedImageList.Images.Add(Resources.Monitor_File_system_16);
            this.sharedImageList.Images.Add(Resources.Restart_Agent16);
            this.sharedImageList.Images.Add(Resources.hypervisor_folder16);
            this.sharedImageList.Images.Add(Resources.Monitor_services_16);
            this.sharedImageList.Images.Add(Resources.UninstallAgent_16);
            this.sharedImageList.Images.Add(Resources.Refresh_16);
            this.sharedImageList.Images.Add(Resources.Refresh_user_Policy_16);
            this.sharedImageList.Images.Add(Resources.combo_arrow16);

        }

        /// <summary>
        /// Creates the instance on the first call and returns that same object on every later call.
        /// </summary>
        public static GlobalVariable Instance()
        {
            return GlobalVariable._instance ?? (GlobalVariable._instance = new GlobalVariable());
        }

        /// <summary>
        /// The backing field is readonly, so this always returns the list built in the constructor.
        /// </summary>
        public System.Windows.Forms.ImageList sharedImageList
        {
            get
            {
                return this._sharedImageList;
            }
        }
    }
}
