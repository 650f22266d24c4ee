/*
 * Sets up the monitor console engine by registering shared services in ServiceDirector before and
 * after the base engine is built. Configuration, the interaction manager and the password
 * encryptor are registered first. The base engine is then created, and one session provider from
 * the cloud director is registered under four interfaces. The private-cloud flag in the cloud
 * metadata decides both the password encryptor and the cloud director.
 */
using Dashboards.Shared.Interfaces;

namespace BelmeZo
{
	using paConsole.Interfaces.Web.PrivateCloud;
	using paConsole.UI.PrivateCloud;
	using paConsole.UI.PublicCloud.IntuneReportingImpl;
	using paConsole.UI.PostLoginTasksManager;
	using CalnoRix.ZalriVio.Client;
	using CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources.CitrixConnectionFailureLogs;
	using CalnoRix.ZalriVio.Client.Infra.Core.Settings;
	using CalnoRix.ZalriVio.Client.Infra.Core.StatisticalReports.ConfigurationLoader;
	using CalnoRix.ZalriVio.Client.Interfaces;
	using CalnoRix.ZalriVio.Client.Interfaces.Data;
	using CalnoRix.ZalriVio.Client.Interfaces.Impl;
	using CalnoRix.ZalriVio.Client.Interfaces.Impl.Director;
	using CalnoRix.ZalriVio.Client.Interfaces.Impl.LocalInstructions;
	using CalnoRix.ZalriVio.Client.Interfaces.Impl.SessionProviders;
	using CalnoRix.ZalriVio.Client.LocalSMTP;
	using CalnoRix.ZalriVio.Client.ServicesMgmt;
	using CalnoRix.Core.Services;
	using CalnoRix.ZalriVio.Instructions;
	using CalnoRix.ZalriVio.Schema;
	using CalnoRix.ZalriVio.SessionProviders;
	using CalnoRix.Core.CalnoRix.Crypto.PasswordStore;
	using CalnoRix.Core.CalnoRix.UM;
	using CalnoRix.Services;
	using FolderTreeSync;

	public class MonitorEngineInitializer : ZalriVioEngineInitialiazer
	{
		public MonitorEngineInitializer()
		{
		}

		public override paConsoleEngine CreateEngine()
		{
			// One loader instance is registered under both configuration interfaces, so either
			// lookup returns the same object.
			ZalriVioConfigurationLoader loader = new ZalriVioConfigurationLoader();
			ServiceDirector.SetService<IZalriVioConfigurationLoader>(loader);
			ServiceDirector.SetService<CalnoRix.Configuration.IConfigurationLoader>(loader);
			// Handler lookups through this manager fall back to an empty handler instead of
			// returning null.
			ServiceDirector.SetService<IActionInteractionActivityManager>(new MonitorInteractionActivityManager(new DefaultInteractionsProvider()));

			InitPasswordStore();

			// The cloud director lookup that follows expects IZalriVioCloudServicesDirector to be
			// registered by now, which InitCloudServices does.
			paConsoleEngine retn = base.CreateEngine();
			// GetSessionProvider is called once here, so all four registrations below share this
			// single provider instance.
			IZalriVioSessionProvider provider = ServiceDirector.GetService<IZalriVioCloudServicesDirector>().GetSessionProvider();
			ServiceDirector.SetService<IZalriVioSessionProvider>(provider);
			ServiceDirector.SetService<IMonitorLogonController>(provider);
			ServiceDirector.SetService<IMonitorSessionProvider>(provider);
			ServiceDirector.SetService<IAutorizationTokenProvider>(provider);

			// The SMTP manager takes the finished engine, so it can only be built after the base
			// engine is created.
			ServiceDirector.SetService<ILocalSMTPProvider>(new LocalSMTPManager(retn));
			ServiceDirector.SetService<ICitrixClusterQueryDataProvider>(new CitrixClusterQueryProvider());

			return retn;
		}

		protected override void InitCloudServices(paConsoleEngine engine)
		{
			base.InitCloudServices(engine);

			// The director is registered under three interfaces, so all of them resolve to the
			// same instance.
			IZalriVioCloudServicesDirector cloudDirector = CreateCloudDirector(engine);
			ServiceDirector.SetService<IZalriVioCloudServicesDirector>(cloudDirector);
			ServiceDirector.SetService<IWebServicesController>(cloudDirector);
			ServiceDirector.SetService<IExtendedWebServicesController>(cloudDirector);
		}

		private static void InitPasswordStore()
		{
			IPasswordUserEncryptor passwordEncryptor = null;

			// The encryptor for public cloud is PasswordUserEncryptor, and
			// PrivateMonitorPasswordEncryptor is used when the metadata reports a private cloud.
			if (!CloudMetadataProvider.Provider.GetCloudMetadata().IsUsingPrivateCloud)
				passwordEncryptor = new PasswordUserEncryptor();
			else
				passwordEncryptor = new PrivateMonitorPasswordEncryptor();

			ServiceDirector.SetService<IPasswordUserEncryptor>(passwordEncryptor);
		}

		/// <summary>
		/// Virtual, so a subclass can supply another director; the base choice follows the same
		/// private-cloud flag as the password store.
		/// </summary>
		protected virtual IZalriVioCloudServicesDirector CreateCloudDirector(paConsoleEngine ret)
		{
			IZalriVioCloudServicesDirector retn = null;

			if (CloudMetadataProvider.Provider.GetCloudMetadata().IsUsingPrivateCloud)
				retn = new MonitorPrivateCloudDirector(ret);
			else
				retn = new MonitorPublicCloudDirector(ret);

			return retn;
		}

		protected override void InitSchema()
		{
			ConsoleSchemaFactory.InitializeSchema(true);
		}
	}
}
