/*
 * Holds one lazily created ImageList filled with eleven resource icons. GetInstance returns the
 * same object each time, so every ImageElementStyle indexes into the same list and the same
 * positions.
 */
using paConsole;
using paConsole.UI.Properties;

namespace A
{
    internal class SharedImages
    {
        readonly System.Windows.Forms.ImageList imageList;
        static SharedImages instance;
        #region Constructors
        SharedImages()
        {
            // The list must exist before the adds below, since sharedImageList only returns this
            // field.
            imageList = new System.Windows.Forms.ImageList();
            // The order of these adds fixes each icon's index, so inserting or reordering shifts
            // the ImageIndex values that callers rely on.
            sharedImageList.Images.Add((System.Drawing.Image)Resources.folder16);
            sharedImageList.Images.Add((System.Drawing.Image)Resources.folder_blue_16);
            sharedImageList.Images.Add((System.Drawing.Image)Resources.Action_16);
            sharedImageList.Images.Add((System.Drawing.Image)Resources.Monitor_File_system_16);
            sharedImageList.Images.Add((System.Drawing.Image)Resources.Restart_Agent16);
            sharedImageList.Images.Add((System.Drawing.Image)Resources.hypervisor_folder16);
            sharedImageList.Images.Add((System.Drawing.Image)Resources.Monitor_services_16);
            sharedImageList.Images.Add((System.Drawing.Image)Resources.UninstallAgent_16);
            sharedImageList.Images.Add((System.Drawing.Image)Resources.Refresh_16);
            sharedImageList.Images.Add((System.Drawing.Image)Resources.Refresh_user_Policy_16);
            sharedImageList.Images.Add((System.Drawing.Image)Resources.combo_arrow16);
        }
        #endregion

        /// <summary>
        /// Creates the instance on the first call and returns that same one on every later call.
        /// </summary>
        public static SharedImages GetInstance() { return instance is null ? instance = new SharedImages() : instance; }
        public System.Windows.Forms.ImageList sharedImageList => imageList;
    }
}
