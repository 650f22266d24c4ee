using System;

namespace CalnoRix.ZalriVio.Instructions.Audit
{
    
    public class ActionAuditEntry
    {
        /// <summary>
        /// Placeholder returned when there is no action or when building an entry fails; it has
        /// SessionId -1 and is not auditable.
        /// </summary>
        public static readonly ActionAuditEntry Empty = new ActionAuditEntry();
        
        private ActionAuditEntry()
        {
            Guid empty = Guid.Empty;
            Id = empty.ToString();
            Action = new paAction();
            SessionId = -1;
        }

        /// <summary>
        /// IsAuditable stays false when the instruction cannot be resolved, so lookup failures
        /// silently disable auditing for the action.
        /// </summary>
        public ActionAuditEntry(paAction action)
        {
            Action = action;
            Id = action.ActionId;
            UserId = action.UserIdentity;
            SourceComputer = action.SourceComputer;
            SessionId = -1;
            try
            {
                Instruction instr = InstructionFactory.CreateFactory().GetInstruction(action.InstructionId);
                IsAuditable = instr.InstructionInfo.IsAuditable;
            }
            catch(Exception)
            {

            }
        }

        public string Id { get; set; }

        public paAction Action { get; set; }

        public string UserId { get; set; }

        public string SourceComputer { get; set; }

        public bool IsAuditable { get; set; }

        /// <summary>
        /// Gets or sets accesess session identifier.
        /// This property should be used only for connect and disconnect sessions instructions.
        /// -1 value should be specified by default.
        /// </summary>
        public int SessionId { get; set; }

        /// <summary>
        /// Gets or sets the accessed session user name.
        /// This property should be used for connect and disconnect sessions instructios, along with SessionId.
        /// </summary>
        public string SessionUserName { get; set; }
        
    }
}
