/*
 * Adds a run-rights check for script-based actions before each inherited evaluation. Validate
 * resolves the instruction by id and gets a record if none is given. EvaluateRunSBARights then
 * checks one of two rights through the policy factory: one for draft versions and another for the
 * rest. Both the action path and the record path validate first. The role path only resolves the
 * instruction, which throws when the id is empty or unknown, and then delegates.
 */
using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.ScriptBasedActions.Domain;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Instructions;
using System;

namespace CalnoRix.ZalriVio.Client.SecurityPolicy.Evaluators
{
    public class SBAEvaluator : SecurityPolicyDefaultEvaluator
    {
        public SBAEvaluator()
        {
        }

        public override bool Evaluate(ISecurityPoliciesComponent securityPoliciesComponent, paAction action)
        {
            // The action's instruction id and record id feed validation, so an exception there
            // stops the base evaluation from running.
            Validate(action.InstructionId, action.RecordId);

            return base.Evaluate(securityPoliciesComponent, action);
        }

        public override bool Evaluate(ISecurityPoliciesComponent securityPoliciesComponent, ISecurableRecord oSecurableRecord, string entryId, PrincipleContext user = null)
        {
            // The entry id serves as the instruction id, and -1 is never used as a record id here
            // because the record is passed in.
            Validate(entryId, -1, oSecurableRecord, user: user);

            return base.Evaluate(securityPoliciesComponent, oSecurableRecord, entryId, user: user);
        }

        public override bool EvaluateForTheRole(ISecurityPoliciesComponent securityPoliciesComponent, ISecurableRecord oSecurableRecord, string entryId, string roleID = "044AD123-5256-4316-9FC8-A231C0734639")
        {
            // Resolving the instruction throws ArgumentException or ArgumentNullException for an
            // unknown or empty id before the role check runs.
            Instruction instruction = GetInstruction(entryId);

            return base.EvaluateForTheRole(securityPoliciesComponent, oSecurableRecord, entryId, roleID);
        }

        void Validate(string fInstructionId, int nRecordId, ISecurableRecord oSecurableRecord = null, PrincipleContext user = null)
        {
            Instruction instruction = GetInstruction(fInstructionId);

            // The record is loaded by id only when none was supplied, which is the action path.
            if (oSecurableRecord == null)
            {
                oSecurableRecord = GetSecurableRecord(nRecordId);
            }

            EvaluateRunSBARights(oSecurableRecord, instruction, user);
        }

        static Instruction GetInstruction(string fInstructionId)
        {
            if (string.IsNullOrEmpty(fInstructionId))
            {
                throw new ArgumentNullException(
                    "Instruction id can not be null.");
            }

            // A new factory is created for each lookup, and a null result becomes an
            // ArgumentException.
            Instruction instruction = InstructionFactory.CreateFactory()
                .GetInstruction(fInstructionId);

            if (instruction == null)
            {
                throw new ArgumentException("Instruction info was not found.");
            }

            return instruction;
        }

        public static void EvaluateRunSBARights(ISecurableRecord securableRecord, Instruction instruction, PrincipleContext user = null)
        {
            // A Tag that is not an SBAVersion gives null, so those instructions take the non-draft
            // path.
            var draft = instruction.Tag as SBAVersion;

            if (draft != null && draft.IsDraft)
            {
                // For drafts the user argument is not forwarded; null goes in its place.
                SecurityPolicyFactory.Instance.EvaluateRightOrCustomPermission(securableRecord,
                    "1B5E8750-33F9-46EA-AF49-BE9EA6DD0715", null, null);
                return;
            }

            SecurityPolicyFactory.Instance.EvaluateRightOrCustomPermission(securableRecord,
                "5C435957-1E38-4746-80DB-518C741BB1DF", user, null);
        }
    }
}
