using System;
using CalnoRix.ZalriVio.Instructions;

namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// Holds the details for a script-failure mail; every value is fixed by the constructor because
    /// all setters are private.
    /// </summary>
    public class MailErrorData
    {
        private Incident _incindent;
        private IncindentRunSBAAction _action;
        private Instruction _instruction;
        private string _instructionName;
        private string _creditionalsString;
        private string _targetName;
        private string _assign;
        private string _declineEx;
        private string _scriptText;

        /// <summary>
        /// The arguments are stored as given, with no null checks, so mail code reading them has to
        /// handle missing values.
        /// </summary>
        public MailErrorData(Incident incindent, IncindentRunSBAAction action, Instruction instruction, string instructionName, string creditionalsString, string targetName, string assign,string declineEx, string scriptText)
        {
            Incindent = incindent;
            Action = action;
            Instruction = instruction;
            InstructionName = instructionName;
            // Holds the credentials text that goes with the failed run; copying it into mail
            // bodies exposes it to every recipient.
            CreditionalsString = creditionalsString;
            TargetName = targetName;
            Assign = assign;
            // The reason the run was declined or failed, stored as text rather than as an
            // exception object.
            DeclineEx = declineEx;
            // The full script text is carried so the mail can show what was run.
            ScriptText = scriptText;
        }

        public Incident Incindent
        {
            get { return _incindent; }
             private set { _incindent = value; }
        }

        public IncindentRunSBAAction Action
        {
            get { return _action; }
            private set { _action = value; }
        }

        public Instruction Instruction
        {
            get { return _instruction; }
            private set { _instruction = value; }
        }

        public string InstructionName
        {
            get { return _instructionName; }
            private set { _instructionName = value; }
        }

        public string CreditionalsString
        {
            get { return _creditionalsString; }
            private set { _creditionalsString = value; }
        }

        public string TargetName
        {
            get { return _targetName; }
            private set { _targetName = value; }
        }

        public string Assign
        {
            get { return _assign; }
            private set { _assign = value; }
        }

        public string DeclineEx
        {
            get { return _declineEx; }
            private set { _declineEx = value; }
        }

        public string ScriptText
        {
            get { return _scriptText; }
            private set { _scriptText = value; }
        }
    }
}
