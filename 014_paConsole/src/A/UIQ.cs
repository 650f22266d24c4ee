/*
 * An ElementStyle whose background image is chosen by index from an image list taken from
 * XIQ.P().sharedImageList at construction.
 */
using System.Windows.Forms;
using DevComponents.DotNetBar;
namespace A
{
	internal class UIQ:DevComponents.DotNetBar.ElementStyle
	{
		private int imageIndex;
		private System.Windows.Forms.ImageList imageList;

		public UIQ()
		{
			this.customImageList = XIQ.P().sharedImageList;
		}
		public int P
		{
			set
			{
				// The image is looked up first, so an invalid index throws before imageIndex
				// changes.
				this.BackgroundImage = customImageList.Images[value];
				imageIndex = value;
			}
			get{return imageIndex;}
		}
		public System.Windows.Forms.ImageList customImageList
		{
			get
			{
				return imageList;
			}
			set{imageList = value;}
		}
	}
}
