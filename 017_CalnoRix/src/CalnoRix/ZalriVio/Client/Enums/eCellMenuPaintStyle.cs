/*
 * Cell menu paint styles. None is 0, so it is the default.
 */
namespace CalnoRix.ZalriVio.Client.Enums
{
    public enum eCellMenuPaintStyle
    {
        None, GreyDots, GreyLines, BlueLines
    }
}
