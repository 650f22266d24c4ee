/*
 * Decides which license a user gets in an environment, creates and activates licenses, and sends
 * the notification mail tied to each outcome. The instance methods load a cuEnvirionment,
 * cuLicense or cuUser by id inside using blocks and wrap failures in a plain Exception. Where
 * UserManagementException is caught separately, it is rethrown unchanged so its error code reaches
 * the caller. GetLicenseInfo compares the environment's member count with the license quantity and
 * returns one of three things: the best license, a free license from GetFreeLicense and
 * BuildFreeLicense, or a deny-login exception. Along the way it adds or clears environment
 * members. Each mail is described by a MailInfo from one of the BuildMailInfo overloads and passed
 * to SendMailBySettings, which fills the configured templates and hands them to SMTPHelper; most
 * senders run it on a new thread. The class keeps no fields, so all state lives in the
 * environment, license and user objects and in the configuration section.
 */
using System;
using System.Collections.Generic;
using UserManagement.DAL;
using System.Diagnostics;
using UserManagement.DataContracts;
using UserManagement.License;
using UserManagement.Configuration;
using License.WS.Shared.DataContracts;
using CalnoRix.General;
using System.Threading;
using System.Net.Mail;
using UserManagement.Helpers;
using UserManagement.Exceptions;
using UserManagement.SFManager;
using SFDataContracts;

namespace UserManagement.License
{
    /// <summary>
    /// Buisness Layer functions for Licenses Management
    /// </summary>
    public class LicenseManager
    {

        /// <summary>
        /// Holds no state; every instance method works only from its request argument.
        /// </summary>
        public LicenseManager()
        {

        }

        #region Create and Provision Licenses

        /// <summary>
        /// Creates a valid license.
        /// </summary>
        /// <param name="licenseData">License data.</param>
        /// <returns>Create license response.</returns>
        public CreateLicenseResponse CreateLicense(CreateLicenseRequest licenseData)
        {
            // The response is returned empty on every path, so callers learn of failure only
            // through the exception thrown from the catch block; a null request returns it at
            // once, without validation or creation.
            CreateLicenseResponse objCreateLicenseResponse = new CreateLicenseResponse();

            try
            {
                Trace.WriteLine("In CreateLicense........");
                if (licenseData == null)
                    return objCreateLicenseResponse;

                // Validation runs before any lookup, so a request missing class, version or
                // expiration date creates nothing and sends no mail.
                ValidateFields(licenseData);

                // The environment id decides the path: with one, the license is created inside
                // that environment, mailed with the has-environment template and passed to
                // SFHelper; without one, an unassigned license is created and only the
                // no-environment mail is sent.
                if (!String.IsNullOrEmpty(licenseData.EnvironmentID))
                {
                    using (cuEnvirionment objEnv = cuEnvirionment.FromGuid(licenseData.EnvironmentID))
                    {
                        // FromGuid may return null for an unknown id; this check turns that into
                        // an error before CreateLicense is called on it.
                        if (objEnv == null)
                            throw new Exception("The environment guid is incorrect. No such environment");

                        using (cuLicense objLicense = objEnv.CreateLicense(licenseData))
                        {
                            Trace.WriteLine("SendLicenseCreatedMail true.........");
                            // The created mail is sent on this thread before
                            // SFHelper.CreateLicenseAsync, so a UserManagementException raised
                            // while preparing the mail stops the call before that step starts.
                            SendLicenseCreatedMail(objLicense, true);
                            SFHelper.CreateLicenseAsync(objEnv, objLicense, true);
                        }

                        // Runs after the new license has been disposed: if the environment limits
                        // users and GetRelevantLicensesForEnv returns no licenses, its user list
                        // is cleaned.
                        if (objEnv.IsLimitByCUUsers && objEnv.GetRelevantLicensesForEnv().Count == 0)
                        {
                            objEnv.CleanUsersInEnv();
                        }
                    }
                }
                else
                {
                    // An unassigned license gets no SFHelper call and no user cleanup.
                    using (cuLicense objLicense = cuLicense.CreateNotAssignedLicense(licenseData))
                    {
                        Trace.WriteLine("SendLicenseCreatedMail false.........");
                        SendLicenseCreatedMail(objLicense, false);
                    }
               }
            }
            catch (Exception ex)
            {
                // Every failure is wrapped in a plain Exception here, including a
                // UserManagementException from the mail step, so callers of CreateLicense cannot
                // catch the user management type directly.
                throw new Exception("Error during CreateLicenseActivation in LicenseManager.\n", ex);
            }

            return objCreateLicenseResponse;
        }

        /// <summary>
        /// Checks presence only: an empty class or version string, or an unset expiration date
        /// (DateTime.MinValue, the default of a DateTime field), each raise an Exception; a date in
        /// the past passes.
        /// </summary>
        private void ValidateFields(CreateLicenseRequest licenseData)
        {
            if (String.IsNullOrEmpty(licenseData.LicenseClass))
                throw new Exception("License class is null or empty.");

            if (String.IsNullOrEmpty(licenseData.LicenseVersion))
                throw new Exception("License version is null or empty.");

            if (licenseData.ExpirationDate == DateTime.MinValue)
                throw new Exception("License expiration date empty.");
        }

        #region Licese Activated Mail

        /// <summary>
        /// Builds the activation mail, then overrides the recipients: To becomes the license's
        /// email, replacing the msgSettings.CC that BuildMailInfo puts there, and CC becomes the
        /// configured copy address. Sending runs on a new thread, so errors there are only traced
        /// by SendMailBySettings; only failures while building the MailInfo raise
        /// UserManagementException.
        /// </summary>
        private void SendMailLicenseActivated(cuEnvirionment env, cuUser user, cuLicense license)
        {
            try
            {
                UserManagementSection objUserManagementSection = UserManagementConfiguration.Section;
                LicenseMailSettings msgSettings = objUserManagementSection.LicenseActivatedMail;

                MailInfo mailInfo = BuildMailInfo(env, user, license, msgSettings, true);
                mailInfo.To = license.Email;
                mailInfo.CC = msgSettings.CC; 

                Thread objThread = new Thread(new ParameterizedThreadStart(SendMailBySettings));
                objThread.Start(mailInfo);
            }
            catch (Exception e)
            {
                throw new UserManagementException("Error occured during SendMailLicenseActivated\r\n" + sxDebug.GetRecursiveException(e), UserManagementErrors.ErrorSendingMail);
            }
        }

        /// <summary>
        /// Fills the template fields for mails about a specific user and license. Organization
        /// names are joined with a trailing separator: names A and B give "A , B , ", and no
        /// organizations give an empty string. A missing purchase first name is replaced by a fixed
        /// greeting name. A quantity of int.MaxValue is shown as "Unlimited", while any other
        /// value, such as 25, appears as its number. The class display name is read from
        /// GetLicenseClass for the license's version and class.
        /// </summary>
        private static MailInfo BuildMailInfo(cuEnvirionment env, cuUser user, cuLicense license, LicenseMailSettings msgSettings, bool IsClosedTask)
        {
            List<string> orgsNames = env.GetOrganizationsNames();
            string orgsList = string.Empty;
            foreach (string s in orgsNames)
            {
                orgsList += s + " , ";
            }

            PurchaseInformation purchaseInfo = license.GetPurchaseInfo();

            string licenseClassName = string.Empty;
            using (cuLicenseClass objLicenseClass = cuLicenseClass.GetLicenseClass(license.LicenseVersion, license.LicenseClass))
            {
               licenseClassName = objLicenseClass.DisplayName;
            }

            // To defaults to the configured CC address; callers that want the customer or license
            // holder as recipient overwrite it after this returns.
            MailInfo mailInfo = new MailInfo()
            {
                OrgsList = orgsList,
                UserName = user.UserName,
                EnvId = env.Guid.ToString(),
                EnvSFId = env.SFObjectId,
                CustomerFirstName = String.IsNullOrEmpty(purchaseInfo.FirstName) ? "ZalriVio User" : purchaseInfo.FirstName,
                CustomerLastName = purchaseInfo.LastName,
                CustomerMail = purchaseInfo.Email,
                TransactionID = purchaseInfo.TransactionID,
                LicenseClassName = licenseClassName,
                LicenseExpDate = license.LicenseExpirationDate.ToShortDateString(),
                ActivationCode = license.LicenseId,
                To = msgSettings.CC,
                LimitNumberOfUsers = (license.Quantity == int.MaxValue ? "Unlimited" : license.Quantity.ToString()),
                msgSettings = msgSettings,
                IsClosedTask = IsClosedTask,
                UserId = user.UserId,
                UserSFId = user.SFObjectId
            };

            return mailInfo;
        }

        #endregion

        #region License Created Mail

        /// <summary>
        /// Chooses the has-environment or no-environment template by bHasEnv and returns before
        /// building anything when that template's SendThisMail is false. Unlike the other senders,
        /// it calls SendMailBySettings on the caller's thread; since SendMailBySettings traces its
        /// own errors, this catch only sees failures from reading configuration or building the
        /// MailInfo.
        /// </summary>
        private static void SendLicenseCreatedMail(cuLicense license, bool bHasEnv)
        {
            try
            {
                UserManagementSection objUserManagementSection = UserManagementConfiguration.Section;
                LicenseMailSettings msgSettings = null;
                if (bHasEnv)
                {
                    msgSettings = objUserManagementSection.LicenseHasEnvMail;
                }
                else
                {
                    msgSettings = objUserManagementSection.LicenseNoEnvMail;
                }

                if (!msgSettings.SendThisMail)
                    return;

                MailInfo mailInfo = BuildMailInfo(license, msgSettings, true);

                SendMailBySettings(mailInfo);
            }
            catch (Exception e)
            {
                throw new UserManagementException("Error occured during send license created mail.\r\n" + sxDebug.GetRecursiveException(e), UserManagementErrors.ErrorSendingMail);
            }
        }

        /// <summary>
        /// License-only variant used when no user is at hand. EnvId is null for a license without
        /// an environment, which SendMailBySettings turns into Guid.Empty. OrgsList and UserName
        /// are not set here. The mail goes to the license's email, with the configured CC and
        /// IsClosedTask as passed.
        /// </summary>
        private static MailInfo BuildMailInfo(cuLicense license, LicenseMailSettings msgSettings, bool IsClosedTask)
        {
            Trace.WriteLine("In BuildMailInfo......");

            PurchaseInformation purchaseInfo = license.GetPurchaseInfo();

            Trace.WriteLine("In BuildMailInfo after GetPurchaseInfo......");

            string licenseClassName = string.Empty;
            using (cuLicenseClass objLicenseClass = cuLicenseClass.GetLicenseClass(license.LicenseVersion, license.LicenseClass))
            {
                licenseClassName = objLicenseClass.DisplayName;
            }

            MailInfo mailInfo = new MailInfo()
            {
                EnvId = (license.Env != null) ? license.Env.Guid.ToString() : null,
                CustomerFirstName = String.IsNullOrEmpty(purchaseInfo.FirstName) ? "ZalriVio User" : purchaseInfo.FirstName,
                CustomerLastName = purchaseInfo.LastName,
                CustomerMail = purchaseInfo.Email,
                TransactionID = purchaseInfo.TransactionID,
                LicenseClassName = licenseClassName,
                LicenseExpDate = license.LicenseExpirationDate.ToShortDateString(),
                ActivationCode = license.LicenseId,
                To = license.Email,
                CC = msgSettings.CC,
                LimitNumberOfUsers = (license.Quantity == int.MaxValue ? "Unlimited" : license.Quantity.ToString()),
                msgSettings = msgSettings,
                IsClosedTask = IsClosedTask
            };

            return mailInfo;
        }

        #endregion
        #endregion

        #region Activate and Query Licenses

        /// <summary>
        /// Activates a license.
        /// </summary>
        /// <param name="licenseData">License data.</param>
        /// <returns>Activate license response.</returns>
        public ActivateLicenseResponse ActivateLicense(ActivateLicenseRequest licenseData)
        {

            // The license id is checked first and the environment id second; either one missing
            // throws before anything is loaded.
            ActivateLicenseResponse objActivateLicenseResponse = new ActivateLicenseResponse();

            try
            {
                if (String.IsNullOrEmpty(licenseData.LicenseId))
                    throw (new Exception("License Id is null or empty"));

                if (!String.IsNullOrEmpty(licenseData.EnvironmentId))
                {

                    using (cuEnvirionment objEnv = cuEnvirionment.FromGuid(licenseData.EnvironmentId))
                    {
                        // The license is moved into the environment before GetEnvLicenseInfo runs,
                        // so the returned license info is computed after the move.
                        objEnv.MoveLicenseToEnvironment(licenseData.LicenseId);

                        objActivateLicenseResponse.LicenseInfo = GetEnvLicenseInfo(objEnv, licenseData.UserId);

                        // The license is read again by id after the move, and the user is loaded
                        // only to build the activation mail; SFHelper.CreateLicenseAsync runs
                        // after the mail thread has been started.
                        using (cuLicense license = cuLicense.GetLicenseByGuid(licenseData.LicenseId))
                        {
                            using (cuUser user = cuUser.FromGuid(licenseData.UserId))
                            {
                                SendMailLicenseActivated(objEnv, user, license);
                            }
                            SFHelper.CreateLicenseAsync(objEnv, license, true);
                        }
                    }
                }
                else
                {
                    throw (new Exception("Environment ID is null or empty"));
                }
            }
            catch (UserManagementException)
            {
                throw;
            }
            catch (Exception e)
            {

                Trace.WriteLine("Error during ActivateLicense in LicenseManager." + sxDebug.GetRecursiveException(e));
                throw new Exception("Error during activate license.", e);
            }

            return objActivateLicenseResponse;
        }

        /// <summary>
        /// Same steps as ActivateLicense without computing license info or sending the activation
        /// mail: the license is moved into the environment and then passed to SFHelper. Success is
        /// simply the absence of an exception.
        /// </summary>
        public void ActivateLicenseWithoutGetInfo(ActivateLicenseRequest licenseData)
        {
            try
            {
                if (String.IsNullOrEmpty(licenseData.LicenseId))
                    throw (new Exception("License Id is null or empty"));

                if (!String.IsNullOrEmpty(licenseData.EnvironmentId))
                {
                    using (cuEnvirionment objEnv = cuEnvirionment.FromGuid(licenseData.EnvironmentId))
                    {
                        objEnv.MoveLicenseToEnvironment(licenseData.LicenseId);
                        using (cuLicense license = cuLicense.GetLicenseByGuid(licenseData.LicenseId))
                        {
                            SFHelper.CreateLicenseAsync(objEnv, license, true);
                        }
                    }
                }
                else
                {
                    throw (new Exception("Environment ID is null or empty"));
                }
            }
            catch (UserManagementException)
            {
                throw;
            }
            catch (Exception e)
            {
                Trace.WriteLine("Error during ActivateLicenseWithoutGetInfo in LicenseManager." + sxDebug.GetRecursiveException(e));
                throw new Exception("Error during activate license.", e);
            }
        }

        /// <summary>
        /// Locates the environment through cuEnvirionment.FromHashInfo instead of an id, so only
        /// the license code is checked up front.
        /// </summary>
        public void ActivateLicenseWithoutGetInfo(EnvironmentHashInfo envInfo, string sLicenseCode)
        {
            try
            {
                if (String.IsNullOrEmpty(sLicenseCode))
                    throw (new Exception("License Id is null or empty"));

                using (cuEnvirionment objEnv = cuEnvirionment.FromHashInfo(envInfo))
                {
                    objEnv.MoveLicenseToEnvironment(sLicenseCode);
                    using (cuLicense license = cuLicense.GetLicenseByGuid(sLicenseCode))
                    {
                        SFHelper.CreateLicenseAsync(objEnv, license, true);
                    }
                }
            }
            catch (UserManagementException)
            {
                throw;
            }
            catch (Exception e)
            {
                Trace.WriteLine("Error during ActivateLicenseWithoutGetInfo in LicenseManager." + sxDebug.GetRecursiveException(e));
                throw new Exception("Error during activate license.", e);
            }
        }
        /// <summary>
        /// Queries the license for the specified environment.
        /// </summary>
        /// <param name="licenseData">The license data.</param>
        /// <returns>QueryLicenseResponse object</returns>
        public QueryLicenseResponse QueryLicense(QueryLicenseRequest licenseData)
        {
            // An empty environment id is not an error here: the response comes back with
            // LicenseInfo unset.
            QueryLicenseResponse objQueryLicenseResponse = new QueryLicenseResponse();

            try
            {
                if (!String.IsNullOrEmpty(licenseData.EnvironmentId))
                {
                    using (cuEnvirionment objEnv = cuEnvirionment.FromGuid(licenseData.EnvironmentId))
                    {
                        objQueryLicenseResponse.LicenseInfo = GetEnvLicenseInfo(objEnv, licenseData.UserId);
                    }
                }
            }
            catch (Exception e)
            {
                throw new Exception("Error during QueryLicense in LicenseManager.", e);
            }
            return objQueryLicenseResponse;
        }

        /// <summary>
        /// Loads the user by id and runs the full GetLicenseInfo decision, so a call may add or
        /// clear environment members and send mail, not only read.
        /// </summary>
        public static LicenseInfo GetEnvLicenseInfo(cuEnvirionment env, Guid gUserId)
        {
            using (cuUser objUser = cuUser.FromGuid(gUserId))
            {
                return GetLicenseInfo(env, objUser);
            }
        }

        /// <summary>
        /// Overload that discards the explanation message.
        /// </summary>
        private static LicenseInfo GetLicenseInfo(cuEnvirionment Env, cuUser User)
        {
            string msg = string.Empty;

            return GetLicenseInfo(Env, User, out msg);
        }

        /// <summary>
        /// Predicts the license class without changing the environment or sending mail. A user
        /// passing IsUserInCalnoRixUsersOU gets "F", and an environment with no valid license gets
        /// the free class. Otherwise the best license's class is returned, except for a non-member
        /// of a user-limited environment whose member count equals the quantity. With quantity 5,
        /// for example, a newcomer sees the best class at 4 members and the free class at 5.
        /// </summary>
        public static string QueryLicenseClass(cuEnvirionment Env, cuUser User)
        {
            string licenseClass = "";

            if (User.IsUserInCalnoRixUsersOU())
            {
                return "F";
            }

            EnvironmentLicenseCollection objEnvLicenses = new EnvironmentLicenseCollection(Env);

            if (objEnvLicenses.ValidLicenses.Count == 0)
            {
                return cuLicenseClass.Const_PROP_FreeLicenseClass;
            }


            bool bIsMember = Env.IsUserMemberOfEnv(User.DistinguishedName);

            licenseClass = objEnvLicenses.BestLicense.LicenseClass;

            if (!bIsMember && Env.IsLimitByCUUsers)
            {
                int nEnvironmentMembersCount = Env.GetEnvironmentMembersCount();
                int nBestLicenseQuantity = objEnvLicenses.Quantity;

                if (nEnvironmentMembersCount == nBestLicenseQuantity)
                    return cuLicenseClass.Const_PROP_FreeLicenseClass;
            }

            return licenseClass;
        }
        /// <summary>
        /// Gets the license info for the specified environment.
        /// </summary>
        /// <param name="Env">The specified environment.</param>
        /// <param name="User">The connected user.</param>
        /// <param name="msg"></param>
        /// <returns>LicenseInfo object</returns>
        public static LicenseInfo GetLicenseInfo(cuEnvirionment Env, cuUser User, out string msg)
        {
            // The reason text in msg starts empty and is set only for the free-license and
            // about-to-overbook outcomes. Checks run in a fixed order: the users OU, then no
            // licenses at all, then no valid licenses, then the member count against
            // objEnvLicenses.Quantity.
            try
            {
                msg = string.Empty;

                LicenseInfo objLicenseInfo = null;

                // These users skip all environment accounting: no member is added and no mail is
                // sent.
                if (User.IsUserInCalnoRixUsersOU())
                {
                    objLicenseInfo = GetCalnoRixUsersLicense(User);
                    return objLicenseInfo;
                }

                EnvironmentLicenseCollection objEnvLicenses = new EnvironmentLicenseCollection(Env);

                DateTime oldTrialExpirationDate;

                if (objEnvLicenses.AllLicenses == null || objEnvLicenses.AllLicenses.Count == 0)
                {
                    // When IsLastCheckInOld is true, the environment trial is reset to 14 days
                    // from now; a call at 09:00 sets it to 09:00 fourteen days later.
                    // GetFreeLicense then runs with bSetTrialExpDateByVal true, so this new date
                    // is reported. Being in the future, it also lets GetFreeLicense skip its
                    // single-user checks.
                    if (Env.IsLastCheckInOld())
                    {
                        Trace.WriteLine("SendMailLastCheckInToEnvOld........");
                        oldTrialExpirationDate = DateTime.Now;
                        DateTime newTrial = oldTrialExpirationDate.AddDays(14);
                        Trace.WriteLine("NewTrial is " + newTrial);
                        Env.TrialExpirationDate = newTrial;

                        SendMailLastCheckInToEnvOld(Env, User);
                    }

                    Trace.WriteLine("GetFreeLicense because no licenses");
                    msg = "User get Free License because there is no licenses";
                    // GetFreeLicense may throw DenyLoginSinceNoLicense here, in which case the
                    // user is not added below; on success the user is added only after the license
                    // is built.
                    objLicenseInfo = GetFreeLicense(Env, User, true, true);
                    objLicenseInfo.LicenseClassIfNotGetFree = cuLicenseClass.Const_PROP_FreeLicenseClass;
                    Env.AddUserToEnv(User.DistinguishedName);
                    return objLicenseInfo;
                }

                // Licenses exist but none is valid. The trial date is not taken from the
                // environment (bSetTrialExpDateByVal false), and the user is added. The
                // all-expired mail is sent about LatestLicense.
                if (objEnvLicenses.ValidLicenses == null || objEnvLicenses.ValidLicenses.Count == 0)
                {
                    Trace.WriteLine("GetFreeLicense because no valid licenses");
                    msg = "User get Free License because there is no valid licenses";
                    objLicenseInfo = GetFreeLicense(Env, User, false, true);
                    Env.AddUserToEnv(User.DistinguishedName);
                    objLicenseInfo.LicenseClassIfNotGetFree = cuLicenseClass.Const_PROP_FreeLicenseClass;
                    SendMailAllLicensesExpired(Env, User, objEnvLicenses.LatestLicense);
                    return objLicenseInfo;
                }

                // From here at least one valid license exists. With objEnvLicenses.Quantity 5: at
                // 3 members the user is added and gets the best license; at 7 members the overbook
                // mail is sent, the members are cleared and this user is added; at exactly 5 the
                // branch below decides.
                int nEnvironmentMembersCount = Env.GetEnvironmentMembersCount();

                if (nEnvironmentMembersCount < objEnvLicenses.Quantity)
                {
                    Env.AddUserToEnv(User.DistinguishedName);
                    objLicenseInfo = BuildLicenseInfo(objEnvLicenses.BestLicense, Env.IsLimitByCUUsers);
                }
                else if (nEnvironmentMembersCount > objEnvLicenses.Quantity)
                {
                    SendMailsOverBook(Env, User, objEnvLicenses.BestLicense);
                    Env.CleanUsersInEnv(); // Necessary to not allow OverBook.
                    // Adding the user after CleanUsersInEnv leaves this user among the members for
                    // the next count.
                    Env.AddUserToEnv(User.DistinguishedName);
                    objLicenseInfo = BuildLicenseInfo(objEnvLicenses.BestLicense, Env.IsLimitByCUUsers);
                }
                else
                {
                    // At exactly the quantity, a current member keeps the best license. A newcomer
                    // in an environment not limited by users is still added, which pushes the
                    // count past the quantity, so the next call takes the overbook branch.
                    if (Env.IsUserMemberOfEnv(User.DistinguishedName))
                        objLicenseInfo = BuildLicenseInfo(objEnvLicenses.BestLicense, Env.IsLimitByCUUsers);
                    else if (!Env.IsLimitByCUUsers)
                    {
                        Trace.WriteLine("AboutToOverBookNotLimitedByUsers");
                        msg = "Environment is about to overbook and is not limited by ZalriVio users";
                        SendMailAboutToOverBookNotLimitedByUsers(Env, User, objEnvLicenses.BestLicense);
                        Env.AddUserToEnv(User.DistinguishedName);
                        objLicenseInfo = BuildLicenseInfo(objEnvLicenses.BestLicense, Env.IsLimitByCUUsers);
                    }
                    else
                    {
                        // In a user-limited environment, a newcomer at capacity gets a free
                        // license with login denial disabled, so GetFreeLicense does not throw
                        // here, and the newcomer is not added as a member.
                        // LicenseClassIfNotGetFree and Quantity are then overwritten with the best
                        // license's class and quantity. This replaces the free license's own
                        // quantity of int.MaxValue.
                        SendMailAboutToOverBookLimitedByUsers(Env, User, objEnvLicenses.LatestLicense);
                        Trace.WriteLine("GetFreeLicense because AboutToOverBookLimitedByUsers");
                        msg = "User get Free License because environment is about to overbook and the environment is limited by ZalriVio users";
                        objLicenseInfo = GetFreeLicense(Env, User, false, false); //give user free license and verify that the user does not access authoraize feutures 
                        objLicenseInfo.LicenseClassIfNotGetFree = objEnvLicenses.BestLicense.LicenseClass;
                        objLicenseInfo.Quantity = objEnvLicenses.BestLicense.Quantity;
                    }
                }

                return objLicenseInfo;
            }
            catch (UserManagementException)
            {
                throw;
            }
            catch (Exception e)
            {
                throw new Exception("Error during get license information for environment.\n", e);
            }
        }

        /// <summary>
        /// Builds a fixed license for users passing IsUserInCalnoRixUsersOU: the latest class of
        /// type "F" and the latest version, with restrictions read for that version. It has
        /// quantity 1, no user-count enforcement and an expiration of DateTime.MaxValue.
        /// </summary>
        private static LicenseInfo GetCalnoRixUsersLicense(cuUser user)
        {
            try
            {
                LicenseInfo objLicenseInfo = new LicenseInfo();

                cuLicenseClass objLicenseClass = null;

                string licenseVersion = cuLicenseClass.GetLatestVersion();

                objLicenseClass = cuLicenseClass.GetLatestLicenseClass("F");
                objLicenseInfo.LicenseClass = objLicenseClass.LicenseClass;
                objLicenseInfo.LicenseId = objLicenseClass.LicenseId;

                objLicenseInfo.Restrictions = cuLicenseClass.GetTableLicenseEncrypted(licenseVersion);

                if (objLicenseClass != null)
                    objLicenseClass.Dispose();

                objLicenseInfo.EnforceMaxUserAmount = false;
                objLicenseInfo.PeriodBeforeTrialIsExpire = cuUser.PeriodBeforeTrialIsExpire;
                objLicenseInfo.PeriodBeforeLicenseIsExpire = cuUser.PeriodBeforeLicenseIsExpire;
                objLicenseInfo.LicenseExpireAt = DateTime.MaxValue;
                objLicenseInfo.LicenseVersion = licenseVersion;
                objLicenseInfo.Quantity = 1;
                objLicenseInfo.CompanyName = "Example Vendor";
                objLicenseInfo.UserEmail = user.Email;

                return objLicenseInfo;
            }
            catch (Exception e)
            {
                throw new Exception("Error during GetCalnoRixUsersLicense for environment.", e);
            }
        }

        #region MailTo Free License

        /// <summary>
        /// Sends the trial-extension mail as a closed task on a new thread; To is the configured CC
        /// address set by the user-based BuildMailInfo.
        /// </summary>
        private static void SendMailLastCheckInToEnvOld(cuEnvirionment env, cuUser user)
        {
            try
            {
                UserManagementSection objUserManagementSection = UserManagementConfiguration.Section;
                LicenseMailSettings msgSettings = objUserManagementSection.ExtendEnvTrialMail;

                MailInfo mailInfo = BuildMailInfo(env, user, msgSettings, true);

                Thread threadMailAdmins = new Thread(new ParameterizedThreadStart(SendMailBySettings));
                threadMailAdmins.Start(mailInfo);
            }
            catch (Exception e)
            {
                throw new UserManagementException("Error occured during SendMailLastCheckInToEnvOld\r\n" + sxDebug.GetRecursiveException(e), UserManagementErrors.ErrorSendingMail);
            }
        }

        // Free Licensed User Extenstions
        private static MailInfo BuildMailInfo(cuEnvirionment env, cuUser user, LicenseMailSettings msgSettings, bool IsClosedTask)
        {
            // User-based variant for free-license mails. Names and email come from the user rather
            // than purchase data, TransactionID carries the user's TrafficSourceID, and the class
            // name is fixed to "Free License". ActivationCode, LicenseExpDate, LimitNumberOfUsers
            // and CC are not set, so the only recipient is the configured CC address placed in To.
            List<string> orgsNames = env.GetOrganizationsNames();
            string orgsList = string.Empty;
            foreach (string s in orgsNames)
            {
                orgsList += s + " , ";
            }

            MailInfo mailInfo = new MailInfo()
            {
                OrgsList = orgsList,
                UserName = user.UserName,
                EnvId = env.Guid.ToString(),
                EnvSFId = env.SFObjectId,
                CustomerFirstName = user.FirstName,
                CustomerLastName = user.LastName,
                CustomerMail = user.Email,
                TransactionID = user.TrafficSourceID,
                LicenseClassName = "Free License",
                To = msgSettings.CC,
                msgSettings = msgSettings,
                IsClosedTask = IsClosedTask,
                UserId = user.UserId,
                UserSFId = user.SFObjectId
            };

            return mailInfo;
        }
        #endregion

        #region MailTo Expired Licenses

        /// <summary>
        /// Reports expiry using the license GetLicenseInfo passes in, its LatestLicense.
        /// </summary>
        private static void SendMailAllLicensesExpired(cuEnvirionment env, cuUser user, cuLicense license)
        {
            try
            {
                UserManagementSection objUserManagementSection = UserManagementConfiguration.Section;
                LicenseMailSettings msgSettings = objUserManagementSection.AllLicensesExpiredMail;
                // SendMailAsync catches and traces its own errors, so this catch only sees
                // failures from reading the configuration.
                SendMailAsync(env, user, license, msgSettings);
            }
            catch (Exception e)
            {
                throw new UserManagementException("Error occured during SendMailAllLicensesExpired\r\n" + sxDebug.GetRecursiveException(e), UserManagementErrors.ErrorSendingMail);
            }
        }

        #endregion

        #region MailTo OverBooked Licenses

        /// <summary>
        /// The overbook mail goes to the customer email from the license's purchase information,
        /// with the configured CC. It is built as an open task (IsClosedTask false) and sent on a
        /// new thread.
        /// </summary>
        private static void SendMailsOverBook(cuEnvirionment env, cuUser user, cuLicense license)
        {
            try
            {
                UserManagementSection objUserManagementSection = UserManagementConfiguration.Section;
                LicenseMailSettings msgSettings = objUserManagementSection.OverBookdMail;

                MailInfo mailInfo = BuildMailInfo(env, user, license, msgSettings, false);
                mailInfo.To = mailInfo.CustomerMail;
                mailInfo.CC = msgSettings.CC;

                Thread objThread = new Thread(new ParameterizedThreadStart(SendMailBySettings));
                objThread.Start(mailInfo);
            }
            catch (Exception e)
            {
                throw new UserManagementException("Error occured during SendMailsOverBook\r\n" + sxDebug.GetRecursiveException(e), UserManagementErrors.ErrorSendingMail);
            }
        }

        #endregion

        #region MailTo AboutToOverBookLicenses

        /// <summary>
        /// Sent when a newcomer is admitted at capacity in an environment not limited by users; the
        /// work is done by SendMailAsync with this template.
        /// </summary>
        private static void SendMailAboutToOverBookNotLimitedByUsers(cuEnvirionment env, cuUser user, cuLicense license)
        {
            try
            {
                UserManagementSection objUserManagementSection = UserManagementConfiguration.Section;
                LicenseMailSettings msgSettings = objUserManagementSection.AboutToOverBookNotLimitedByUsersMail;
                SendMailAsync(env, user, license, msgSettings);
            }
            catch (Exception e)
            {
                throw new UserManagementException("Error occured during SendMailAboutToOverBookNotLimitedByUsers\r\n" + sxDebug.GetRecursiveException(e), UserManagementErrors.ErrorSendingMail);
            }
        }

        /// <summary>
        /// Sent when a newcomer at capacity in a user-limited environment receives the free license
        /// instead of the best one.
        /// </summary>
        private static void SendMailAboutToOverBookLimitedByUsers(cuEnvirionment env, cuUser user, cuLicense license)
        {
            try
            {
                UserManagementSection objUserManagementSection = UserManagementConfiguration.Section;
                LicenseMailSettings msgSettings = objUserManagementSection.AboutToOverBookLimitedByUsersMail;
                SendMailAsync(env, user, license, msgSettings);
            }
            catch (Exception e)
            {
                throw new UserManagementException("Error occured during SendMailAboutToOverBookLimitedByUsers\r\n" + sxDebug.GetRecursiveException(e), UserManagementErrors.ErrorSendingMail);
            }
        }

        /// <summary>
        /// Shared by the expiry and about-to-overbook mails. It builds an open-task MailInfo whose
        /// To stays the configured CC and starts SendMailBySettings on a new thread. Failures are
        /// only traced, so a mail problem on this path never interrupts GetLicenseInfo.
        /// </summary>
        private static void SendMailAsync(cuEnvirionment env, cuUser user, cuLicense license, LicenseMailSettings msgSettings)
        {
            try
            {
                MailInfo mailInfo = BuildMailInfo(env, user, license, msgSettings, false);

                Thread threadMailAdmins = new Thread(new ParameterizedThreadStart(SendMailBySettings));
                threadMailAdmins.Start(mailInfo);
            }
            catch (Exception e)
            {
                Trace.WriteLine("Error during SendMailAsync in LicenseManager. " + sxDebug.GetRecursiveException(e));
            }
        }
        #endregion

        #region Send Mail General Functions

        /// <summary>
        /// Thread entry point, hence the object parameter; anything other than a MailInfo is
        /// ignored. SendThisMail is checked here because the thread-based senders do not check it
        /// themselves. All exceptions are traced and swallowed, including a FormatException from an
        /// EnvId that is not a valid Guid, since an exception escaping a thread started with new
        /// Thread ends the process.
        /// </summary>
        private static void SendMailBySettings(object param)
        {
            try
            {
                MailInfo mailInfo = param as MailInfo;

                if (mailInfo == null)
                    return;

                if (!mailInfo.msgSettings.SendThisMail)
                    return;

                string body = GetMailBody(mailInfo);
                string subject = GetMailSubject(mailInfo);

                // A missing EnvId, as for a license without an environment, becomes Guid.Empty in
                // the task record.
                Guid envGuid = !string.IsNullOrEmpty(mailInfo.EnvId) ? new Guid(mailInfo.EnvId) : Guid.Empty;

                SendMail(mailInfo.msgSettings, subject, body, mailInfo.To, mailInfo.CC, mailInfo.msgSettings.IsHtmlContent, envGuid, mailInfo.EnvSFId, mailInfo.IsClosedTask
                    , mailInfo.UserId, mailInfo.UserSFId);
            }
            catch (Exception e)
            {
                Trace.WriteLine("Error during SendMailBySettings in LicenseManager. " + sxDebug.GetRecursiveException(e));
            }
        }

        /// <summary>
        /// Only %OrgsList% is substituted in the subject; any other placeholder there is left as
        /// written.
        /// </summary>
        private static string GetMailSubject(MailInfo mailInfo)
        {
            string strSubject = mailInfo.msgSettings.Subject;

            strSubject = strSubject.Replace("%OrgsList%", mailInfo.OrgsList);

            return strSubject;
        }

        /// <summary>
        /// The configured Body is either the template text or, when IsBodyFileLocation is set, a
        /// path whose content SMTPHelper.GetFileContent returns. Each %Name% placeholder is
        /// replaced by the matching MailInfo field. A null field removes its placeholder, as
        /// String.Replace does with a null new value.
        /// </summary>
        private static string GetMailBody(MailInfo mailInfo)
        {
            string strBody = mailInfo.msgSettings.Body;

            if (mailInfo.msgSettings.IsBodyFileLocation)
                strBody = SMTPHelper.GetFileContent(strBody);

            strBody = strBody.Replace("%OrgsList%", mailInfo.OrgsList);
            strBody = strBody.Replace("%UserName%", mailInfo.UserName);
            strBody = strBody.Replace("%EnvId%", mailInfo.EnvId);
            strBody = strBody.Replace("%CustomerFirstName%", mailInfo.CustomerFirstName);
            strBody = strBody.Replace("%CustomerLastName%", mailInfo.CustomerLastName);
            strBody = strBody.Replace("%CustomerMail%", mailInfo.CustomerMail);
            strBody = strBody.Replace("%LicenseClassName%", mailInfo.LicenseClassName);
            strBody = strBody.Replace("%LicenseExpDate%", mailInfo.LicenseExpDate);
            strBody = strBody.Replace("%TransactionID%", mailInfo.TransactionID);
            strBody = strBody.Replace("%ActivationCode%", mailInfo.ActivationCode);
            strBody = strBody.Replace("%LimitNumberOfUsers%", mailInfo.LimitNumberOfUsers);

            return strBody;
        }

        /// <summary>
        /// Uses the local SMTP settings when the template asks for them and the main ones
        /// otherwise. The mail is sent with a TaskInfo carrying the subject, body, environment and
        /// user ids, and the closed-task flag.
        /// </summary>
        private static void SendMail(LicenseMailSettings msgSettings, string sMailSubject, string sMailBody, string sEmail, string sCC, bool isHtmlContent, Guid envGuid, string envSFId, bool IsClosedTask, Guid userGuid, string userSFId)
        {
            UserManagementSection objUserManagementSection = UserManagementConfiguration.Section;
            SMTPSettings smtpSettings = null;

            if (msgSettings.UseLocalSMTPSettings)
                smtpSettings = objUserManagementSection.LocalSMTPSettings;
            else
                smtpSettings = objUserManagementSection.SMTPSettings;

            TaskInfo taskInfo = new TaskInfo(sMailSubject, sMailBody, envGuid, envSFId, userGuid, userSFId, IsClosedTask);

            SMTPHelper.SendEmail(smtpSettings, sMailSubject, sMailBody, sEmail, sCC, isHtmlContent, taskInfo);
        }

        #endregion

        /// <summary>
        /// Maps the chosen license onto the LicenseInfo returned to clients. EnforceMaxUserAmount
        /// follows the environment's IsLimitByCUUsers. TrialPeriodExpirationDate is
        /// DateTime.MinValue, the same value BuildFreeLicense uses when no trial applies.
        /// </summary>
        private static LicenseInfo BuildLicenseInfo(cuLicense bestLicense, bool bIsLimitByCUUsers)
        {
            try
            {
                LicenseInfo objLicenseInfo = new LicenseInfo();

                objLicenseInfo.EnforceMaxUserAmount = bIsLimitByCUUsers;
                objLicenseInfo.LicenseClass = bestLicense.LicenseClass;
                objLicenseInfo.LicenseId = bestLicense.LicenseId;
                objLicenseInfo.LicenseVersion = bestLicense.LicenseVersion;

                objLicenseInfo.Restrictions = cuLicenseClass.GetTableLicenseEncrypted(objLicenseInfo.LicenseVersion);
                objLicenseInfo.TrialPeriodExpirationDate = DateTime.MinValue;
                objLicenseInfo.PeriodBeforeTrialIsExpire = cuUser.PeriodBeforeTrialIsExpire;
                objLicenseInfo.PeriodBeforeLicenseIsExpire = cuUser.PeriodBeforeLicenseIsExpire;
                objLicenseInfo.CompanyName = bestLicense.CompanyName;
                objLicenseInfo.UserEmail = bestLicense.Email;
                objLicenseInfo.Quantity = bestLicense.Quantity;
                objLicenseInfo.LicenseExpireAt = bestLicense.LicenseExpirationDate;

                return objLicenseInfo;
            }
            catch (Exception e)
            {
                throw new Exception("Error during BuildLicenseInfo for environment. ", e);
            }
        } 

        /// <summary>
        /// Gets a new free license.
        /// </summary>
        /// <param name="Env">The specified environment.</param>
        /// <param name="User">The specified user.</param>
        /// <param name="bSetTrialExpDateByVal"></param>
        /// <param name="bAllowDenyLogin"></param>
        /// <returns>LicenseInfo object</returns>
        /// <remarks>The method also sets the trial period.</remarks>
        public static LicenseInfo GetFreeLicense(cuEnvirionment Env, cuUser User, bool bSetTrialExpDateByVal, bool bAllowDenyLogin)
        {
            try
            {

                // With bAllowDenyLogin false, in an environment not limited by users, or while the
                // environment trial is still in the future, a free license with quantity
                // int.MaxValue is returned at once. Otherwise the free license is single-seat: the
                // user gets it with quantity 1 when the checks below allow it, and
                // DenyLoginSinceNoLicense is thrown when they do not.
                Trace.WriteLine("In GetFreeLicense. bAllowDenyLogin is " + bAllowDenyLogin.ToString());
                Trace.WriteLine("Env.TrialExpirationDate is " + Env.TrialExpirationDate.ToString() + " Env.IsLimitByCUUsers is " + Env.IsLimitByCUUsers);

                if (!bAllowDenyLogin || !Env.IsLimitByCUUsers || Env.TrialExpirationDate > DateTime.Now)
                {
                    LicenseInfo objLicenseInfo = BuildFreeLicense(Env, User, bSetTrialExpDateByVal, false);
                    return objLicenseInfo;
                }

                int MembersCount = Env.GetEnvironmentMembersCount();
                Trace.WriteLine("Member count is " + MembersCount);

                // With 0 members this user is added; with 3 members they are cleared and this user
                // is added. With exactly 1 member, the seat is kept only if it is this user or can
                // be switched to them.
                if (MembersCount == 0)
                {
                    Env.AddUserToEnv(User.DistinguishedName);
                    LicenseInfo objLicenseInfo = BuildFreeLicense(Env, User, bSetTrialExpDateByVal, true);
                    return objLicenseInfo;
                }

                if (MembersCount > 1)
                {
                    Env.CleanUsersInEnv();
                    Env.AddUserToEnv(User.DistinguishedName);
                    LicenseInfo objLicenseInfo = BuildFreeLicense(Env, User, bSetTrialExpDateByVal, true);
                    return objLicenseInfo;
                }

                if (Env.IsUserMemberOfEnv(User.DistinguishedName))
                {
                    LicenseInfo objLicenseInfo = BuildFreeLicense(Env, User, bSetTrialExpDateByVal, true);
                    return objLicenseInfo;
                }

                string strOldDN = null;
                string strNewDN = null;

                // When IsOneOfLicenseUsersIsOldLogin reports one, the old DN is swapped for this
                // user's DN in the environment license.
                if (Env.IsOneOfLicenseUsersIsOldLogin(out strOldDN, out strNewDN))
                {
                    Trace.WriteLine("SwitchUserInEnvironmentLicense : old - " + strOldDN + " new - " + User.DistinguishedName);
                    Env.SwitchUserInEnvironmentLicense(User.DistinguishedName, strOldDN);
                    LicenseInfo objLicenseInfo = BuildFreeLicense(Env, User, bSetTrialExpDateByVal, true);
                    return objLicenseInfo;
                }

                Trace.WriteLine("Deny Login for user " + User.UserName + " The user which got the license is : " + strNewDN);
                // The deny-login mail is started on its own thread before the exception is raised,
                // so it is sent even though the call fails.
                SendDenyLoginMessage(Env, User);

                string msg = "A valid ZalriVio license could not be found for your current environment.\n" +
                    "The Basic license is limited to one administrator and it's already in use by another user in your environment.";

                // The exception data joins strNewDN (as left by IsOneOfLicenseUsersIsOldLogin),
                // the environment guid and the user id with semicolons, in that order.
                string str = strNewDN + ";" + Env.Guid.ToString() + ";" + User.UserId.ToString();

                throw new UserManagementException(msg, UserManagementErrors.DenyLoginSinceNoLicense, str);
            }
            catch (UserManagementException)
            {
                throw;
            }
            catch (Exception e)
            {
                throw new Exception("Error during get Basic License for environment.", e);
            }
        }

        /// <summary>
        /// Errors are only traced, so a mail failure cannot replace the deny-login exception thrown
        /// right after this call.
        /// </summary>
        private static void SendDenyLoginMessage(cuEnvirionment env, cuUser user)
        {
            try
            {
                UserManagementSection objUserManagementSection = UserManagementConfiguration.Section;
                LicenseMailSettings msgSettings = objUserManagementSection.DenyLoginForUser;

                MailInfo mailInfo = BuildMailInfo(env, user, msgSettings, false);

                Thread objThread = new Thread(new ParameterizedThreadStart(SendMailBySettings));
                objThread.Start(mailInfo);
            }
            catch (Exception e)
            {
                Trace.WriteLine("Error during SendDenyLoginMessage. " + sxDebug.GetRecursiveException(e));
            }
        }

        /// <summary>
        /// Builds a free license.
        /// </summary>
        /// <param name="Env">The specified environment.</param>
        /// <param name="User">The specified user.</param>
        /// <param name="bSetTrialExpDateByVal"></param>
        /// <param name="bAllowOnlyOneFreeLicense"></param>
        /// <returns>LicenseInfo object</returns>
        /// <remarks>The method also sets the trial period.</remarks>
        public static LicenseInfo BuildFreeLicense(cuEnvirionment Env, cuUser User, bool bSetTrialExpDateByVal, bool bAllowOnlyOneFreeLicense)
        {
            try
            {
                // Takes the free class from the environment's FreeLicenseVersion when set,
                // otherwise the latest free class and its version, and reads that version's
                // restrictions. With bSetTrialExpDateByVal, the trial date is the environment's,
                // falling back to the user's when the environment has none (DateTime.MinValue) and
                // a user is given. A past date becomes MinValue: a date two days ahead is reported
                // as is, one from yesterday as MinValue. Quantity is 1 when
                // bAllowOnlyOneFreeLicense is set and int.MaxValue otherwise.
                LicenseInfo objLicenseInfo = new LicenseInfo();

                cuLicenseClass objLicenseClass = null;
                string licenseVersion = null;

                if (!String.IsNullOrEmpty(Env.FreeLicenseVersion))
                {
                    objLicenseClass = cuLicenseClass.GetFreeLicenseClassByVersion(Env.FreeLicenseVersion);
                    objLicenseInfo.LicenseVersion = Env.FreeLicenseVersion;
                    licenseVersion = Env.FreeLicenseVersion;
                }
                else
                {
                    objLicenseClass = cuLicenseClass.GetLatestFreeLicenseClass(out licenseVersion);
                    objLicenseInfo.LicenseVersion = licenseVersion;
                }

                objLicenseInfo.LicenseClass = objLicenseClass.LicenseClass;
                objLicenseInfo.LicenseId = objLicenseClass.LicenseId;

                objLicenseInfo.Restrictions = cuLicenseClass.GetTableLicenseEncrypted(licenseVersion);

                if (objLicenseClass != null)
                    objLicenseClass.Dispose();

                objLicenseInfo.EnforceMaxUserAmount = Env.IsLimitByCUUsers;

                if (bSetTrialExpDateByVal)
                {
                    DateTime expDate = Env.TrialExpirationDate;

                    if (User != null && expDate == DateTime.MinValue)
                        expDate = User.TrialExpirationDate;

                    if (expDate < DateTime.Now)
                        expDate = DateTime.MinValue;

                    objLicenseInfo.TrialPeriodExpirationDate = expDate;
                }
                else
                {
                    objLicenseInfo.TrialPeriodExpirationDate = DateTime.MinValue;
                }

                objLicenseInfo.PeriodBeforeTrialIsExpire = cuUser.PeriodBeforeTrialIsExpire;
                objLicenseInfo.PeriodBeforeLicenseIsExpire = cuUser.PeriodBeforeLicenseIsExpire;
                objLicenseInfo.LicenseExpireAt = DateTime.MaxValue;
                objLicenseInfo.Quantity = bAllowOnlyOneFreeLicense ? 1 : int.MaxValue;

                return objLicenseInfo;
            }
            catch (Exception e)
            {
                throw new Exception("Error during BuildFreeLicense for environment.", e);
            }
        }

        #endregion

        
        #region Get License History

        /// <summary>
        /// Returns one purchase-information entry per license, in the order AllLicenses gives. An
        /// empty environment id or a null license list returns the response unchanged.
        /// </summary>
        public GetLicenseHistoryResponse GetLicenseHistory(GetLicenseHistoryRequest request)
        {
            GetLicenseHistoryResponse response = new GetLicenseHistoryResponse();

            try
            {
                if (String.IsNullOrEmpty(request.EnvironmentId))
                    return response;

                using (cuEnvirionment objEnv = cuEnvirionment.FromGuid(request.EnvironmentId))
                {
                    EnvironmentLicenseCollection objEnvLicenses = new EnvironmentLicenseCollection(objEnv);

                    if (objEnvLicenses.AllLicenses == null)
                        return response;

                    foreach (cuLicense objLicense in objEnvLicenses.AllLicenses)
                    {
                        response.EnvLicensesHistory.Add(objLicense.GetPurchaseInfo());
                    }
                }
            }
            catch (Exception e)
            {
                throw new Exception("Error during GetLicenseHistory in LicenseManager.", e);
            }

            return response;
        }

        #endregion

        #region methods for external Repetition Tester enviroment

        /// <summary>
        /// Makes the same license choice as GetLicenseInfo for callers without a user, but with no
        /// member counting, no mail and no trial extension. With no licenses, or no valid ones, the
        /// free license from GetFreeLicenseWithoutUser is returned, with LicenseClassIfNotGetFree
        /// set to the free class. Otherwise the best license is returned whatever the member count.
        /// </summary>
        public static LicenseInfo GetEnvLicenseInfoWithoutUser(cuEnvirionment Env, out string msg)
        {
            try
            {
                msg = string.Empty;
     
                LicenseInfo objLicenseInfo = null;

                EnvironmentLicenseCollection objEnvLicenses = new EnvironmentLicenseCollection(Env);

                if (objEnvLicenses.AllLicenses == null || objEnvLicenses.AllLicenses.Count == 0)
                {
                    msg = "User get Free License because there is no licenses";
                    objLicenseInfo = GetFreeLicenseWithoutUser(Env);
                    objLicenseInfo.LicenseClassIfNotGetFree = cuLicenseClass.Const_PROP_FreeLicenseClass;
                    return objLicenseInfo;
                }

                if (objEnvLicenses.ValidLicenses == null || objEnvLicenses.ValidLicenses.Count == 0)
                {
                    msg = "User get Free License because there is no valid licenses";
                    objLicenseInfo = GetFreeLicenseWithoutUser(Env);
                    objLicenseInfo.LicenseClassIfNotGetFree = cuLicenseClass.Const_PROP_FreeLicenseClass;
                    return objLicenseInfo; 
                }

                objLicenseInfo = BuildLicenseInfo(objEnvLicenses.BestLicense, Env.IsLimitByCUUsers);
                  
                return objLicenseInfo;
            }
            catch (UserManagementException)
            {
                throw;
            }
            catch (Exception e)
            {
                throw new Exception("Error during get license information for environment.\n", e);
            }
        }

        /// <summary>
        /// Single-seat free license (quantity 1) whose trial date comes from the environment alone,
        /// since no user is passed; an unset or past date is reported as DateTime.MinValue. It
        /// never denies login.
        /// </summary>
        public static LicenseInfo GetFreeLicenseWithoutUser(cuEnvirionment Env)
        {
            try
            {
                LicenseInfo objLicenseInfo = BuildFreeLicense(Env, null, true, true);
                return objLicenseInfo;
            }
            catch (UserManagementException)
            {
                throw;
            }
            catch (Exception e)
            {
                throw new Exception("Error during get Basic License for environment.", e);
            }
        }
        #endregion
    }
}
