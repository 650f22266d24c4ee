/*
 * Turns the result of a configuration commit into completion event args that carry a list of audit
 * failures. ToApplyChangesCompletedArgs first calls GetReportableFailedUpdates, which drops failed
 * updates flagged as restriction follow-up errors or restriction violations. It then walks the
 * tree of the remaining updates and builds one CoreAuditFailure per node that has an element
 * object. The transaction id and the timeout flag are copied across even when no failures are
 * listed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Audit;
using CalnoRix.ZalriVio.Config.Interfaces;
using CalnoRix.ZalriVio.CoreAdapter;
using CalnoRix.ZalriVio.CoreAdapter.Auditing;

namespace FolderTreeSync {
    internal static class ApplyChangesHelper {

        public static ApplyChangesCompletedEventArgs ToApplyChangesCompletedArgs(CommitChangesEventArgs commitArgs) {
            ElementsUpdateCollection elementsUpdateCollection = GetReportableFailedUpdates(commitArgs);

            List<CoreAuditFailure> failures = new List<CoreAuditFailure>();
            if (elementsUpdateCollection != null) {
                if (elementsUpdateCollection.Any()) {
                    // The check compares exact types, so a subclass of AuditFailedException still
                    // produces failures. A null Exception also passes the check, because null
                    // never equals typeof(AuditFailedException).
                    if (commitArgs.Exception?.GetType() != typeof(AuditFailedException)) {
                        foreach (var configurationElementUpdate in elementsUpdateCollection.GetTree().Nodes) {
                            var elementUpdate = configurationElementUpdate.Data;
                            // Tree nodes are checked again for follow-up errors here, even though
                            // the flat collection was already filtered.
                            if (elementUpdate.ErrorDescriptor != null && elementUpdate.ErrorDescriptor.IsRestrictionFollowUpError) {
                                continue;
                            }

                            var currentExceptionUpdateObject = elementUpdate.ElementObject;
                            if (currentExceptionUpdateObject == null) {
                                continue;
                            }

                            var descriptionItem = currentExceptionUpdateObject as IDescriptionConfigurationItem;
                            // Items that cannot describe themselves fall back to ToString(). An
                            // attribute update on "Table1" for property "Limit" becomes "Table1
                            // [Limit]".
                            string moduleName = descriptionItem != null ? descriptionItem.GetDescriptionItem() : currentExceptionUpdateObject.ToString();
                            if (elementUpdate.IsAttributeUpdate) {
                                moduleName += $" [{elementUpdate.AttributePropertyName}]";
                            }

                            var failure = new CoreAuditFailure {
                                ModuleName = moduleName,
                                Description = elementUpdate.GetErrorMessage(),
                                ModuleIcon = descriptionItem != null ? descriptionItem.GetIconType() : default(ConfigurationItemIconType)
                            };
                            failures.Add(failure);
                        }
                    }
                }
            }

            return new ApplyChangesCompletedEventArgs {
                AuditFailures = failures,
                TransactionId = commitArgs.TrasactionId,
                IsTimeoutException = commitArgs.IsTimeoutException()
            };
        }

        /// <summary>
        /// Updates with no ErrorDescriptor are always kept. Only those with a descriptor flagged as
        /// a follow-up error or a restriction violation are skipped.
        /// </summary>
        private static ElementsUpdateCollection GetReportableFailedUpdates(CommitChangesEventArgs commitArgs) {
            var reportableUpdates = new ElementsUpdateCollection();
            foreach (ConfigurationElementUpdate failedUpdate in commitArgs.GetFailedUpdates()) {
                if (failedUpdate.ErrorDescriptor != null) {
                    if (failedUpdate.ErrorDescriptor.IsRestrictionFollowUpError) {
                        continue;
                    }

                    if (failedUpdate.ErrorDescriptor.IsRestrictionViolation) {
                        continue;
                    }

                }

                reportableUpdates.Add(failedUpdate);
            }

            return reportableUpdates;
        }
    }

}
