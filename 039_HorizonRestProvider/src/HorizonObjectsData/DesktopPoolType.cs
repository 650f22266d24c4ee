/*
 * Pool kinds, implicitly numbered 0 to 2 in declaration order.
 */
using Newtonsoft.Json;

namespace HorizonRestProvider.HorizonObjectsData
{
    public enum DesktopPoolType
    {
        AUTOMATED,
        MANUAL,
        RDS
    }
}
