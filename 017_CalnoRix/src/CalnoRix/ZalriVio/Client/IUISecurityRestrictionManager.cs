/*
 * Enables or disables a single user view; IUIManager inherits this contract.
 */
namespace CalnoRix.ZalriVio.Client
{
    using CalnoRix.ZalriVio.Client.Enums;
    
    public interface IUISecurityRestrictionManager
    {
        #region Public Methods

        void EnableView(eUserView view, bool enable);

        #endregion Public Methods
    }
}
