/*
 * Group-type bit flags; local and domain-local share the value 4, and security-enabled is the int
 * sign bit.
 */
using System;

namespace paConsole.UI.Wizards
{
  [Flags]
  internal enum GroupTypes
  {
    ADS_GROUP_TYPE_SECURITY_ENABLED = -2147483648, // 0x80000000
    ADS_GROUP_TYPE_GLOBAL_GROUP = 2,
    ADS_GROUP_TYPE_LOCAL_GROUP = 4,
    ADS_GROUP_TYPE_DOMAIN_LOCAL_GROUP = 4,
    ADS_GROUP_TYPE_UNIVERSAL_GROUP = 8,
  }
}
