/*
 * A data object implementing IAuditLogEntry: a flat set of settable properties describing one
 * audited action, with its requester, target, status, output and rollback instructions.
 */
using System;
using System.Collections.Generic;
using Auditing.Interfaces;

namespace Auditing
{
    public class AuditLogEntry : IAuditLogEntry
    {
        public string InstructionId { get; set; }
        public string ActionId { get; set; }
        public string GroupId { get; set; }
        public DateTime Date { get; set; }
        public string Origin { get; set; }
        public ActionStatus Status { get; set; }
        public string RequestingComputer { get; set; }
        public string RequestingUser { get; set; }
        public string RequestingUserSID { get; set; }
        public string Credentials { get; set; }
        public string Activity { get; set; }
        /// <summary>
        /// Nothing initializes this, so Details stays null until a dictionary is assigned.
        /// </summary>
        public Dictionary<string, string> Details { get; set; }
        public string TargetType { get; set; }
        public string TargetName { get; set; }
        public string Output { get; set; }
        public string RollbackInstructions { get; set; }
    }
}
