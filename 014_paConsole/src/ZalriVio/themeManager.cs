/*
 * Supplies one shared, lazily created ImageList of menu and tree icons, and a DotNetBar
 * ElementStyle subclass whose background image is picked by index from that list. Each
 * themeManager points at the shared list when it is constructed, and setting imageIndex copies the
 * image at that position into BackgroundImage. The order of the Add calls therefore fixes which
 * index means which icon.
 */
using DevComponents.DotNetBar;
using Properties = paConsole.UI.Properties;

using System.Windows.Forms;

namespace ZalriVio
{
    #region sharedImages
    class sharedImages
    {
        private readonly ImageList _imageList;
        private static sharedImages _instance = null;

        private sharedImages()
        {
            // The Add order defines indices 0 to 10. Inserting an image shifts every later index
            // used through themeManager.imageIndex.
            _imageList = new ImageList();

            _imageList.Images.Add(Properties.Resources.folder16);
            _imageList.Images.Add(Properties.Resources.folder_blue_16);
            _imageList.Images.Add(Properties.Resources.Action_16);
            _imageList.Images.Add(Properties.Resources.Monitor_File_system_16);
            _imageList.Images.Add(Properties.Resources.Restart_Agent16);
            _imageList.Images.Add(Properties.Resources.hypervisor_folder16);
            _imageList.Images.Add(Properties.Resources.Monitor_services_16);
            _imageList.Images.Add(Properties.Resources.UninstallAgent_16);
            _imageList.Images.Add(Properties.Resources.Refresh_16);
            _imageList.Images.Add(Properties.Resources.Refresh_user_Policy_16);
            _imageList.Images.Add(Properties.Resources.combo_arrow16); //this is the combo box arrow in the menu and dosent worth its while adding this to the file commander imagelist
        }

        public static sharedImages Instance()
        {
            // The list is built on the first call and reused afterwards.
            return _instance ?? (_instance = new sharedImages());
        }

        public ImageList sharedImageList => _imageList;
    }
    #endregion sharedImages

    #region themeManager
    class themeManager : ElementStyle
    {
        private int _imageIndex;
        private ImageList _customImageList;

        public themeManager()
        {
            customImageList = sharedImages.Instance().sharedImageList;
        }
        
        // Image index in custom Image list
        public int imageIndex
        {
            set
            {
                _imageIndex = value;
                // An index outside the list throws from the Images indexer. The image is copied
                // only at this moment, so replacing customImageList later does not change
                // BackgroundImage.
                this.BackgroundImage = customImageList.Images[value];
            }
            get { return _imageIndex; }
        }

        public ImageList customImageList
        {
            get { return _customImageList; }
            set { _customImageList = value; }
        }

    }
    #endregion themeManager
}
