/*
 * Builds validation handlers on demand: a subject validator that wraps a record entity-type
 * validator in an association-record validator, and the chained permission handler. Each call
 * returns new instances.
 */
using CalnoRix.ZalriVio.Client.ActionsApiHandlers;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor
{
    public class ActionApiValidationHandlerFactory : IActionApiValidationHandlerFactory
    {
        public ActionApiValidationHandlerFactory()
        {

        }

        public IActionApiValidationHandler GetSubjectValidationHandler()
        {
            return new AssociationRecordEntityTypeValidator(new RecordEntityTypeValidator());
        }

        public IActionApiValidationHandler GetAtomicEntityPermissionHandler()
        {
            return new ActionApiPermissionsHandler();
        }
    }
}
