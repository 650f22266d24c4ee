using System.Drawing;

namespace CalnoRix.DS.Properties
{
    /// <summary>
    /// The 16x16 icons of directory object kinds. The images are not in the project: each is a
    /// blank placeholder of that size.
    /// </summary>
    internal static class Resources
    {
        internal static Bitmap ADDomain_16 { get { return new Bitmap(16, 16); } }

        internal static Bitmap ADOU_16 { get { return new Bitmap(16, 16); } }

        internal static Bitmap ADContainer_16 { get { return new Bitmap(16, 16); } }

        internal static Bitmap ADUser_16 { get { return new Bitmap(16, 16); } }

        internal static Bitmap ADGroup_16 { get { return new Bitmap(16, 16); } }

        internal static Bitmap ADComputer_16 { get { return new Bitmap(16, 16); } }
    }
}
