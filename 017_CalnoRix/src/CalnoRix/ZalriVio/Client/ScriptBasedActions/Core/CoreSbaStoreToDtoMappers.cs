/*
 * Converts store service response contracts into the client's own response objects, with one
 * extension method per contract type so callers can write response.FromServiceContract(). Each
 * method builds a fresh object and copies fields across. SBA descriptor lists are mapped item by
 * item through a per-descriptor FromServiceContract extension. The download and summary mappers
 * turn an empty list into a null collection, while the repository-updates mapper always builds
 * one. No state is shared, so the calls can run in any order.
 */
namespace CalnoRix.ZalriVio.Client.ScriptBasedActions.Core
{
    #region Using Directives

    using System.Linq;
    using global::ZalriVio.SBA.Common.Contracts;
    using global::ZalriVio.SBA.Store.Contracts.GetSbaUpdates.CheckRepositoryUpdateStatus;
    using global::ZalriVio.SBA.Store.Contracts.GetSbaUpdates.CheckPopularityUpdateStatus;
    using global::ZalriVio.SBA.Store.Contracts.DownloadSba;
    using global::ZalriVio.SBA.Store.Contracts.GetEula;
    using global::ZalriVio.SBA.Store.Contracts.GetSbaUpdates.GetPopularityUpdates;
    using global::ZalriVio.SBA.Store.Contracts.GetSbaSummary;
    using global::ZalriVio.SBA.Store.Contracts.GetSbaUpdates.GetRepositoryUpdates;
    using CalnoRix.Configuration.Communicaton;
    using CalnoRix.ZalriVio.Client.ScriptBasedActions.Core.Common;
    using CalnoRix.ZalriVio.Store.Domain;
    using CalnoRix.ZalriVio.Store.Services;
    using GetRepositoryUpdatesResponse = global::ZalriVio.SBA.Store.Contracts.GetSbaUpdates.GetRepositoryUpdates.GetRepositoryUpdatesResponse;

    #endregion Using Directives

    /// <summary>
    /// The script based action mapper class.
    /// </summary>
    public static class CoreSbaStoreToDtoMappers
    {
        #region Public Methods

        /// <summary>The from service contract.</summary>
        /// <param name="dto">The dto.</param>
        /// <returns>The <see cref="StoreStatusResponse" />.</returns>
        public static StoreStatusResponse FromServiceContract(this CheckRepositoryUpdateStatusResponse dto)
        {
            // Only the HasUpdates flag is carried over; the popularity status mapper below fills
            // the same StoreStatusResponse shape in the same way.
            return new StoreStatusResponse { HasUpdates = dto.HasUpdates };
        }

        /// <summary>The from service contract.</summary>
        /// <param name="dto">The dto.</param>
        /// <returns>The <see cref="StoreUpdatesResponse" />.</returns>
        public static StoreUpdatesResponse FromServiceContract(this GetRepositoryUpdatesResponse dto)
        {
            // An empty SbaCollection gives an empty SBADescriptorCollection here, not null as in
            // the download mappers. ToList runs the descriptor mapping at once rather than
            // deferring it. SQN is assigned after construction through a cast, so it lands on the
            // member as declared on StoreBaseResponse.
            var response = new StoreUpdatesResponse
            {
                SBACollection = new SBADescriptorCollection(
                    dto.SbaCollection.Select(descriptor => descriptor.FromServiceContract()).ToList()),
                StoreId = dto.StoreId,
                SyncMethod = dto.SyncMethod
            };
            ((StoreBaseResponse)response).SQN = dto.Sqn;
            return response;
        }

        /// <summary>Downloads the sbas action response from service contract.</summary>
        /// <param name="dto">The dto.</param>
        /// <returns>The <see cref="DownloadSBAResponse"/>.</returns>
        public static DownloadSBAResponse FromServiceContract(this DownloadSbaResponse dto)
        {
            // Callers must null-check SBACollection: an empty incoming list maps to null. Any()
            // enumerates the source once and Select enumerates it again.
            return new DownloadSBAResponse
            {
                SBACollection = dto.SbaCollection.Any() == false ? null : new SBADescriptorCollection(
                    dto.SbaCollection.Select(descriptor => descriptor.FromServiceContract()).ToList()),
            };
        }

        /// <summary>
        /// The summary contract is mapped into the same DownloadSBAResponse type, with the same
        /// empty-to-null rule for the collection.
        /// </summary>
        public static DownloadSBAResponse FromServiceContract(this GetSbaSummaryResponse dto)
        {
            return new DownloadSBAResponse
            {
                SBACollection = dto.SbaCollection.Any() == false ? null : new SBADescriptorCollection(
                    dto.SbaCollection.Select(descriptor => descriptor.FromServiceContract()).ToList()),
            };
        }

        /// <summary>The from service contract.</summary>
        /// <param name="dto">The dto.</param>
        /// <returns>The <see cref="StoreStatusResponse" />.</returns>
        public static StoreStatusResponse FromServiceContract(this CheckPopularityUpdateStatusResponse dto)
        {
            return new StoreStatusResponse { HasUpdates = dto.HasUpdates };
        }

        /// <summary>The from service contract.</summary>
        /// <param name="dto">The dto.</param>
        /// <returns>The <see cref="GetEULAResponse" />.</returns>
        public static GetEULAResponse FromServiceContract(this GetEulaResponse dto)
        {
            // The EULA text is copied unchanged.
            return new GetEULAResponse { EULAContent = dto.EulaContent };
        }

        /// <summary>The from service contract.</summary>
        /// <param name="dto">The dto.</param>
        /// <returns>The <see cref="StorePopularityResponse" />.</returns>
        public static StorePopularityResponse FromServiceContract(this GetPopularityUpdatesResponse dto)
        {
            // An empty ItemsPopularity list maps to null. Each item's ItemId is turned into a
            // string with ToString, DownloadCount is copied as is, and SQN and StoreId are carried
            // over.
            return new StorePopularityResponse
            {
                SQN = dto.Sqn,
                ItemsPopularity = dto.ItemsPopularity.Any() == false
                    ? null
                    : new ItemPopularityDescriptorCollection(
                        dto.ItemsPopularity.Select(
                            descriptor => new ItemPopularityDescriptor
                            {
                                DownloadCount = descriptor.DownloadCount,
                                ItemId = descriptor.ItemId.ToString()
                            }).ToList()),
                StoreId = dto.StoreId
            };
        }

        /// <summary>The from service contract.</summary>
        /// <param name="dto">The dto.</param>
        /// <returns>The <see cref="StoreBaseResponse" />.</returns>
        public static StoreBaseResponse FromServiceContract(this global::ZalriVio.Client.Base.ServiceResponse dto)
        {
            // Casting the status code enum to int gives its numeric value for the range check
            // below.
            var statusCode = (int)dto.StatusCode;
            // The success range is half-open, 200 to 299: a status of 204 gives ErrorCode 0, while
            // 300, 404 or 199 are stored unchanged as the ErrorCode.
            var response = new StoreBaseResponse();
            ((BaseResponseObject)response).ErrorCode = statusCode >= 200 && statusCode < 300
                ? 0
                : statusCode;
            return response;
        }
        #endregion Public Methods
    }
}
