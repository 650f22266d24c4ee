/*
 * Checks whether an instruction may run against a record's entity type, handing the per-type rule
 * to a wrapped validator. For association records, the instruction is accepted when any linked
 * record's entity type is allowed, and the result is reported as an Actions API validation
 * response.
 */
using System.Linq;
using CalnoRix.Common;
using CalnoRix.ZalriVio.Client.ActionsApiHandlers;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.Schema;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor
{
    public class AssociationRecordEntityTypeValidator : IActionApiValidationHandler, IEntityTypeValidator
    {
        private readonly IEntityTypeValidator _validator;
        public AssociationRecordEntityTypeValidator(IEntityTypeValidator entityTypeValidator)
        {
            _validator = entityTypeValidator;
        }

        #region Implementation of IActionApiValidationHandler

        public ActionsAPIErrorCode ErrorCode => ActionsAPIErrorCode.InvalidEntityType;
        public ActionsApiValidationResponse Validate(Instruction inst, paRecord subject, PrincipleContext user)
        {
            // A pass yields the NONE code, and in either case the message is the chosen code's
            // description.
            var code = IsAllowed(inst, subject) ? ActionsAPIErrorCode.NONE : ErrorCode;
            return new ActionsApiValidationResponse
            {
                ErrorCode = code,
                ErrorMessage = code.GetDescription()
            };
        }

        #endregion

        public bool IsAllowed(Instruction inst, paRecord subject)
        {
            if (subject is AssociationRecord assocRecord)
            {
                // Each linked record's table name is mapped to an entity type, and Any stops at
                // the first allowed one. Two linked records where only the second is allowed still
                // pass, while an association with no records returns false and is rejected.
                return assocRecord.GetAllRecords()
                    .Select(p => ZalriVioSchema.TableNameToEntityType(p.Record.EntityName))
                    .Any(eType => IsAllowed(inst, eType));
            }

            return IsAllowed(inst, subject.EntityType);
        }

        public bool IsAllowed(Instruction inst, eEntityType entityType)
        {
            return _validator.IsAllowed(inst, entityType);
        }
    }
}
