namespace GarmeRo
{
    internal class GlobalVariable
    {

        private readonly System.Windows.Forms.ImageList _sharedImageList;

        private static GlobalVariable _instance;

        private GlobalVariable()
        {
            this._sharedImageList = new System.Windows.Forms.ImageList();
            // Images are added in a fixed order, so callers can select an icon by index; inserting
            // or reordering an Add shifts every later index.
            this.sharedImageList.Images.Add(NGC.folder16);
            this.sharedImageList.Images.Add(NGC.folder_blue_16);
            this.sharedImageList.Images.Add(NGC.Action_16);
            this.sharedImageList.Images.Add(NGC.Monitor_File_system_16);
            this.sharedImageList.Images.Add(NGC.Restart_Agent16);
            this.sharedImageList.Images.Add(NGC.hypervisor_folder16);
            this.sharedImageList.Images.Add(NGC.Monitor_services_16);
            this.sharedImageList.Images.Add(NGC.UninstallAgent_16);
            this.sharedImageList.Images.Add(NGC.Refresh_16);
            this.sharedImageList.Images.Add(NGC.Refresh_user_Policy_16);
            this.sharedImageList.Images.Add(NGC.combo_arrow16);

        }

        public static GlobalVariable Instance()
        {
            // The instance is created on first call. The null check has no lock, so only
            // single-threaded (UI thread) use is guarded against making a second copy.
            return GlobalVariable._instance ?? (GlobalVariable._instance = new GlobalVariable());
        }

        public System.Windows.Forms.ImageList sharedImageList
        {
            get
            {
                return this._sharedImageList;
            }
        }
    }
}
