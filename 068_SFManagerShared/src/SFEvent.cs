namespace SFManager.Shared
{
    /// <summary>
    /// SF-Logging events
    /// </summary>
    public enum SFEvent : int
    {
        /// <summary>
        /// For General Server Actions
        /// </summary>
        GeneralSFAction = 300,
        /// <summary>
        /// Creating A Lead for a Customer
        /// </summary>
        CreateLead = 301,
        /// <summary>
        /// Creating or Updating an account for a customer.
        /// </summary>
        CreateOrUpdateAccount = 302,
        /// <summary>
        /// Creating or updating a contact under an account
        /// </summary>
        CreateOrUpdateContact = 303,
        /// <summary>
        /// Creating a new association between contact to an account.
        /// </summary>
        CreateEnvMemberConnection = 304,
        /// <summary>
        /// Updating usage of an user on an env.
        /// </summary>
        UpdateUsage = 305,
        /// <summary>
        /// Getting Accounts to update/create/changed-Status to/of on SF 
        /// </summary>
        GetAccountsForSF = 306,
        /// <summary>
        /// Getting Contacts to update/create/changed-Status to/of on SF 
        /// </summary>
        GetContactsForSF = 307,
        /// <summary>
        /// Getting EnvMemberForSFs
        /// </summary>
        GetEnvMembersForSF = 308,
        /// <summary>
        /// Getting UsageForSFs
        /// </summary>
        GetUsageForSF = 309,
        /// <summary>
        /// Writes back the accounts process results to DB
        /// </summary>
        WriteFailedAccounts = 310,
        /// <summary>
        /// Writes back the contacts process results to DB
        /// </summary>
        WriteFailedContacts = 311,
        /// <summary>
        /// Writes back the SF Contact and Account Ids to DB
        /// </summary>
        UpdateSFEnvIds = 312,
        /// <summary>
        /// Writes back the SF Contact and User Ids to DB
        /// </summary>
        UpdateSFUsersIds = 313,
        /// <summary>
        /// Writes back the EnvMembers flow results to DB.
        /// </summary>
        WriteEnvMembersResults = 314,
        /// <summary>
        /// Writes back the Usage flow results to DB.
        /// </summary>
        WriteUsageResults = 315,
        /// <summary>
        /// Getting the leads to create on SF.
        /// </summary>
        GetLeadsForSF = 316,
        /// <summary>
        /// Writes the results after attempting to update SF
        /// </summary>
        WriteLeadsResults = 317,
        /// <summary>
        /// Some lead conversion failed, we need to ask the CRM team to a manual resolution
        /// </summary>
        WriteConvertLeadsFailed = 318,
        /// <summary>
        /// To Create Or Update Environment License
        /// </summary>
        CreateOrUpdateEnvLicense = 319,
        /// <summary>
        /// To get all the environment licenses.
        /// </summary>
        GetLicensesForSF = 320,
        /// <summary>
        /// Write the failed licenses to DB
        /// </summary>
        WriteFailedLicenses = 321,
        /// <summary>
        /// To Create Task in CRM for each seat overage update
        /// </summary>
        CreateTask = 322,
        /// <summary>
        /// To Create Opportunities in CRM for each seat overage update
        /// </summary>
        CreateOpportunity = 323,
        /// <summary>
        /// Getting the tasks to create on SF.
        /// </summary>
        GetTasksForSF = 324,
        /// <summary>
        /// Writes back the tasks flow results to DB.
        /// </summary>
        WriteTasksResults = 325,
        /// <summary>
        /// get who is info for sn and container
        /// </summary>
        GetWhoIsInfo = 326,
        /// <summary>
        /// To convert a lead once it has significant activity
        /// </summary>
        ConvertLead = 327,
        /// <summary>
        /// To get list of converted leads
        /// </summary>
        GetConvertLeadsForSF = 328,
        /// <summary>
        /// Write convert results into DB
        /// </summary>
        WriteConvertLeadsResults = 329,
        /// <summary>
        /// Get last activity date of containers for opportunities
        /// </summary>
        GetActivityGradeForOpportunitiesSF = 330,
        /// <summary>
        /// Write results into DB
        /// </summary>
        WriteOpportunities = 331
    }
}
