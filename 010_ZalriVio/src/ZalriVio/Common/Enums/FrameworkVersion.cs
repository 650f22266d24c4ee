/*
 * Framework versions valued by order, from Three 0 to FourAndAnEight 3.
 */
namespace ZalriVio.Common.Enums
{
    public enum FrameworkVersion
    {
        Three,
        ThreeAndAHalf,
        FourAndAHalf,
        FourAndAnEight
    }
}
