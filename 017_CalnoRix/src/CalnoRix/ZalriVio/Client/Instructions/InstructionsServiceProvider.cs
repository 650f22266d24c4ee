/*
 * Finds the instructions service through the InstructionsUrl in the cloud metadata. Once the base
 * class reports the service found, it registers a client with the instruction factory and then
 * loads the configured instructions. Failures are logged instead of being thrown to the caller.
 */
using System;
using System.Threading.Tasks;
using log4net;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Interfaces.Data;
using CalnoRix.ZalriVio.Instructions;

namespace CalnoRix.ZalriVio.Client.Instructions
{
    public class InstructionsServiceProvider : ServiceProvider<InstructionsServiceWSClientWrapper>,
        global::FolderTreeSync.ConsoleServices, ICloudServicesConsumer
    {
        private readonly ILog _logger = LogManager.GetLogger("CalnoRix.ZalriVio.Client.Instructions");

        public InstructionsServiceProvider()
            : base(true)
        {
            
        }

        // makes pattern with instructions url
        public override string GetUrlPattern(CloudMetadata c) {
            return c.InstructionsUrl;
        }

        // creates factory and load default instructions
        public override void OnServiceFounded(Task act) {
            try
            {
                base.OnServiceFounded(act);
                // CreateService is called again on the next line, so the registered object is
                // whatever that second call returns.
                if (CreateService() != null)
                {
                    InstructionFactory.CreateFactory().RegisterService(CreateService());
                    // Loading runs only after a service has been registered with the factory.
                    InstructionFactory.CreateFactory().LoadConfiguredInstructions();
                }
                else
                {
                    _logger.Error("failed to init InstructionService , service is not available ");
                }
            }
            catch(Exception ex)
            {
                _logger.Error("failed to init InstructionService", ex);
            }
        }
    }
}
