using System.Drawing;

namespace Scheduling
{
    /// <summary>
    /// The images and strings of the scheduling and common controls. The pictures themselves are
    /// not part of the sources, so each is a blank placeholder of the size its name gives (16 x 16
    /// where the name gives none), and the web address is empty.
    /// </summary>
    internal static class AppResources
    {
        private static Bitmap Blank(int width, int height) => new Bitmap(width, height);

        internal static string sURLCalnoRix => "";

        private static Icon BlankIcon(int size) => Icon.FromHandle(Blank(size, size).GetHicon());

        internal static Icon Zalrivio => BlankIcon(16);

        internal static Bitmap ADObjects2_16 => Blank(16, 16);
        internal static Bitmap ActiveDirectoryComputer16 => Blank(16, 16);
        internal static Bitmap ActiveDirectoryContainer16 => Blank(16, 16);
        internal static Bitmap ActiveDirectoryDomain16 => Blank(16, 16);
        internal static Bitmap ActiveDirectoryGroup16 => Blank(16, 16);
        internal static Bitmap ActiveDirectoryOrganizationalUnit16 => Blank(16, 16);
        internal static Bitmap ActiveDirectoryUser16 => Blank(16, 16);
        internal static Bitmap Refresh16 => Blank(16, 16);
        internal static Bitmap Theme_Black_16 => Blank(16, 16);
        internal static Bitmap Theme_Blue_16 => Blank(16, 16);
        internal static Bitmap Theme_Silver_16 => Blank(16, 16);
        internal static Bitmap Logo_No_Slogen_For_Black_BKG_82x20 => Blank(82, 20);
        internal static Bitmap CountingHand0 => Blank(16, 16);
        internal static Bitmap CountingHand1 => Blank(16, 16);
        internal static Bitmap CountingHand2 => Blank(16, 16);
        internal static Bitmap CountingHand3 => Blank(16, 16);
        internal static Bitmap CountingHand4 => Blank(16, 16);
        internal static Bitmap CountingHand5 => Blank(16, 16);
        internal static Bitmap ThumbUp => Blank(16, 16);
        internal static Bitmap ThumbsDown => Blank(16, 16);
        internal static Icon Error => BlankIcon(32);
        internal static Icon Information => BlankIcon(32);
        internal static Icon Question => BlankIcon(32);
        internal static Icon Warning => BlankIcon(32);
    }
}
