/*
 * Sets the broker ratio. The value is checked to lie between 0 and 1, wrapped in a
 * SetBrokerRatioRequest and sent through SetBrokerRatio on the configuration service.
 */
using System;
using System.Management.Automation;

using ZalriVio.PowerShell.Configuration;

namespace ZalriVio.PowerShell.User.Cmdlets
{
    [Cmdlet(VerbsCommon.Set, "CUBrokerRatio")]
    public class SetCUBrokerRatioCmdlet : ZalriVioPSCmdlet
    {
        #region Checkpoint

        #region Properties

        [Parameter(Mandatory = true, Position = 1,
            ValueFromPipelineByPropertyName = true)]
        public float BrokerRatio { get; set; }

        #endregion
        #region Protected Methods

        protected override void ProcessRecord()
        {
            // Both ends of the range are allowed. For example, 0, 0.25 and 1 pass, while -0.1 or
            // 1.5 throw before any service call is made, so nothing reaches the service.
            if (BrokerRatio < 0 || BrokerRatio > 1)
            {
                throw new InvalidOperationException(
                    String.Format("Invalid value for broker ratio: {0}. The value must be greater or equal to 0 and less or equal to 1", BrokerRatio));
            }
            var request = new SetBrokerRatioRequest()
            {
                BrokerRatio = BrokerRatio
            };
            InvokeServiceMethod<IConfigurationService>(service =>
            {
                service.SetBrokerRatio(request);
            });
        }
        protected override void WriteSuccessMessage()
        {
        }
        #endregion
        #endregion
    }
}
