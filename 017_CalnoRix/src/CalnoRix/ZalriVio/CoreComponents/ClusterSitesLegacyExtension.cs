/*
 * Converts cluster sites between the legacy ClusterSiteConfigElement and ClusterSiteModel, copying
 * the same four fields (id, name, description, global flag) in both directions.
 */
using System.Collections.Generic;
using System.Linq;
using ZalriVio.ConfigurationModels.Models.ClusterSites;
using CalnoRix.ZalriVio.Client;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public static class ClusterSitesLegacyExtension
    {
        public static ClusterSiteModel ToCoreModel(this ClusterSiteConfigElement legacyModel)
        {
            return new ClusterSiteModel(
                legacyModel.SiteId,
                legacyModel.SiteName,
                legacyModel.SiteDescription,
                legacyModel.IsGlobal);
        }

        public static IReadOnlyCollection<ClusterSiteModel> ToCoreModels(this IEnumerable<ClusterSiteConfigElement> legacyModels)
        {
            // ToList runs the conversion at once, so the result is a snapshot and later changes to
            // the source sequence are not reflected.
            return legacyModels.Select(m => m.ToCoreModel()).ToList();
        }

        /// <summary>
        /// Overwrites the given element in place rather than building a new one; a null coreModel
        /// throws NullReferenceException on the first property read.
        /// </summary>
        public static void FillFromCoreModel(this ClusterSiteConfigElement legacyModel, ClusterSiteModel coreModel)
        {
            legacyModel.SiteId = coreModel.SiteId;
            legacyModel.SiteName = coreModel.SiteName;
            legacyModel.SiteDescription = coreModel.SiteDescription;
            legacyModel.IsGlobal = coreModel.IsGlobal;
        }
    }
}
