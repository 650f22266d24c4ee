/*
 * No-op implementation of IConfigurationInterception: ShouldIntercept answers false for every
 * update, and Intercept has an empty body, so using it leaves updates untouched.
 */
using log4net;
using CalnoRix.Configuration.Services.LDS;


namespace CalnoRix.Configuration.Services.Interception
{
    public class DefaultConfigurationInterception : IConfigurationInterception
    {
        public DefaultConfigurationInterception()
        {
        }

        public bool ShouldIntercept(ConfigurationElementUpdate update)
        {
            return false;
        }


        public void Intercept(LDSInstance.CheckInState checkInState, TreeNode<ConfigurationElementUpdate> node)
        { }

    }
}
