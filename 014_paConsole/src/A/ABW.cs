/*
 * An ElementStyle that picks its background image by index from an image list, which the
 * constructor takes from DBW.Q().sharedImageList.
 */
using DevComponents.DotNetBar;
using System.Windows.Forms;

namespace A {
    /// <summary>
    /// Customized version of ElementStyle to handle the skin images for different Skins
    /// </summary>
    class ABW : ElementStyle {
        #region Internal properties

        private int _imageIndex;
        private ImageList _customImageList;

        #endregion

        #region public methods

        public ABW() {
            customImageList = DBW.Q().sharedImageList;
        }

        #endregion

        #region public properties

        public int Q {
            set {
                _imageIndex = value;
                // Stores the index before the lookup, so an index outside customImageList.Images
                // still changes _imageIndex while the indexer throws.
                this.BackgroundImage = customImageList.Images[value];
            }
            get {
                return _imageIndex;
            }
        }

        /// <summary>
        /// Replacing the list leaves BackgroundImage unchanged until Q is next set.
        /// </summary>
        public ImageList customImageList {
            get {
                return _customImageList;
            }
            set {
                _customImageList = value;
            }
        }

        #endregion
    }
}
