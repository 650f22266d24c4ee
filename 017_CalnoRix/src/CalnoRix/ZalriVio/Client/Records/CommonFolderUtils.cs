/*
 * Orders repository records for display by comparing their entity types first and their names
 * second. Records of different types follow a fixed precedence: domain containers, NPManager,
 * SCCMContainer, the RD site pair, GROUP, SERVICE, Alias, and then every other type. Records that
 * tie fall back to a case-insensitive name comparison. The single static method matches the
 * Comparison<paRecord> shape, so it can be passed directly to a sort.
 */
using CalnoRix.ZalriVio.Client.Records.XenDesktop;

namespace CalnoRix.ZalriVio.Client.Records
{
    public static class CommonFolderUtils
    {
        /// <summary>
        /// Returns a negative value when x sorts before y, a positive value when it sorts after,
        /// and zero only when the final name comparison finds the names equal.
        /// </summary>
        public static int CompareRepositoryRecords(paRecord x, paRecord y)
        {
            // The different-type checks are tried in order, and the first one that matches
            // decides. For example, x = GROUP and y = SERVICE returns -1 at the GROUP check, while
            // x = Alias and y = SERVICE returns 1 at the SERVICE check, before Alias is reached.
            if (x.EntityType != y.EntityType)
            {
                if (x.EntityType == eEntityType.Container_Domain)
                {
                    return -1;
                }

                if (y.EntityType == eEntityType.Container_Domain)
                {
                    return 1;
                }

                // The extended type values are compared as long because EntityType is declared as
                // eEntityType.
                if ((long)x.EntityType == (long)eExtendedEntityType.NPManager)
                {
                    return -1;
                }

                if ((long)y.EntityType == (long)eExtendedEntityType.NPManager)
                {
                    return 1;
                }

                if ((long)x.EntityType == (long)eExtendedEntityType.SCCMContainer)
                {
                    return -1;
                }

                if ((long)y.EntityType == (long)eExtendedEntityType.SCCMContainer)
                {
                    return 1;
                }

                // This check and the next one make SCOMContainer sort before
                // SCOMSchedulesContainer in either argument order. Each of them alone sets neither
                // type above any third type.
                if ((long)x.EntityType == (long)eExtendedEntityType.SCOMSchedulesContainer && (long)y.EntityType == (long)eExtendedEntityType.SCOMContainer)
                {
                    return 1;
                }

                if ((long)x.EntityType == (long)eExtendedEntityType.SCOMContainer)
                {
                    if ((long)y.EntityType == (long)eExtendedEntityType.SCOMSchedulesContainer)
                    {
                        return -1;
                    }
                }

                // A site connection paired with a site is compared by name when the connection's
                // IsHorizon and the site's IsHorizonEnvironment are both true, so matching pairs
                // interleave alphabetically.
                if ((long)x.EntityType == (long)eExtendedEntityType.RD_Site_Connection)
                {
                    if ((long)y.EntityType == (long)eExtendedEntityType.RD_Site)
                    {
                        paXDSiteConnection xSiteConnection = x as paXDSiteConnection;
                        paXDContainer ySite = y as paXDContainer;

                        if (xSiteConnection.IsHorizon && ySite.IsHorizonEnvironment)
                        {
                            return string.Compare(x.GetRecordName(), y.GetRecordName(), true);
                        }
                    }
                    // In every other case a site connection sorts ahead of the differing type,
                    // including an RD_Site that fails the flag test.
                    return -1;
                }

                if ((long)y.EntityType == (long)eExtendedEntityType.RD_Site_Connection)
                {
                    if ((long)x.EntityType == (long)eExtendedEntityType.RD_Site)
                    {
                        paXDContainer xSite = x as paXDContainer;
                        paXDSiteConnection ySiteConnection = y as paXDSiteConnection;

                        if (xSite.IsHorizonEnvironment && ySiteConnection.IsHorizon)
                        {
                            return string.Compare(x.GetRecordName(), y.GetRecordName(), true);
                        }

                    }
                    return 1;
                }

                // Connections have already been handled above, so this check only places RD_Site
                // ahead of the types that follow it.
                if ((long)x.EntityType == (long)eExtendedEntityType.RD_Site)
                {
                    return -1;
                }

                if ((long)y.EntityType == (long)eExtendedEntityType.RD_Site)
                {
                    return 1;
                }

                if ((long)x.EntityType == (long)eExtendedEntityType.GROUP)
                {
                    return -1;
                }

                if ((long)y.EntityType == (long)eExtendedEntityType.GROUP)
                {
                    return 1;
                }

                if ((long)x.EntityType == (long)eExtendedEntityType.SERVICE)
                {
                    return -1;
                }

                if ((long)y.EntityType == (long)eExtendedEntityType.SERVICE)
                {
                    return 1;
                }

                // If neither type matched any rule, control falls through to the name comparison
                // at the end, so unranked types sort among themselves by name only.
                if (x.EntityType == eEntityType.Alias)
                {
                    return -1;
                }

                if (y.EntityType == eEntityType.Alias)
                {
                    return 1;
                }
            }
            else
            {
                // Within the same connection type, a record whose IsHorizon is false sorts before
                // one whose IsHorizon is true. When both flags are equal, or either record is not
                // a paXDSiteConnection, the order falls to the names.
                if ((long)x.EntityType == (long)eExtendedEntityType.RD_Site_Connection)
                {
                    paXDSiteConnection xSiteConnection = x as paXDSiteConnection;
                    paXDSiteConnection ySiteConnection = y as paXDSiteConnection;
                    if (xSiteConnection != null && ySiteConnection != null)
                    {
                        if (xSiteConnection.IsHorizon && !ySiteConnection.IsHorizon)
                        {
                            return 1;
                        }
                        if (!xSiteConnection.IsHorizon && ySiteConnection.IsHorizon)
                        {
                            return -1;
                        }
                    }
                }
            }

            // The third argument set to true ignores case, so "alpha" and "Alpha" compare equal
            // and return 0.
            return string.Compare(x.GetRecordName(), y.GetRecordName(), true);
        }
    }
}
