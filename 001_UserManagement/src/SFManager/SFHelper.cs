/*
 * Copies environment, user, license, task and lead data out of the directory model into request
 * objects and hands them to SalesForceManager, which holds the SQL connection string from
 * configuration. Each public ...Async method reads its inputs on the calling thread, builds one
 * request, and starts a new thread on the matching private ...Sync method, which casts the request
 * back and passes it on. Errors in both halves are written to trace and to the event log and are
 * not rethrown, so callers get no signal of failure. The bulk methods at the end run on the
 * calling thread instead. They walk every environment or user, dispose each one, and rethrow
 * failures wrapped in a new Exception. No fields are kept, so calls share no state beyond
 * configuration.
 */
using SFDataContracts;
using SFManager.Shared;
using SFManager.Shared.DataContracts;
using CalnoRix.General;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.DirectoryServices;
using System.Linq;
using System.Threading;
using UserManagement.Configuration;
using UserManagement.Helpers;
using UserManagement.License;

namespace UserManagement.SFManager
{
    /// <summary>
    /// Static helper with no fields. Every member either builds a request and starts a thread, or
    /// runs a bulk scan synchronously.
    /// </summary>
    public class SFHelper
    {
        /// <summary>
        /// Create Account (Env) in SalesForce. On different thread.
        /// </summary>
        public static void CreateOrUpdateAccountAsync(cuEnvirionment env, bool bCreateNew, string sDRID)
        {
            // All reads of env happen here, before the worker thread exists; the worker only sees
            // the finished CreateAccountResquest. Any failure in this block, such as a null env or
            // a throwing property getter, is logged and swallowed, and then no thread is started.
            try
            {
                // -1 stands for "no DRID" and is kept when sDRID is null or empty or fails to
                // convert. For example, "42" becomes 42, while "abc" throws FormatException and a
                // value too large for Int32 throws OverflowException. Both are caught below and
                // leave -1.
                int iTrafficSourceId = -1;
                try
                {
                    iTrafficSourceId = string.IsNullOrEmpty(sDRID) ? -1 : Convert.ToInt32(sDRID);
                }
                catch (Exception ex)
                {
                    // A bad DRID is only traced, not written to the event log, and the account
                    // request still goes ahead.
                    Trace.WriteLine("Error during convert DRID. " + sxDebug.GetRecursiveException(ex));
                }
                DateTime expDate;
                // The boolean result is ignored; whatever value the method leaves in expDate is
                // sent as ExpirationDate.
                env.EnvironmentHasExpirationDate(out expDate);
                // This request is the only object passed to the thread started below. That thread
                // is a foreground thread by default and is never joined, so this method returns at
                // once, while the write can still be running when the caller continues.
                CreateAccountResquest car = new CreateAccountResquest
                {
                    AccountName = env.FirstOrgName,
                    ApplicationUsageTime = env.ManageCheckIn.ApplicationUsageTime,
                    CreateNew = bCreateNew,
                    DRID = iTrafficSourceId,
                    EnforceSingleNTAccountPerUserEnv = env.EnforceSingleNTAccountPerUser,
                    EnvGuid = env.Guid,
                    ExpirationDate = expDate,
                    ForegroundUsageTime = env.ManageCheckIn.ApplicationForegroundUsageTime,
                    IdleUsageTime = env.ManageCheckIn.ApplicationIdleUsageTime,
                    TotalUsageTime = env.ManageCheckIn.ApplicationTotalUsageTime,
                    IsLimitByCUUSers = env.IsLimitByCUUsers,
                    OrgsList = env.RelatedOrganizations,
                    TrialExpirationDate = env.TrialExpirationDate,
                    WhenCreated = env.WhenCreated,
                    SFObjectId = env.SFObjectId
                };
                // A null SF id forces a create even if the caller asked for an update. Only null
                // is tested here; an empty string keeps the caller's bCreateNew, whereas
                // SyncAllEnvs uses IsNullOrEmpty.
                if (car.SFObjectId == null)
                {
                    car.CreateNew = true;
                }
                (new Thread(CreateOrUpdateAccountSync)).Start(car);

            }
            catch (Exception ex)
            {
                // The full recursive exception text goes both to trace and to the Error entry in
                // the event log under the configured source.
                string s1 = "Error during CreateOrUpdateAccountAsync in SFHelper. " + sxDebug.GetRecursiveException(ex);
                Trace.WriteLine(s1);
                System.Diagnostics.EventLog.WriteEntry(UserManagementSection.Production.EventLogSource, s1, EventLogEntryType.Error);
            }
        }

        /// <summary>
        /// Thread entry point taking object to fit ParameterizedThreadStart. If the argument is not
        /// a CreateAccountResquest, the as-cast yields null and the method returns without logging.
        /// </summary>
        private static void CreateOrUpdateAccountSync(object obj)
        {
            try
            {
                Trace.WriteLine("In CreateOrUpdateAccountSync...");
                CreateAccountResquest car = obj as CreateAccountResquest;
                if (car == null)
                {
                    return;
                }
                // A new SalesForceManager is built per call from the configured SQL connection
                // string, so concurrent worker threads do not share one instance.
                SalesForceManager sfMgr = new SalesForceManager(UserManagementConfiguration.Section.SQLConnectionString);
                sfMgr.CreateOrUpdateAccount(car);
            }
            catch (Exception ex)
            {
                // This catch must stay. An unhandled exception on a worker thread ends the whole
                // process in .NET, so every Sync method traps everything and only logs it.
                string s1 = "Error during CreateOrUpdateAccountSync in SFHelper. " + sxDebug.GetRecursiveException(ex);
                Trace.WriteLine(s1);
                System.Diagnostics.EventLog.WriteEntry(UserManagementSection.Production.EventLogSource, s1, EventLogEntryType.Error);
            }
        }

        /// <summary>
        /// Create or Update Contact in SalesForce. On different thread.
        /// </summary>
        public static void CreateOrUpdateContactAsync(cuUser user, bool bCreateNew, Guid gEnvGuid)
        {
            // Same pattern as the account request: user fields are read on the calling thread,
            // then one thread is started. Any exception here is logged and no thread is started.
            try
            {
                // EnvGuid comes straight from the caller; the two-argument overload passes
                // Guid.Empty.
                CreateContactRequest ccr = new CreateContactRequest
                {
                    ApplicationUsageTime = user.ManageCheckIn.ApplicationUsageTime,
                    CreateNew = bCreateNew,
                    CreationIP = user.CreatedIP,
                    Email = user.Email,
                    FirstName = user.FirstName,
                    ForegroundUsageTime = user.ManageCheckIn.ApplicationForegroundUsageTime,
                    IdleUsageTime = user.ManageCheckIn.ApplicationIdleUsageTime,
                    TotalUsageTime = user.ManageCheckIn.ApplicationTotalUsageTime,
                    IsOfflineFileGenerated = user.IsOfflineFileGenerated,
                    LastName = user.LastName,
                    LastVersion = user.LastApplicationVersion,
                    LogonCount = user.LogOnCount,
                    sAMAccountName = user.UserName,
                    UnsubscribeDate = user.UnsubscribedDate,
                    UserGuid = user.UserId,
                    WhenCreated = user.WhenCreated,
                    SFObjectId = user.SFObjectId,
                    EnvGuid = gEnvGuid
                };
                // Only a null SF id forces CreateNew. An empty string leaves the caller's choice
                // as given.
                if (ccr.SFObjectId == null)
                {
                    ccr.CreateNew = true;
                }
                (new Thread(CreateOrUpdateContactSync)).Start(ccr);
            }
            catch (Exception ex)
            {
                string s1 = "Error during CreateOrUpdateContactAsync in SFHelper. " + sxDebug.GetRecursiveException(ex);
                Trace.WriteLine(s1);
                System.Diagnostics.EventLog.WriteEntry(UserManagementSection.Production.EventLogSource, s1, EventLogEntryType.Error);
            }
        }

        /// <summary>
        /// Overload for callers with no environment GUID; it supplies Guid.Empty and takes the same
        /// path as above.
        /// </summary>
        public static void CreateOrUpdateContactAsync(cuUser user, bool bCreateNew)
        {
            CreateOrUpdateContactAsync(user, bCreateNew, Guid.Empty);
        }

        /// <summary>
        /// Worker for contact requests. It returns silently on a wrong argument type, and otherwise
        /// creates its own SalesForceManager as the account worker does.
        /// </summary>
        private static void CreateOrUpdateContactSync(object obj)
        {
            try
            {
                Trace.WriteLine("In CreateOrUpdateContactSync...");
                CreateContactRequest ccr = obj as CreateContactRequest;
                if (ccr == null)
                {
                    return;
                }
                SalesForceManager sfMgr = new SalesForceManager(UserManagementConfiguration.Section.SQLConnectionString);
                sfMgr.CreateOrUpdateContact(ccr);
            }
            catch (Exception ex)
            {
                string s1 = "Error during CreateOrUpdateContactSync in SFHelper. " + sxDebug.GetRecursiveException(ex);
                Trace.WriteLine(s1);
                System.Diagnostics.EventLog.WriteEntry(UserManagementSection.Production.EventLogSource, s1, EventLogEntryType.Error);
            }
        }

        /// <summary>
        /// Create connection between env in SalesForce. On different thread.
        /// </summary>
        public static void CreateEnvMemberConnectionAsync(cuEnvirionment env, cuUser user)
        {
            // Both GUIDs and both SF ids are copied at this moment and none is checked for null.
            // If the account or contact create threads started earlier have not finished, the SF
            // ids read here can still be empty.
            try
            {
                CreateEnvMemberConnectionRequest cemcr = new CreateEnvMemberConnectionRequest
                {
                    EnvGuid = env.Guid,
                    UserGuid = user.UserId,
                    SFEnvId = env.SFObjectId,
                    SFUserId = user.SFObjectId
                };
                (new Thread(CreateEnvMemberConnectionSync)).Start(cemcr);
            }
            catch (Exception ex)
            {
                string s1 = "Error during CreateEnvMemberConnectionAsync in SFHelper. " + sxDebug.GetRecursiveException(ex);
                Trace.WriteLine(s1);
                System.Diagnostics.EventLog.WriteEntry(UserManagementSection.Production.EventLogSource, s1, EventLogEntryType.Error);
            }
        }

        /// <summary>
        /// Worker for the env-member link. It has the same cast-or-return rule and its own
        /// SalesForceManager instance.
        /// </summary>
        private static void CreateEnvMemberConnectionSync(object obj)
        {
            try
            {
                Trace.WriteLine("In CreateEnvMemberConnectionSync...");
                CreateEnvMemberConnectionRequest cemcr = obj as CreateEnvMemberConnectionRequest;
                if (cemcr == null)
                {
                    return;
                }
                SalesForceManager sfMgr = new SalesForceManager(UserManagementConfiguration.Section.SQLConnectionString);
                sfMgr.CreateEnvMemberConnection(cemcr);
            }
            catch (Exception ex)
            {
                string s1 = "Error during CreateEnvMemberConnectionSync in SFHelper. " + sxDebug.GetRecursiveException(ex);
                Trace.WriteLine(s1);
                System.Diagnostics.EventLog.WriteEntry(UserManagementSection.Production.EventLogSource, s1, EventLogEntryType.Error);
            }
        }

        /// <summary>
        /// Create License (Env) connection to Env in SalesForce. On different thread.
        /// </summary>
        public static void CreateLicenseAsync(cuEnvirionment env, cuLicense license, bool bCreateNew)
        {
            // Purchase info and the license-class session limit are read here on the calling
            // thread. Fee and amount conversions are not guarded one by one as in
            // GetAllEnvLicenses. A non-numeric SubscriptionFee or TotalAmount, or a LicenseId that
            // is not a GUID string, throws into the outer catch, so it is logged and no thread is
            // started.
            try
            {
                global::License.WS.Shared.DataContracts.PurchaseInformation pi = license.GetPurchaseInfo();
                //session limit
                int iSessionLimit = 0;
                // The license class is disposed as soon as SessionLimit is read. Only the integer
                // reaches the request.
                using (cuLicenseClass licClass = cuLicenseClass.GetLicenseClass(license.LicenseVersion, license.LicenseClass))
                {
                    iSessionLimit = licClass.SessionLimit;
                }
                // SessionsLimit here comes from the license class, while GetAllEnvLicenses takes
                // it from the purchase info's MaxSessions. For example, "250" in TotalAmount
                // becomes 250, and an empty string becomes 0.
                CreateLicenseRequest clr = new CreateLicenseRequest
                {
                    City = pi.City,
                    Country = pi.Country,
                    CreateNew = bCreateNew,
                    Email = pi.Email,
                    Env_Guid = env.Guid,
                    FirstName = pi.FirstName,
                    HomePostalAddress = pi.Address,
                    LastName = pi.LastName,
                    LicenseClass = license.LicenseClass,
                    LicenseId = new Guid(license.LicenseId),
                    LicenseVersion = license.LicenseVersion,
                    Quantity = license.Quantity,
                    SessionsLimit = iSessionLimit,
                    SFEnvId = env.SFObjectId,
                    SFObjectId = license.SFObjectId,
                    State = pi.State,
                    SubscriptionFee = string.IsNullOrEmpty(pi.SubscriptionFee) ? 0 : Convert.ToInt32(pi.SubscriptionFee),
                    TelephoneNumber = pi.Phone,
                    TotalAmmount = string.IsNullOrEmpty(pi.TotalAmount) ? 0 : Convert.ToInt32(pi.TotalAmount),
                    WhenExpires = license.LicenseExpirationDate,
                    Zip = pi.Zip
                };
                (new Thread(CreateLicenseSync)).Start(clr);
            }
            catch (Exception ex)
            {
                string s1 = "Error during CreateLicenseAsync in SFHelper. " + sxDebug.GetRecursiveException(ex);
                Trace.WriteLine(s1);
                System.Diagnostics.EventLog.WriteEntry(UserManagementSection.Production.EventLogSource, s1, EventLogEntryType.Error);
            }
        }

        /// <summary>
        /// Worker for license requests. It calls CreateOrUpdateEnvLicense, and a
        /// non-CreateLicenseRequest argument returns silently.
        /// </summary>
        private static void CreateLicenseSync(object obj)
        {
            try
            {
                CreateLicenseRequest clr = obj as CreateLicenseRequest;
                if (clr == null)
                {
                    return;
                }
                SalesForceManager sfMgr = new SalesForceManager(UserManagementConfiguration.Section.SQLConnectionString);
                sfMgr.CreateOrUpdateEnvLicense(clr);
            }
            catch (Exception ex)
            {
                string s1 = "Error during CreateLicenseSync in SFHelper. " + sxDebug.GetRecursiveException(ex);
                Trace.WriteLine(s1);
                System.Diagnostics.EventLog.WriteEntry(UserManagementSection.Production.EventLogSource, s1, EventLogEntryType.Error);
            }
        }

        /// <summary>
        /// Create Task. On different thread.
        /// </summary>
        public static void CreateTaskAsync(TaskInfo info)
        {
            try
            {
                // A null TaskInfo returns quietly with no log entry and no thread.
                if (info == null) { return; }
                (new Thread(CreateTaskSync)).Start(info);
            }
            catch (Exception ex)
            {
                string s1 = "Error during CreateTaskAsync in SFHelper. " + sxDebug.GetRecursiveException(ex);
                Trace.WriteLine(s1);
                System.Diagnostics.EventLog.WriteEntry(UserManagementSection.Production.EventLogSource, s1, EventLogEntryType.Error);
            }
        }

        public static void CreateTaskAsync(Guid envGuid, string envSFObjectId, Guid userGuid, string userSFObjectId, string subject, string description, bool isClosed)
        {
            // Builds the TaskInfo itself, so no null check is needed before starting the thread.
            // The env's SF id becomes AccountId and the user's SF id becomes ContactId.
            try
            {
                // CreationDate is local time from DateTime.Now, taken when this overload runs
                // rather than when the worker thread writes it.
                TaskInfo info = new TaskInfo
                {
                    EnvId = envGuid,
                    AccountId = envSFObjectId,
                    CreationDate = DateTime.Now,
                    Description = description,
                    IsClosed = isClosed,
                    Subject = subject,
                    ContactId = userSFObjectId,
                    UserId = userGuid
                };
                (new Thread(CreateTaskSync)).Start(info);
            }
            catch (Exception ex)
            {
                string s1 = "Error during CreateTaskAsync in SFHelper. " + sxDebug.GetRecursiveException(ex);
                Trace.WriteLine(s1);
                System.Diagnostics.EventLog.WriteEntry(UserManagementSection.Production.EventLogSource, s1, EventLogEntryType.Error);
            }
        }

        /// <summary>
        /// Shared worker for both CreateTaskAsync overloads. It returns silently unless the
        /// argument is a TaskInfo.
        /// </summary>
        private static void CreateTaskSync(object obj)
        {
            try
            {
                Trace.WriteLine("In CreateTaskSync...");
                TaskInfo info = obj as TaskInfo;
                if (info == null)
                {
                    return;
                }
                SalesForceManager sfMgr = new SalesForceManager(UserManagementConfiguration.Section.SQLConnectionString);
                sfMgr.CreateTask(info);
            }
            catch (Exception ex)
            {
                string s1 = "Error during CreateTaskSync in SFHelper. " + sxDebug.GetRecursiveException(ex);
                Trace.WriteLine(s1);
                System.Diagnostics.EventLog.WriteEntry(UserManagementSection.Production.EventLogSource, s1, EventLogEntryType.Error);
            }
        }

        /// <summary>
        /// Create LEAD Conversion Request.
        /// </summary>
        public static void ConvertLeadAsync(cuEnvirionment env, cuUser user)
        {
            // Reads env and user on the calling thread into one lead-conversion request. Failures
            // are logged and swallowed like the other Async methods.
            try
            {
                DateTime dt;
                env.EnvironmentHasExpirationDate(out dt);
                // DRID comes from user.TrafficSourceID as stored, unlike the account path, which
                // converts a DRID string itself.
                ConvertLeadRequest clr = new ConvertLeadRequest
                {
                    AccountSFObjectId = env.SFObjectId,
                    ContactSFObjectId = user.SFObjectId,
                    DRID = user.TrafficSourceID,
                    EnvGuid = env.Guid,
                    EnvName = env.FirstOrgName,
                    UserGuid = user.UserId
                };

                //Create LEAD Conversion
                (new Thread(ConvertLeadSync)).Start(clr);
            }
            catch (Exception ex)
            {
                string s1 = "Error during ConvertLeadAsync in SFHelper. " + sxDebug.GetRecursiveException(ex);
                Trace.WriteLine(s1);
                System.Diagnostics.EventLog.WriteEntry(UserManagementSection.Production.EventLogSource, s1, EventLogEntryType.Error);
            }
        }

        /// <summary>
        /// Worker for lead conversion. The cast-or-return rule and the per-call SalesForceManager
        /// match the other workers.
        /// </summary>
        private static void ConvertLeadSync(object obj)
        {
            try
            {
                Trace.WriteLine("In ConvertLeadAsync...");
                ConvertLeadRequest clr = obj as ConvertLeadRequest;
                if (clr == null)
                {
                    return;
                }
                SalesForceManager sfMgr = new SalesForceManager(UserManagementConfiguration.Section.SQLConnectionString);
                sfMgr.ConvertLead(clr);
            }
            catch (Exception ex)
            {
                string s1 = "Error during ConvertLeadAsync in SFHelper. " + sxDebug.GetRecursiveException(ex);
                Trace.WriteLine(s1);
                System.Diagnostics.EventLog.WriteEntry(UserManagementSection.Production.EventLogSource, s1, EventLogEntryType.Error);
            }
        }

        /// <summary>
        /// Sync all env and user objects with SalesForce.
        /// </summary>
        public static void SyncAllEnvAndUserObjects()
        {
            // Runs synchronously and in this order: environments first, then users. If SyncAllEnvs
            // throws, the users are not processed. Unlike the Async methods, failures propagate to
            // the caller wrapped in a new Exception.
            try
            {
                SyncAllEnvs();
                SyncAllUsers();
            }
            catch (Exception ex)
            {
                throw new Exception("Error during SyncAllEnvAndUserObjects", ex);
            }
        }

        private static void SyncAllEnvs()
        {
            // Collects, without writing inside the loop, every environment that lacks an SF id and
            // every license that lacks one. It then hands each list to SalesForceManager in one
            // call after the loop. An exception for any single environment leaves the loop, and
            // nothing from this pass is written.
            try
            {
                // These lists hold records still to be created in SalesForce; they are filled only
                // when an SF id is empty.
                List<AccountInfo> failedEnvs = new List<AccountInfo>();
                List<LicenseInfo> failedLicenses = new List<LicenseInfo>();
                List<cuEnvirionment> allEnvs = cuEnvirionment.GetAllEnvironments();
                Trace.WriteLine("SyncAllEnvs env count = " + allEnvs.Count);
                // A null or empty list skips the loop, and no SalesForceManager is created.
                if (allEnvs != null && allEnvs.Count > 0)
                {
                    foreach (cuEnvirionment env in allEnvs)
                    {
                        try
                        {
                            Trace.WriteLine("Env is : " + env.Guid + " Name: " + env.RelatedOrganizations + " DN: " + env.DistinguishedName);
                            // Existing SF accounts are not updated here; only environments with a
                            // null or empty SF id produce an AccountInfo.
                            if (string.IsNullOrEmpty(env.SFObjectId)) //not excist in SF: Create new env. Else: do nothing. no need to update nothing ,but create new env.
                            {
                                DateTime expDate;
                                env.EnvironmentHasExpirationDate(out expDate);
                                AccountInfo car = new AccountInfo
                                {
                                    AccountName = env.FirstOrgName,
                                    EnforceSingleNTAccountPerUserEnv = env.EnforceSingleNTAccountPerUser,
                                    EnvGuid = env.Guid,
                                    ExpirationDate = expDate,
                                    ForegroundUsageTime = env.ManageCheckIn.ApplicationForegroundUsageTime,
                                    IdleUsageTime = env.ManageCheckIn.ApplicationIdleUsageTime,
                                    TotalUsageTime = env.ManageCheckIn.ApplicationTotalUsageTime,
                                    IsLimitByCUUSers = env.IsLimitByCUUsers,
                                    OrgsList = env.RelatedOrganizations,
                                    TrialExpirationDate = env.TrialExpirationDate,
                                    WhenCreated = env.WhenCreated,
                                    SFObjectId = env.SFObjectId
                                };
                                if (string.IsNullOrEmpty(car.SFObjectId))
                                {
                                    //create only new env
                                    car.CreateNew = true;
                                    // CreateNew is true for every record collected here, because
                                    // each one passed the empty-id test.
                                    failedEnvs.Add(car);
                                }
                            }
                            // Licenses are collected for every environment, including those that
                            // already have an SF id. For an environment created in this same pass,
                            // SFEnvId on its licenses is still empty.
                            List<LicenseInfo> licenses = GetAllEnvLicenses(env);
                            if (licenses.Count > 0)
                            {
                                failedLicenses.AddRange(licenses);
                            }
                        }
                        finally
                        {
                            // Each environment is disposed in finally, even when building its
                            // records throws, so nothing from allEnvs may be used after its loop
                            // step.
                            env.Dispose();
                        }
                    }
                    Trace.WriteLine("Finish go over all environments");
                    //sync failed envs
                    SalesForceManager sfMgr = new SalesForceManager(UserManagementConfiguration.Section.SQLConnectionString);
                    // Each batch write runs only when its list has entries.
                    if (failedEnvs.Count > 0)
                    {
                        sfMgr.WriteResultAccounts(failedEnvs);
                    }
                    if (failedLicenses.Count > 0)
                    {
                        sfMgr.WriteFailedLicenses(failedLicenses);
                    }
                }
            }
            catch (Exception ex)
            {
                // Wrapping keeps the inner exception for SyncAllEnvAndUserObjects, which wraps it
                // once more.
                throw new Exception("Error during SyncAllEnvs.", ex);
            }
        }

        private static List<LicenseInfo> GetAllEnvLicenses(cuEnvirionment env)
        {
            // Builds a LicenseInfo only for licenses with a null or empty SF id, and returns an
            // empty list when none qualify. A LicenseId that is not a GUID string throws, which is
            // wrapped and aborts the calling SyncAllEnvs.
            try
            {
                List<LicenseInfo> failedLicenses = new List<LicenseInfo>();
                foreach (cuLicense license in env.GetRelevantLicensesForEnv())
                {
                    global::License.WS.Shared.DataContracts.PurchaseInformation pi = license.GetPurchaseInfo();
                    // Both values start at 0 and are converted in order within one try. With fee
                    // "30" and total "x", the fee stays 30, the total stays 0, and only a trace
                    // line is written. A fee of "12.5" throws FormatException before the total is
                    // tried, so both stay 0.
                    int iSubscriptionFee = 0, iTotalAmount = 0;
                    try
                    {
                        iSubscriptionFee = string.IsNullOrEmpty(pi.SubscriptionFee) ? 0 : Convert.ToInt32(pi.SubscriptionFee);
                        iTotalAmount = string.IsNullOrEmpty(pi.TotalAmount) ? 0 : Convert.ToInt32(pi.TotalAmount);
                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLine("Error during convert SubscriptionFee or TotalAmount in purchaseInfo. " + sxDebug.GetRecursiveException(ex));
                    }

                    //create license only if a license does not exist in SF
                    if (string.IsNullOrEmpty(license.SFObjectId))
                    {
                        // CreateNew is always true here, since the enclosing test requires an
                        // empty SF id. SessionsLimit comes from the purchase info's MaxSessions.
                        LicenseInfo clr = new LicenseInfo
                        {
                            City = pi.City,
                            Country = pi.Country,
                            CreateNew = string.IsNullOrEmpty(license.SFObjectId),
                            Email = pi.Email,
                            Env_Guid = env.Guid,
                            FirstName = pi.FirstName,
                            HomePostalAddress = pi.Address,
                            LastName = pi.LastName,
                            LicenseClass = license.LicenseClass,
                            LicenseId = new Guid(license.LicenseId),
                            LicenseVersion = license.LicenseVersion,
                            Quantity = license.Quantity,
                            SessionsLimit = pi.MaxSessions,
                            SFEnvId = env.SFObjectId,
                            State = pi.State,
                            SubscriptionFee = iSubscriptionFee,
                            TelephoneNumber = pi.Phone,
                            TotalAmmount = iTotalAmount,
                            WhenExpires = license.LicenseExpirationDate,
                            Zip = pi.Zip,
                            SFObjectId = license.SFObjectId
                        };

                        failedLicenses.Add(clr);
                    }
                }
                return failedLicenses;
            }
            catch (Exception ex)
            {
                throw new Exception("Error during GetAllEnvLicenses.", ex);
            }
        }

        private static void SyncAllUsers()
        {
            try
            {
                // Only users with a null or empty SF id become ContactInfo records. EnvGuid is not
                // set on them, and existing contacts are not updated.
                List<ContactInfo> failedUsers = new List<ContactInfo>();
                List<cuUser> allUsers = cuUser.GetAllUsers();
                // WriteResultContacts is called whenever at least one user exists, even if
                // failedUsers ends up empty. A null or empty user list writes nothing.
                if (allUsers != null && allUsers.Count > 0)
                {
                    foreach (cuUser user in allUsers)
                    {
                        try
                        {
                            //create user only if @ doest not exsit
                            if (string.IsNullOrEmpty(user.SFObjectId))
                            {
                                ContactInfo cir = new ContactInfo
                                {
                                    ApplicationUsageTime = user.ManageCheckIn.ApplicationUsageTime,
                                    CreationIP = user.CreatedIP,
                                    Email = user.Email,
                                    FirstName = user.FirstName,
                                    ForegroundUsageTime = user.ManageCheckIn.ApplicationForegroundUsageTime,
                                    IdleUsageTime = user.ManageCheckIn.ApplicationIdleUsageTime,
                                    TotalUsageTime = user.ManageCheckIn.ApplicationTotalUsageTime,
                                    IsOfflineFileGenerated = user.IsOfflineFileGenerated,
                                    LastName = user.LastName,
                                    LastVersion = user.LastApplicationVersion,
                                    LogonCount = user.LogOnCount,
                                    sAMAccountName = user.UserName,
                                    UnsubscribeDate = user.UnsubscribedDate,
                                    UserGuid = user.UserId,
                                    WhenCreated = user.WhenCreated,
                                    SFObjectId = user.SFObjectId
                                };
                                if (string.IsNullOrEmpty(cir.SFObjectId))
                                {
                                    // Always reached for collected users, since the outer test
                                    // already required an empty SF id.
                                    cir.CreateNew = true;
                                }
                                failedUsers.Add(cir);
                            }
                        }
                        finally
                        {
                            // Each user is disposed in finally whether or not a record was built
                            // for it.
                            user.Dispose();
                        }
                    }
                    SalesForceManager sfMgr = new SalesForceManager(UserManagementConfiguration.Section.SQLConnectionString);
                    sfMgr.WriteResultContacts(failedUsers);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Error during SyncAllEnvs.", ex);
            }
        }

        private static List<EnvMemberInfo> GetAllUserEnvConnections(cuUser user)
        {
            // Gathers one env-member record per distinct environment reached through the user's
            // group memberships. For each group DN, it binds a directory entry, wraps it as an
            // organization and asks for that group's environment. Groups with no environment are
            // skipped.
            try
            {
                Dictionary<Guid, EnvMemberInfo> failed = new Dictionary<Guid, EnvMemberInfo>();
                //get all groups that the user is a member of
                foreach (String gdn in user.GetMemberOf())
                {
                    using (cuOrganization sg = new cuOrganization(BindToObjByDistinguishedName(gdn)))
                    {
                        //get their env
                        using (cuEnvirionment env = sg.GetOrganizationEnvironment())
                        {
                            if (env != null)
                            {
                                EnvMemberInfo emInfo = null;
                                // Keyed by environment GUID, the first group found for an
                                // environment wins. For example, groups A and B in env E1 plus
                                // group C in E2 give two records.
                                if (!failed.TryGetValue(env.Guid, out emInfo))
                                {
                                    failed[env.Guid] = new EnvMemberInfo
                                    {
                                        EnvGuid = env.Guid,
                                        UserGuid = user.UserId,
                                        SFEnvId = env.SFObjectId,
                                        SFUserId = user.SFObjectId
                                    };
                                }
                            }
                        }
                    }
                }
                // Order of the returned list follows the dictionary's enumeration, not group
                // order.
                return failed.Values.ToList();
            }
            catch (Exception ex)
            {
                throw new Exception("Error during GetAllUserEnvConnections.", ex);
            }
        }

        private static DirectoryEntry BindToObjByDistinguishedName(string DN)
        {
            try
            {
                DirectoryEntry dirEntry = null;
                string serverName = UserManagementConfiguration.Section.ADSettings.Domain;
                string fullPath = string.Format("LDAP://{0}/{1}", serverName, DN);
                // The DirectoryEntry constructor does not contact the server; binding happens on
                // first use. A bad DN therefore fails later in the caller, not inside this try.
                dirEntry = new DirectoryEntry(fullPath);

                return dirEntry;
            }
            catch (Exception ex)
            {
                throw new Exception("Error during BindToObjByDistinguishedName for: " + DN, ex);
            }
        }

        public static List<CheckInStatistics> CreateOpportunityForAllEnvs()
        {
            // Sends nothing to SalesForce itself. It returns one CheckInStatistics per environment
            // that already has an SF id, with ActivityGrade and MaxTotalLicenseConsumption left at
            // 0. A null or empty environment list returns an empty list.
            try
            {
                List<cuEnvirionment> allEnvs = cuEnvirionment.GetAllEnvironments();
                List<CheckInStatistics> envs = new List<CheckInStatistics>();
                if (allEnvs != null && allEnvs.Count > 0)
                {
                    foreach (cuEnvirionment env in allEnvs)
                    {
                        try
                        {
                            Trace.WriteLine("Env is : " + env.Guid + " Name: " + env.RelatedOrganizations + " DN: " + env.DistinguishedName);
                            if (!string.IsNullOrEmpty(env.SFObjectId))
                            {
                                CheckInStatistics clr = new CheckInStatistics
                                {
                                    ActivityGrade = 0,
                                    Env_guid = env.Guid,
                                    MaxTotalLicenseConsumption = 0
                                };

                                envs.Add(clr);
                            }
                        }
                        finally
                        {
                            // Every environment is disposed after inspection, so the returned
                            // statistics hold only copied GUIDs, not live objects.
                            env.Dispose();
                        }
                    }
                }
                return envs;
            }
            catch (Exception ex)
            {
                // Any failure, including one for a single environment, ends the scan and is
                // rethrown wrapped. No partial list is returned.
                throw new Exception("Error during CreateOpportunityForAllEnvs.", ex);
            }
        }
    }
}
