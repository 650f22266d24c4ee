namespace CalnoRix.ZalriVio.Client.ScriptBasedActions.Core
{
    #region Using Directives

    using global::ZalriVio.SBA.Store.Contracts.ShareSba;
    using CalnoRix.ZalriVio.Client.ScriptBasedActions.Core.Common;
    using CalnoRix.ZalriVio.Store.Services;

    #endregion Using Directives

    /// <summary>The service layer object to DTO object mapping class.</summary>
    public static class DtoToCoreSbaStoreMappers
    {
        #region Public Methods

        /// <summary>
        /// The to service contract.
        /// </summary>
        /// <param name="request">
        /// The request.
        /// </param>
        /// <returns>
        /// The <see cref="ShareSbaRequest"/>.
        /// </returns>
        public static ShareSbaRequest ToServiceContract(this ShareSBARequest request)
        {
            // A null SBA on the request yields a share request whose Sba is null rather than
            // throwing, so the store sees an empty share instead of the client failing here.
            return new ShareSbaRequest
            {
                Sba = request.SBA?.ToServiceContract()
            };
        }
        #endregion Public Methods
    }
}
