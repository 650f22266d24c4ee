/*
 * Defines the shape of one audit record: which instruction, action and group it belongs to, when
 * and where it was requested and by whom, the credentials and activity used, its target, status
 * and output, extra key/value details, and rollback instructions.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Auditing.Interfaces
{
    using System;

    public interface IAuditLogEntry
    {
        string InstructionId { get; set; }
        string ActionId { get; set; }
        string GroupId { get; set; }
        DateTime Date { get; set; }
        string Origin { get; set; }
        ActionStatus Status { get; set; }
        string RequestingComputer { get; set; }
        string RequestingUser { get; set; }
        string RequestingUserSID { get; set; }
        string Credentials { get; set; }
        string Activity { get; set; }
        Dictionary<string, string> Details { get; set; }
        string TargetType { get; set; }
        string TargetName { get; set; }
        string Output { get; set; }
        string RollbackInstructions { get; set; }
    }
}
