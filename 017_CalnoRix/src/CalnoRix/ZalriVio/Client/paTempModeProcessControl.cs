/*
 * Process control that installs only the service, and whose upgrade keeps a "/service" switch when
 * the old command line had one.
 */
using System;

namespace CalnoRix.ZalriVio.Client
{
    public class paTempModeProcessControl : paProcessControl
    {
        public paTempModeProcessControl() : base() { }
		public override void Install()
        {
			InstallService();
		}
		protected override string GetUpgradeCommandLine(string existingCmd)
        {
			
			if (!string.IsNullOrEmpty(existingCmd))
            {
				// The match ignores case, so an old line ending in "/SERVICE" also gets the quoted
				// InstallPath plus " /service".
				if (existingCmd.ToLower().EndsWith("/service"))
				{
					return string.Format("\"{0}\" /service", InstallPath);
				}
			}
			return GetServiceCommandLine();
		}
	}
}
