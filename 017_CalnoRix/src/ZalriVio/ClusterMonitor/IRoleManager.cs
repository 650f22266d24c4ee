/*
 * Contract for the cluster component that tracks which worker node holds each eRole. It assigns
 * and removes roles, keeps per-role assigner and activator registrations, and answers role
 * queries. It also handles free-role and maintenance-mode requests. Being IDisposable, it holds
 * resources that its owner must release.
 */
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using ZalriVio.ClusterMonitor.Shared.Interfaces;
using CalnoRix.ZalriVio.Client.ClusterMonitor;
using CalnoRix.ZalriVio.Client.Records;
using System;
using System.Collections.Generic;

namespace ZalriVio.ClusterMonitor
{
    public interface IRoleManager : IClusterComponent, IDisposable
    {
        bool AssignRole(eRole role, string workerNodeId);
        void RemoveRoleAssignment(eRole role, string workerNodeId);

        void RegisterRoleAssigner(eRole role, IRoleAssigner roleAssigner);
        void RegisterRoleActivator(eRole role, IRoleActivationHandler roleActivator);
        ITemplateActivator TemplateActivator { get; }
        List<paRecord> GetNodesByRole(eRole role);
        void ReAllocateRole(string nodeId, eRole role);
        IRoleAssigner GetRoleAssigner(eRole role);
        IRoleActivator GetRoleActivator();
        /// <summary>
        /// The IDisposable handed back here belongs to the caller to dispose.
        /// </summary>
        IDisposable StartReactingOnNodesChanges();
        void ReceiveAssignmentStatus(string assignmentId, eRoleStatus status);
        void SendUpdateOnRoleActivationStatus(ReportRoleActivationStatusRequest request);
        /// <summary>
        /// activeRoleMask is a plain int. eRole values are powers of two, so a node holding
        /// Monitoring and Broker would have a mask of 2 + 512 = 514.
        /// </summary>
        void UpdateActiveRoleMask(string nodeId, int activeRoleMask);
        FreeRoleResponse FreeRole(FreeRoleRequest request);
        MaintananceResposnse EnterMaintananceMode(MaintananceModeRequest request);
        bool IsInMaintananceMode { get; set; }
    }
}
