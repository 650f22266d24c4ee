using CalnoRix.ZalriVio.CoreComponents.Interfaces;

namespace CalnoRix.ZalriVio.CoreComponents
{
    /// <summary>
    /// Provides <see cref="SecurityRolesState"/> state from <see cref="ISecurityRolesComponent"/>
    /// </summary>
    public class RolesStateProvider : IStateProvider<SecurityRolesState>
    {
        /// <summary>
        /// Source component; the state is read from it on every access, never cached.
        /// </summary>
        private readonly ISecurityRolesComponent _rolesComponent;

        public RolesStateProvider(ISecurityRolesComponent rolesComponent)
        {
            _rolesComponent = rolesComponent;
        }

        #region Implementation of IStateProvider<out SecurityRolesState>

        /// <summary>
        /// Gets current state
        /// </summary>
        public SecurityRolesState State => _rolesComponent.SecurityRolesState;

        #endregion
    }
}
