using System.Drawing;

namespace CalnoRix.ZalriVio.Properties
{
    /// <summary>
    /// The store's images. The images are not in the project: each is a blank placeholder of the
    /// size its name gives.
    /// </summary>
    internal static class Resources
    {
        internal static Bitmap Warning_16 { get { return new Bitmap(16, 16); } }
    }
}
