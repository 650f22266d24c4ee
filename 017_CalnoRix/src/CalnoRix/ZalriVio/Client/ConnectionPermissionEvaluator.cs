/*
 * Looks up repository records by GUID through the tree, then asks the evaluation provider to
 * evaluate fixed identifier strings against each record's SecurableRecord. Connection evaluation
 * first sets the local-admin flag on the security policy factory, then picks one identifier for
 * Linux machines and another for everything else. Process-control evaluation maps the agent
 * operation to an identifier. It returns without evaluating when there is no mapping or no record.
 * Extension evaluation skips insecure shell contexts and asks the settings to complete a password.
 * For Linux computer records it also evaluates against the extension master record named by the
 * ExtensionGuid property.
 */
using CalnoRix.ZalriVio.Client.AgentsManagement;
using CalnoRix.ZalriVio.Client.AgentsManagement.Connections;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.LinuxDC;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.Schema.Properties;
using System;

namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// Keeps only the provider and tree given at construction, and every public method uses both.
    /// </summary>
    public class ConnectionPermissionEvaluator : IConnectionPermissionEvaluator
    {
        private IPermissionsEvaluationProvider _permissionEvaluationProvider;
        private IRepositoryTree _repositoryTree;

        public ConnectionPermissionEvaluator(IPermissionsEvaluationProvider provider, IRepositoryTree tree)
        {
            this._permissionEvaluationProvider = provider;
            this._repositoryTree = tree;
        }

        public void EvaluateConnectionPermission(AgentConnection connection)
        {
            // The lookup uses the connection id's string form. A missing record throws here, while
            // ClearConnectionCache and EvaluateProcessControlPremissions just return.
            paRepositoryRecord record = _repositoryTree.FindRecordByGuid(connection.Id.ToString());
            if (record == null)
            {
                throw new EvaluationFailedException("Could not find a matching record for the connection id.");
            }

            // Runs before either Evaluate call below, so Linux and non-Linux records both get the
            // connection's local-admin flag.
            SecurityPolicyFactory.Instance.SetIsLocalAdmin(record.SecurableRecord, connection.IsLocalAdmin);

            // Only a paMachineRecord with IsLinuxMachine true takes the first identifier. Any
            // other record, including records that are not machine records, falls through to the
            // second.
            paMachineRecord machineRecord = record as paMachineRecord;
            if (machineRecord != null && machineRecord.IsLinuxMachine)
            {
                _permissionEvaluationProvider.Evaluate(record.SecurableRecord, "B7186241-2A3B-43AF-B013-7E2B6933C7E7", null);
                return;
            }
            _permissionEvaluationProvider.Evaluate(record.SecurableRecord, "4f44d074-c109-4cb2-b186-2b3e60c87a2e", null);
        }

        public void ClearConnectionCache(AgentConnection connection)
        {
            // A missing record is not an error here; there is nothing to clear, so the method
            // simply returns.
            paRepositoryRecord record = _repositoryTree.FindRecordByGuid(connection.Id.ToString());
            if (record == null)
            {
                return;
            }
            _permissionEvaluationProvider.ClearCache(record.SecurableRecord);
        }


        /// <summary>
        /// An unmapped operation (empty identifier) or an unknown guid ends the call quietly, with
        /// no evaluation and no exception.
        /// </summary>
        public void EvaluateProcessControlPremissions(AgentControlState setUp)
        {
            string operationID = parseOperation(setUp.OperationType);
            if (String.IsNullOrEmpty(operationID))
            {
                return;
            }
            var record = _repositoryTree.FindRecordByGuid(setUp.Guid.ToString());
            if (record == null)
            {
                return;
            }

            _permissionEvaluationProvider.Evaluate(record.SecurableRecord, operationID, null);
        }

        /// <summary>
        /// Maps each of the seven listed operations to its own identifier, so Stop yields the
        /// second string. Any other value reaches default and returns String.Empty, which the
        /// caller treats as nothing to evaluate.
        /// </summary>
        private string parseOperation(AgentOperations operaionType)
        {
            string AgentUniqueOperationString = String.Empty;
            switch(operaionType)
            {
                case AgentOperations.Start:
                    AgentUniqueOperationString = "7dc89daa-18f0-4bb7-a943-9fb62b22d034";
                    break;
                case AgentOperations.Stop:
                    AgentUniqueOperationString = "5406adc5-beb5-466d-8f27-5c66848be2d3";
                    break;
                case AgentOperations.Restart:
                    AgentUniqueOperationString = "5ee8a81d-a46d-4feb-b445-499215c6adff";
                    break;
                case AgentOperations.Remove:
                    AgentUniqueOperationString = "e978deb1-e425-4a1e-9efc-592a3dfa56df";
                    break;
                case AgentOperations.Upgrade:
                    AgentUniqueOperationString = "89db61ca-b533-4ffe-af41-42f79dd452fe";
                    break;
                case AgentOperations.InstallAsMasterImage:
                    AgentUniqueOperationString = "dd8a2070-9d4d-4c97-b4b1-3933c42a31ab";
                    break;
                case AgentOperations.SetListeningPort:
                    AgentUniqueOperationString = "c714624c-4511-4d28-a33f-82d3cd83abc5";
                    break;
                default:
                    break;
            }
            return AgentUniqueOperationString;
        }

        public void EvaluateConnectToExtentionPermission(ExtensionInformationSource source)
        {
            //Extensions are only supported in secured context.
            if(CalnoRix.ZalriVio.paExecutionContext.CurrentContext == paContext.InsecuredShell)
            {
                return;
            }

            // SourceId is already a string, so it is passed straight to the lookup.
            paRepositoryRecord record = _repositoryTree.FindRecordByGuid(source.SourceId);
            if (record == null)
            {
                throw new EvaluationFailedException("Could not find a matching record for the connection id.");
            }

            string password;
            ZalriVio.Hypervisors.ExtensionErrorReason errorReason;
            // Runs for every record type, before the Linux branch below.
            bool result = source.Settings.TryCompletePasswordFromUser(out password, out errorReason);

            // A Linux computer record gets its extension master evaluated first, if there is one.
            // Then its local-admin flag is forced to false and the Linux identifier is evaluated
            // on the record itself. It never receives the two extension identifiers directly.
            paLinuxComputerRecord linuxComputerRecord = record as paLinuxComputerRecord;
            if (linuxComputerRecord != null)
            {
                addEvaluationForinuxComputerRecordFromExtension(linuxComputerRecord, source.Settings.UsesSharedCredentials);

                SecurityPolicyFactory.Instance.SetIsLocalAdmin(linuxComputerRecord.SecurableRecord, false);
                _permissionEvaluationProvider.Evaluate(linuxComputerRecord.SecurableRecord, "B7186241-2A3B-43AF-B013-7E2B6933C7E7", null);
                return;
            }

            // Other records get the same identifier pair the helper applies to the extension
            // master. The second identifier is added only when the settings use shared
            // credentials.
            _permissionEvaluationProvider.Evaluate(record.SecurableRecord, "4279f1fd-f0ff-4691-b1b6-a6cfa9311465", null);
            if (source.Settings.UsesSharedCredentials)
            {
                _permissionEvaluationProvider.Evaluate(record.SecurableRecord, "2EF8313E-960E-4233-B67F-0FED736D029B", null);
            }
        }

        /// <summary>
        /// If the record has no ExtensionGuid property, or that value matches no record, nothing is
        /// evaluated and nothing is thrown.
        /// </summary>
        private void addEvaluationForinuxComputerRecordFromExtension(paLinuxComputerRecord record, bool IsShared)
        {
            RecordProperty extensionGuidRecordProperty = null;

            if(record.Properties.TryGetValue("ExtensionGuid", out extensionGuidRecordProperty))
            {
                paRepositoryRecord extensionMaster = _repositoryTree.FindRecordByGuid(extensionGuidRecordProperty.Value.ToString());

                if (extensionMaster != null)
                {
                    _permissionEvaluationProvider.Evaluate(extensionMaster.SecurableRecord, "4279f1fd-f0ff-4691-b1b6-a6cfa9311465", null);
                    if (IsShared)
                    {
                        _permissionEvaluationProvider.Evaluate(extensionMaster.SecurableRecord, "2EF8313E-960E-4233-B67F-0FED736D029B", null);

                    }
                }
            }
        }
    }
}
