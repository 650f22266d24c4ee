/*
 * Builds one shared list of small icons on first request and lets DotNetBar element styles take
 * their background image from it by index. SharedImages creates its single instance lazily and
 * fills the list in a fixed order. Each CustomElementStyle takes that list when constructed, and
 * setting ImageIndex copies the matching image into BackgroundImage.
 */
using DevComponents.DotNetBar;
using System.Windows.Forms;

namespace paConsole.UI
{
    class SharedImages
    {
        ImageList imageList;
        static SharedImages instance;

        private SharedImages()
        {
            // The list must exist before the adds below, because sharedImageList returns this
            // field.
            imageList = new ImageList();
            // Insertion order fixes the indices: folder16 is 0, Action_16 is 2 and combo_arrow16
            // is 10.
            sharedImageList.Images.Add(Properties.Resources.folder16);
            sharedImageList.Images.Add(Properties.Resources.folder_blue_16);
            sharedImageList.Images.Add(Properties.Resources.Action_16);
            sharedImageList.Images.Add(Properties.Resources.Monitor_File_system_16);
            sharedImageList.Images.Add(Properties.Resources.Restart_Agent16);
            sharedImageList.Images.Add(Properties.Resources.hypervisor_folder16);
            sharedImageList.Images.Add(Properties.Resources.Monitor_services_16);
            sharedImageList.Images.Add(Properties.Resources.UninstallAgent_16);
            sharedImageList.Images.Add(Properties.Resources.Refresh_16);
            sharedImageList.Images.Add(Properties.Resources.Refresh_user_Policy_16);
            sharedImageList.Images.Add(Properties.Resources.combo_arrow16);
        }

        public static SharedImages GetInstance()
        {
            // Builds the instance on the first call only; later calls reuse the same list.
            return instance ?? (instance = new SharedImages());
        }

        public ImageList sharedImageList
        {
            get { return imageList; }
        }
    }

    class CustomElementStyle : ElementStyle
    {
        int imageIndex;
        private ImageList imageList;

        public CustomElementStyle()
        {
            customImageList = SharedImages.GetInstance().sharedImageList;
        }

        public int ImageIndex
        {
            set
            {
                // The index is stored before the lookup, so an index outside the list throws but
                // still leaves imageIndex changed.
                imageIndex = value;
                BackgroundImage = customImageList.Images[value];
            }
            get {return imageIndex; }
        }

        public ImageList customImageList
        {
            get { return imageList; }
            set { imageList = value; }
        }
    }
}
