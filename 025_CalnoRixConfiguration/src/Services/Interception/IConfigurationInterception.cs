/*
 * Lets a component choose element updates and process them during an instance check-in.
 */
using CalnoRix.Configuration.Services.LDS;

namespace CalnoRix.Configuration.Services.Interception
{
	public interface IConfigurationInterception
	{
		bool ShouldIntercept(ConfigurationElementUpdate update);
		void Intercept(LDSInstance.CheckInState checkInState, TreeNode<ConfigurationElementUpdate> node);
	}
}
