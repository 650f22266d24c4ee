/*
 * Maps an access-group object from the REST provider data onto a NamedReference that carries only
 * its Id and Name.
 */
using log4net;
using ZalriVio.Horizon.API;

namespace HorizonDataServices
{
    internal class AccessGroupConverter : IConverter<
        NamedReference,
        HorizonRestProvider.HorizonObjectsData.AccessGroup>
    {
        private static readonly ILog _logger = LogManager.GetLogger("ZalriVio.Horizon.API.AccessGroupConverter");

        public NamedReference Convert(HorizonRestProvider.HorizonObjectsData.AccessGroup source)
        {
            // A null source is logged as a warning and yields null instead of throwing, so callers
            // must handle a null result.
            if (source == null)
            {
                _logger.Warn("AccessGroup is null, cannot convert to AccessGroupInfo object.");
                return null;
            }

            return new NamedReference
            {
                Id = source.Id,
                Name = source.Name
            };
        }
    }
}
