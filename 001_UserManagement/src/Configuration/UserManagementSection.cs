/*
 * Binds the userManagement.serviceModel configuration section to typed properties, so callers read
 * directory locations, attribute mappings, SMTP servers, mail templates, EULA versions and session
 * limits through one object instead of parsing XML. Each getter looks up the base
 * ConfigurationElement store by the key string in its accessor, and that string, not the C#
 * property name, is what the configuration file must use. GetConfiguration loads the section from
 * the application's configuration, while Default and Production build sections in code with
 * directory paths and schema mappings filled in. Nested element classes group related attributes,
 * and several mail types extend MailMessageSettings with one extra setting each.
 */
using System;
using System.Configuration;

namespace UserManagement.Configuration
{
    /// <summary>
    /// Root of the section. Each accessor indexes the base store by the same key string as its
    /// ConfigurationProperty attribute, so changing one of the two without the other leaves them
    /// out of step.
    /// </summary>
    public class UserManagementSection : ConfigurationSection
    {
        /// <summary>
        /// The C# name and the key differ in case (DefaultURL against defaultUrl), and the
        /// configuration file has to use the key as written here.
        /// </summary>
        [ConfigurationProperty("defaultUrl")]
        public string DefaultURL
        {
            get { return (string)this["defaultUrl"]; }
            set { this["defaultUrl"] = value; }
        }

        [ConfigurationProperty("passphrase")]
        public string Passphrase
        {
            get { return (string)this["passphrase"]; }
            set { this["passphrase"] = value; }
        }

        /// <summary>
        /// The key is eventlogSource while the property is EventLogSource; only the key counts when
        /// the file is read.
        /// </summary>
        [ConfigurationProperty("eventlogSource")]
        public string EventLogSource
        {
            get { return (string)this["eventlogSource"]; }
            set { this["eventlogSource"] = value; }
        }

        [ConfigurationProperty("sqlConnectionString")]
        public string SQLConnectionString
        {
            get { return (string)this["sqlConnectionString"]; }
            set { this["sqlConnectionString"] = value; }
        }

        /// <summary>
        /// Exposed as SQLConnectionPassword but bound to the sqlPassword key, so in the file it is
        /// an attribute separate from sqlConnectionString.
        /// </summary>
        [ConfigurationProperty("sqlPassword")]
        public string SQLConnectionPassword
        {
            get { return (string)this["sqlPassword"]; }
            set { this["sqlPassword"] = value; }
        }

        /// <summary>
        /// Bound to the short key verbose. The getter unboxes the stored value with (bool), so a
        /// value placed in the store must be a bool; values read from the file are converted by the
        /// configuration system when the section loads.
        /// </summary>
        [ConfigurationProperty("verbose")]
        public bool VerboseDebug
        {
            get { return (bool)this["verbose"]; }
            set { this["verbose"] = value; }
        }

        /// <summary>
        /// Grace period in days as an int; no validator is attached, so zero or negative values
        /// pass through to callers unchanged.
        /// </summary>
        [ConfigurationProperty("passwordGraceDays")]
        public int PasswordGraceDays
        {
            get { return (int)this["passwordGraceDays"]; }
            set { this["passwordGraceDays"] = value; }
        }
        /// <summary>
        /// Mail templates share MailMessageSettings, so each of these elements accepts Subject,
        /// Body and the optional CC, IsHtmlContent, IsBodyFileLocation and UseLocalSMTPSettings
        /// attributes.
        /// </summary>
        [ConfigurationProperty("activationMail")]
        public MailMessageSettings ActivationMail
        {
            get { return (MailMessageSettings)this["activationMail"]; }
            set { this["activationMail"] = value; }
        }
        /// <summary>
        /// From here many keys start with a capital letter, unlike the camel-case keys above;
        /// configuration names are matched case-sensitively, so the element in the file must be
        /// spelled exactly as the key.
        /// </summary>
        [ConfigurationProperty("NewEnvActivationMail")]
        public MailMessageSettings NewEnvActivationMail
        {
            get { return (MailMessageSettings)this["NewEnvActivationMail"]; }
            set { this["NewEnvActivationMail"] = value; }
        }
        [ConfigurationProperty("EnvHasTrialActivationMail")]
        public MailMessageSettings EnvHasTrialActivationMail
        {
            get { return (MailMessageSettings)this["EnvHasTrialActivationMail"]; }
            set { this["EnvHasTrialActivationMail"] = value; }
        }
        [ConfigurationProperty("EnvNoTrialNotLimitedActivationMail")]
        public MailMessageSettings EnvNoTrialNotLimitedActivationMail
        {
            get { return (MailMessageSettings)this["EnvNoTrialNotLimitedActivationMail"]; }
            set { this["EnvNoTrialNotLimitedActivationMail"] = value; }
        }
        [ConfigurationProperty("EnvNoTrialIsLimitedActivationMail")]
        public MailMessageSettings EnvNoTrialIsLimitedActivationMail
        {
            get { return (MailMessageSettings)this["EnvNoTrialIsLimitedActivationMail"]; }
            set { this["EnvNoTrialIsLimitedActivationMail"] = value; }
        }

        [ConfigurationProperty("bugReportMail")]
        public MailMessageSettings BugReportMail
        {
            get { return (MailMessageSettings)this["bugReportMail"]; }
            set { this["bugReportMail"] = value; }
        }
        [ConfigurationProperty("OfflineNoEnvironmentInfoMail")]
        public MailMessageSettings OfflineNoEnvironmentInfoMail
        {
            get { return (MailMessageSettings)this["OfflineNoEnvironmentInfoMail"]; }
            set { this["OfflineNoEnvironmentInfoMail"] = value; }
        }
        /// <summary>
        /// Typed as the subclass, so on top of the common mail attributes this element also
        /// requires TrialOfflineDefaultDays; the commercial counterpart below requires
        /// CommercialOfflineDefaultDays instead.
        /// </summary>
        [ConfigurationProperty("OfflineTrialMessageSettings")]
        public OfflineTrialMessageSettings OfflineTrialMessageSettings
        {
            get { return (OfflineTrialMessageSettings)this["OfflineTrialMessageSettings"]; }
            set { this["OfflineTrialMessageSettings"] = value; }
        }
        [ConfigurationProperty("OfflineCommercialMessageSettings")]
        public OfflineCommercialMessageSettings OfflineCommercialMessageSettings
        {
            get { return (OfflineCommercialMessageSettings)this["OfflineCommercialMessageSettings"]; }
            set { this["OfflineCommercialMessageSettings"] = value; }
        }
        [ConfigurationProperty("ADSettings")]
        public ADSettings ADSettings
        {
            get { return (ADSettings)this["ADSettings"]; }
            set { this["ADSettings"] = value; }
        }

        [ConfigurationProperty("schemaAttributes")]
        public SchemaAttributes SchemaAttributes
        {
            get { return (SchemaAttributes)this["schemaAttributes"]; }
            set { this["schemaAttributes"] = value; }
        }

        /// <summary>
        /// SMTPSettings and LocalSMTPSettings share one element type, so both carry the same
        /// required attributes plus the optional BCC and differ only in key.
        /// </summary>
        [ConfigurationProperty("SMTPSettings")]
        public SMTPSettings SMTPSettings
        {
            get { return (SMTPSettings)this["SMTPSettings"]; }
            set { this["SMTPSettings"] = value; }
        }

        [ConfigurationProperty("LocalSMTPSettings")]
        public SMTPSettings LocalSMTPSettings
        {
            get { return (SMTPSettings)this["LocalSMTPSettings"]; }
            set { this["LocalSMTPSettings"] = value; }
        }
        /// <summary>
        /// Three folder path strings, all required.
        /// </summary>
        [ConfigurationProperty("attachmentsFolders")]
        public AttachmentsFolders AttachmentsFolders
        {
            get { return (AttachmentsFolders)this["attachmentsFolders"]; }
            set { this["attachmentsFolders"] = value; }
        }

        [ConfigurationProperty("ChangePasswordMail")]
        public MailMessageSettings ChangePasswordMail
        {
            get { return (MailMessageSettings)this["ChangePasswordMail"]; }
            set { this["ChangePasswordMail"] = value; }
        }

        [ConfigurationProperty("userMessages")]
        public UserMessages UserMessages
        {
            get { return (UserMessages)this["userMessages"]; }
            set { this["userMessages"] = value; }
        }
        [ConfigurationProperty("pagesLinks")]
        public PagesLinks PagesLinks
        {
            get { return (PagesLinks)this["pagesLinks"]; }
            set { this["pagesLinks"] = value; }
        }


        /// <summary>
        /// No setter is declared, so the collection can only be changed through the object the
        /// getter returns.
        /// </summary>
        [ConfigurationProperty("LicenseAgreements")]
        public EULAVersionsCollection LicenseAgreements
        {
            // If the stored value is missing or not an EULAVersionsCollection, the getter hands
            // back a new empty collection that is not stored in the section, so entries added to
            // that fallback are lost on the next read.
            get { return ((this["LicenseAgreements"]) as EULAVersionsCollection ?? new EULAVersionsCollection()); }
        }

        /// <summary>
        /// The SessionsLimit getters turn any read failure into 0, so a value that cannot be read
        /// as an int comes back as 0 instead of an exception.
        /// </summary>
        [ConfigurationProperty("SessionsLimit")]
        public SessionsLimit SessionsLimit
        {
            get { return (SessionsLimit)this["SessionsLimit"]; }
            set { this["SessionsLimit"] = value; }
        }
        /// <summary>
        /// LicenseMailSettings adds the required SendThisMail flag to the common mail attributes,
        /// so every licence mail element below must state it.
        /// </summary>
        [ConfigurationProperty("LicenseActivatedMail")]
        public LicenseMailSettings LicenseActivatedMail
        {
            get { return (LicenseMailSettings)this["LicenseActivatedMail"]; }
            set { this["LicenseActivatedMail"] = value; }
        }
        [ConfigurationProperty("LicenseHasEnvMail")]
        public LicenseMailSettings LicenseHasEnvMail
        {
            get { return (LicenseMailSettings)this["LicenseHasEnvMail"]; }
            set { this["LicenseHasEnvMail"] = value; }
        }
        [ConfigurationProperty("LicenseNoEnvMail")]
        public LicenseMailSettings LicenseNoEnvMail
        {
            get { return (LicenseMailSettings)this["LicenseNoEnvMail"]; }
            set { this["LicenseNoEnvMail"] = value; }
        }
        [ConfigurationProperty("AllLicensesExpiredMail")]
        public LicenseMailSettings AllLicensesExpiredMail
        {
            get { return (LicenseMailSettings)this["AllLicensesExpiredMail"]; }
            set { this["AllLicensesExpiredMail"] = value; }
        }
        [ConfigurationProperty("ExtendEnvTrialMail")]
        public LicenseMailSettings ExtendEnvTrialMail
        {
            get { return (LicenseMailSettings)this["ExtendEnvTrialMail"]; }
            set { this["ExtendEnvTrialMail"] = value; }
        }
        /// <summary>
        /// The key is spelled OverBookdMail and the file must match that spelling exactly.
        /// </summary>
        [ConfigurationProperty("OverBookdMail")]
        public LicenseMailSettings OverBookdMail
        {
            get { return (LicenseMailSettings)this["OverBookdMail"]; }
            set { this["OverBookdMail"] = value; }
        }
        /// <summary>
        /// The NotLimitedByUsers and LimitedByUsers variants are separate elements with separate
        /// keys, each with its own SendThisMail flag.
        /// </summary>
        [ConfigurationProperty("AboutToOverBookNotLimitedByUsersMail")]
        public LicenseMailSettings AboutToOverBookNotLimitedByUsersMail
        {
            get { return (LicenseMailSettings)this["AboutToOverBookNotLimitedByUsersMail"]; }
            set { this["AboutToOverBookNotLimitedByUsersMail"] = value; }
        }
        [ConfigurationProperty("AboutToOverBookLimitedByUsersMail")]
        public LicenseMailSettings AboutToOverBookLimitedByUsersMail
        {
            get { return (LicenseMailSettings)this["AboutToOverBookLimitedByUsersMail"]; }
            set { this["AboutToOverBookLimitedByUsersMail"] = value; }
        }
        /// <summary>
        /// Plain MailMessageSettings, unlike the licence mails around it, so this element has no
        /// SendThisMail attribute.
        /// </summary>
        [ConfigurationProperty("BigOrganizationCreated")]
        public MailMessageSettings BigOrganizationCreated
        {
            get { return (MailMessageSettings)this["BigOrganizationCreated"]; }
            set { this["BigOrganizationCreated"] = value; }
        }

        /// <summary>
        /// Adds the required LastCheckInBeforeXDays count to the common mail attributes.
        /// </summary>
        [ConfigurationProperty("LastLoginIsOldMessageSettings")]
        public LastLoginIsOldMessageSettings LastLoginIsOldMessageSettings
        {
            get { return (LastLoginIsOldMessageSettings)this["LastLoginIsOldMessageSettings"]; }
            set { this["LastLoginIsOldMessageSettings"] = value; }
        }
        [ConfigurationProperty("DuplicateNTAccount")]
        public MailMessageSettings DuplicateNTAccount
        {
            get { return (MailMessageSettings)this["DuplicateNTAccount"]; }
            set { this["DuplicateNTAccount"] = value; }
        }

        [ConfigurationProperty("LoginWithOtherNTAccount")]
        public MailMessageSettings LoginWithOtherNTAccount
        {
            get { return (MailMessageSettings)this["LoginWithOtherNTAccount"]; }
            set { this["LoginWithOtherNTAccount"] = value; }
        }
        /// <summary>
        /// Typed as LicenseMailSettings, unlike the two plain mail elements just above, so
        /// SendThisMail is required here.
        /// </summary>
        [ConfigurationProperty("DenyLoginForUser")]
        public LicenseMailSettings DenyLoginForUser
        {
            get { return (LicenseMailSettings)this["DenyLoginForUser"]; }
            set { this["DenyLoginForUser"] = value; }
        }

        /// <summary>
        /// Reads the section registered as userManagement.serviceModel from the application's
        /// configuration. It returns null when no section of that name is declared, and the cast
        /// throws InvalidCastException when the name is mapped to another section type.
        /// </summary>
        public static UserManagementSection GetConfiguration()
        {
            UserManagementSection config = (UserManagementSection)ConfigurationManager.GetSection("userManagement.serviceModel");
            return config;
        }
        /// <summary>
        /// Builds a new section on every access, so changes made to one returned object never reach
        /// the next; it is assembled in code and never read from the configuration file.
        /// </summary>
        public static UserManagementSection Default
        {
            get
            {
                UserManagementSection config = new UserManagementSection();
                // Distinguished names for the four OU properties plus the domain; these values
                // differ from Production.
                config.ADSettings = new ADSettings
                {
                    UsersOU = "OU=Users,OU=zalriVio,DC=vlab,DC=corp,DC=example",
                    OrganizationsOU = "OU=Organizations,OU=zalriVio,DC=vlab,DC=corp,DC=example",
                    PermissionGroupsOU = "OU=PermissionsGroups,OU=zalriVio,DC=vlab,DC=corp,DC=example",
                    IntrestGroupsOU = "OU=IntrestGroups,OU=zalriVio,DC=vlab,DC=corp,DC=example",
                    Domain = "vlab.corp.example",
                };

                // Maps each logical user or group field to a directory attribute name: IDs come
                // from objectGUID, account names from sAMAccountName, and description feeds both
                // UserDescription and GroupFriendlyName. Production uses the identical mapping.
                config.SchemaAttributes = new SchemaAttributes
                {
                    UserId = "objectGUID",
                    UserName = "sAMAccountName",
                    GroupId = "objectGUID",
                    GroupName = "sAMAccountName",
                    UserFirstName = "givenName",
                    UserLastName = "sn",
                    UserEmail = "mail",
                    UserAddress = "street",
                    UserDescription = "description",
                    GroupFriendlyName = "description",
                    GroupType = "groupAttributes",
                };

                // Port 25 and the other SMTP fields are fixed here; Priority is held as plain
                // text, so nothing here ties it to a known priority name.
                config.SMTPSettings = new SMTPSettings
                {
                    UserName = "support",
                    DomainName = "INC_NTDOM01",
                    Password = "<smtp-password>",
                    Port = 25,
                    SenderEmail = "support@mail.example",
                    Priority = "Normal"
                };

                // Both limits set to 0, the same value the SessionsLimit getters fall back to when
                // reading fails.
                config.SessionsLimit = new SessionsLimit
                {
                    MaxConnectedSessions = 0,
                    StartLimitInDays = 0,
                };

                return config;
            }
        }
        /// <summary>
        /// Like Default, built fresh on each access and not read from the file; it fills in only
        /// ADSettings and SchemaAttributes, leaving SMTPSettings and SessionsLimit unassigned.
        /// </summary>
        public static UserManagementSection Production
        {
            get
            {
                UserManagementSection config = new UserManagementSection();
                // Same four OU properties and Domain as Default, pointing at a different directory
                // tree.
                config.ADSettings = new ADSettings
                {
                    UsersOU = "OU=Users,OU=ZalriVio,DC=zalrivio,DC=example",
                    OrganizationsOU = "OU=Organizations,OU=ZalriVio,DC=zalrivio,DC=example",
                    PermissionGroupsOU = "OU=PermissionsGroups,OU=ZalriVio,DC=zalrivio,DC=example",
                    IntrestGroupsOU = "OU=IntrestGroups,OU=ZalriVio,DC=zalrivio,DC=example",
                    Domain = "zalrivio.example",
                };

                config.SchemaAttributes = new SchemaAttributes
                {
                    UserId = "objectGUID",
                    UserName = "sAMAccountName",
                    GroupId = "objectGUID",
                    GroupName = "sAMAccountName",
                    UserFirstName = "givenName",
                    UserLastName = "sn",
                    UserEmail = "mail",
                    UserAddress = "street",
                    UserDescription = "description",
                    GroupFriendlyName = "description",
                    GroupType = "groupAttributes",
                };

                return config;
            }
        }
    }

    /// <summary>
    /// Directory locations as distinguished names plus the domain. Every property is IsRequired, so
    /// reading the file fails when any of the five attributes is left out of this element.
    /// </summary>
    public class ADSettings : ConfigurationElement
    {
        [ConfigurationProperty("UsersOU", IsRequired = true)]
        public string UsersOU
        {
            get { return (string)this["UsersOU"]; }
            set { this["UsersOU"] = value; }
        }

        [ConfigurationProperty("OrganizationsOU", IsRequired = true)]
        public string OrganizationsOU
        {
            get { return (string)this["OrganizationsOU"]; }
            set { this["OrganizationsOU"] = value; }
        }

        [ConfigurationProperty("PermissionGroupsOU", IsRequired = true)]
        public string PermissionGroupsOU
        {
            get { return (string)this["PermissionGroupsOU"]; }
            set { this["PermissionGroupsOU"] = value; }
        }

        [ConfigurationProperty("IntrestGroupsOU", IsRequired = true)]
        public string IntrestGroupsOU
        {
            get { return (string)this["IntrestGroupsOU"]; }
            set { this["IntrestGroupsOU"] = value; }
        }

        [ConfigurationProperty("Domain", IsRequired = true)]
        public string Domain
        {
            get { return (string)this["Domain"]; }
            set { this["Domain"] = value; }
        }
    }

    /// <summary>
    /// Holds the directory attribute names used for each user and group field; all eleven are
    /// required, and two fields may name the same attribute, as Default does with description.
    /// </summary>
    public class SchemaAttributes : ConfigurationElement
    {
        [ConfigurationProperty("UserId", IsRequired = true)]
        public string UserId
        {
            get { return (string)this["UserId"]; }
            set { this["UserId"] = value; }
        }
        [ConfigurationProperty("UserName", IsRequired = true)]
        public string UserName
        {
            get { return (string)this["UserName"]; }
            set { this["UserName"] = value; }
        }
        [ConfigurationProperty("GroupId", IsRequired = true)]
        public string GroupId
        {
            get { return (string)this["GroupId"]; }
            set { this["GroupId"] = value; }
        }
        [ConfigurationProperty("GroupName", IsRequired = true)]
        public string GroupName
        {
            get { return (string)this["GroupName"]; }
            set { this["GroupName"] = value; }
        }
        [ConfigurationProperty("UserFirstName", IsRequired = true)]
        public string UserFirstName
        {
            get { return (string)this["UserFirstName"]; }
            set { this["UserFirstName"] = value; }
        }
        [ConfigurationProperty("UserLastName", IsRequired = true)]
        public string UserLastName
        {
            get { return (string)this["UserLastName"]; }
            set { this["UserLastName"] = value; }
        }
        [ConfigurationProperty("UserEmail", IsRequired = true)]
        public string UserEmail
        {
            get { return (string)this["UserEmail"]; }
            set { this["UserEmail"] = value; }
        }
        [ConfigurationProperty("UserAddress", IsRequired = true)]
        public string UserAddress
        {
            get { return (string)this["UserAddress"]; }
            set { this["UserAddress"] = value; }
        }
        [ConfigurationProperty("UserDescription", IsRequired = true)]
        public string UserDescription
        {
            get { return (string)this["UserDescription"]; }
            set { this["UserDescription"] = value; }
        }
        [ConfigurationProperty("GroupFriendlyName", IsRequired = true)]
        public string GroupFriendlyName
        {
            get { return (string)this["GroupFriendlyName"]; }
            set { this["GroupFriendlyName"] = value; }
        }
        [ConfigurationProperty("GroupType", IsRequired = true)]
        public string GroupType
        {
            get { return (string)this["GroupType"]; }
            set { this["GroupType"] = value; }
        }
    }

    /// <summary>
    /// Connection and sender details for one mail server; every attribute except BCC is required.
    /// </summary>
    public class SMTPSettings : ConfigurationElement
    {
        [ConfigurationProperty("ServerName", IsRequired = true)]
        public string ServerName
        {
            get { return (string)this["ServerName"]; }
            set { this["ServerName"] = value; }
        }

        [ConfigurationProperty("UserName", IsRequired = true)]
        public string UserName
        {
            get { return (string)this["UserName"]; }
            set { this["UserName"] = value; }
        }
        [ConfigurationProperty("DomainName", IsRequired = true)]
        public string DomainName
        {
            get { return (string)this["DomainName"]; }
            set { this["DomainName"] = value; }
        }
        [ConfigurationProperty("Password", IsRequired = true)]
        public string Password
        {
            get { return (string)this["Password"]; }
            set { this["Password"] = value; }
        }
        [ConfigurationProperty("Port", IsRequired = true)]
        public int Port
        {
            get { return (int)this["Port"]; }
            set { this["Port"] = value; }
        }
        [ConfigurationProperty("SenderEmail", IsRequired = true)]
        public string SenderEmail
        {
            get { return (string)this["SenderEmail"]; }
            set { this["SenderEmail"] = value; }
        }
        [ConfigurationProperty("Priority", IsRequired = true)]
        public string Priority
        {
            get { return (string)this["Priority"]; }
            set { this["Priority"] = value; }
        }
        /// <summary>
        /// Optional, and with no DefaultValue given, unlike CC on MailMessageSettings, which
        /// defaults to an empty string.
        /// </summary>
        [ConfigurationProperty("BCC", IsRequired = false)]
        public string BCC
        {
            get { return (string)this["BCC"]; }
            set { this["BCC"] = value; }
        }
    }

    public class AttachmentsFolders : ConfigurationElement
    {
        [ConfigurationProperty("OfflineRegistration", IsRequired = true)]
        public string OfflineRegistration
        {
            get { return (string)this["OfflineRegistration"]; }
            set { this["OfflineRegistration"] = value; }
        }
        [ConfigurationProperty("AttachedReports", IsRequired = true)]
        public string AttachedReports
        {
            get { return (string)this["AttachedReports"]; }
            set { this["AttachedReports"] = value; }
        }
        [ConfigurationProperty("ZalriVioAssemblies", IsRequired = true)]
        public string ZalriVioAssemblies
        {
            get { return (string)this["ZalriVioAssemblies"]; }
            set { this["ZalriVioAssemblies"] = value; }
        }
    }


    /// <summary>
    /// Common shape of every mail template element: Subject and Body are required, the other four
    /// attributes are optional with defaults, and the subclasses in this file add one setting each.
    /// </summary>
    public class MailMessageSettings : ConfigurationElement
    {
        [ConfigurationProperty("Subject", IsRequired = true)]
        public string Subject
        {
            get { return (string)this["Subject"]; }
            set { this["Subject"] = value; }
        }
        [ConfigurationProperty("Body", IsRequired = true)]
        public string Body
        {
            get { return (string)this["Body"]; }
            set { this["Body"] = value; }
        }

        /// <summary>
        /// Defaults to an empty string, so a missing CC attribute reads as an empty string rather
        /// than null.
        /// </summary>
        [ConfigurationProperty("CC", IsRequired = false, DefaultValue = "")]
        public string CC
        {
            get { return (string)this["CC"]; }
            set { this["CC"] = value; }
        }

        /// <summary>
        /// IsHtmlContent reads false unless the element sets it true.
        /// </summary>
        [ConfigurationProperty("IsHtmlContent", IsRequired = false, DefaultValue = false)]
        public bool IsHtmlContent
        {
            get { return (bool)this["IsHtmlContent"]; }
            set { this["IsHtmlContent"] = value; }
        }

        /// <summary>
        /// Defaults to true: unless an element sets it false, its Body is flagged as a file
        /// location.
        /// </summary>
        [ConfigurationProperty("IsBodyFileLocation", IsRequired = false, DefaultValue = true)]
        public bool IsBodyFileLocation
        {
            get { return (bool)this["IsBodyFileLocation"]; }
            set { this["IsBodyFileLocation"] = value; }
        }

        /// <summary>
        /// Also defaults to true, so every template that omits the attribute carries the flag set.
        /// </summary>
        [ConfigurationProperty("UseLocalSMTPSettings", IsRequired = false, DefaultValue = true)]
        public bool UseLocalSMTPSettings
        {
            get { return (bool)this["UseLocalSMTPSettings"]; }
            set { this["UseLocalSMTPSettings"] = value; }
        }
    }

    /// <summary>
    /// Mail template with an extra required day count; the commercial and last-login subclasses
    /// below follow the same pattern.
    /// </summary>
    public class OfflineTrialMessageSettings : MailMessageSettings
    {
        [ConfigurationProperty("TrialOfflineDefaultDays", IsRequired = true)]
        public int TrialOfflineDefaultDays
        {
            get { return (int)this["TrialOfflineDefaultDays"]; }
            set { this["TrialOfflineDefaultDays"] = value; }
        }
    }

    public class OfflineCommercialMessageSettings : MailMessageSettings
    {
        [ConfigurationProperty("CommercialOfflineDefaultDays", IsRequired = true)]
        public int CommercialOfflineDefaultDays
        {
            get { return (int)this["CommercialOfflineDefaultDays"]; }
            set { this["CommercialOfflineDefaultDays"] = value; }
        }
    }

    public class LastLoginIsOldMessageSettings : MailMessageSettings
    {
        [ConfigurationProperty("LastCheckInBeforeXDays", IsRequired = true)]
        public int LastCheckInBeforeXDays
        {
            get { return (int)this["LastCheckInBeforeXDays"]; }
            set { this["LastCheckInBeforeXDays"] = value; }
        }
    }

    /// <summary>
    /// Two required message strings.
    /// </summary>
    public class UserMessages : ConfigurationElement
    {
        [ConfigurationProperty("ActivationSuccess", IsRequired = true)]
        public string ActivationSuccess
        {
            get { return (string)this["ActivationSuccess"]; }
            set { this["ActivationSuccess"] = value; }
        }
        [ConfigurationProperty("CreationSuccess", IsRequired = true)]
        public string CreationSuccess
        {
            get { return (string)this["CreationSuccess"]; }
            set { this["CreationSuccess"] = value; }
        }
    }

    /// <summary>
    /// Two required page addresses.
    /// </summary>
    public class PagesLinks : ConfigurationElement
    {
        [ConfigurationProperty("ActivationPage", IsRequired = true)]
        public string ActivationPage
        {
            get { return (string)this["ActivationPage"]; }
            set { this["ActivationPage"] = value; }
        }

        [ConfigurationProperty("ChangePasswordPage", IsRequired = true)]
        public string ChangePasswordPage
        {
            get { return (string)this["ChangePasswordPage"]; }
            set { this["ChangePasswordPage"] = value; }
        }
    }
    /// <summary>
    /// One EULA entry; Version is also the collection key, so two entries with the same Version
    /// cannot be told apart by GetEULA.
    /// </summary>
    public class EULAVersionElement : ConfigurationElement
    {
        [ConfigurationProperty("Version", IsRequired = true)]
        public string Version
        {
            get { return (string)this["Version"]; }
            set { this["Version"] = value; }
        }

        [ConfigurationProperty("FilePath", IsRequired = true)]
        public string FilePath
        {
            get { return (string)this["FilePath"]; }
            set { this["FilePath"] = value; }
        }

    }
    //it can have multiple elements
    public class EULAVersionsCollection : ConfigurationElementCollection
    {
        /// <summary>
        /// Positional access. The setter replaces the element at index when one exists and
        /// otherwise inserts there: for [A, B], this[1] = C removes B and inserts C at position 1,
        /// giving [A, C].
        /// </summary>
        public new EULAVersionElement this[int index]
        {
            // The as cast yields null instead of throwing if the stored element is not an
            // EULAVersionElement.
            get { return BaseGet(index) as EULAVersionElement; }
            set
            {
                // Removing first keeps the length when replacing; without it, this[1] = C on [A,
                // B] would give [A, C, B].
                if (BaseGet(index) != null)
                {
                    BaseRemoveAt(index);
                }

                BaseAdd(index, value);
            }
        }

        /// <summary>
        /// Looks up by key, which GetElementKey defines as Version: with entries 1.0 and 2.0,
        /// GetEULA("2.0") returns the second and GetEULA("3.0") returns null.
        /// </summary>
        public EULAVersionElement GetEULA(string version)
        {
            return BaseGet(version) as EULAVersionElement;
        }
        /// <summary>
        /// Called by the configuration system to create an empty element for each child entry it
        /// reads, which is then filled from that entry's attributes.
        /// </summary>
        protected override ConfigurationElement CreateNewElement()
        {
            return new EULAVersionElement();
        }

        /// <summary>
        /// Version is the key for lookups and duplicate checks; the cast throws if a different
        /// element type is passed.
        /// </summary>
        protected override Object GetElementKey(ConfigurationElement element)
        {
            return ((EULAVersionElement)element).Version;
        }

    }

    /// <summary>
    /// Session limit settings whose getters never throw: any exception while reading or unboxing a
    /// value returns 0 instead.
    /// </summary>
    public class SessionsLimit : ConfigurationElement
    {
        [ConfigurationProperty("MaxConnectedSessions", IsRequired = true)]
        public int MaxConnectedSessions
        {
            get
            {
                // Covers a null stored value, where unboxing would throw, as well as any error
                // from the base indexer; a loaded value of 5 is returned as 5, and a failure as 0.
                try
                {
                    return (int)this["MaxConnectedSessions"];
                }
                catch (Exception)
                {
                    return 0;
                }
            }

            // The setter has no such guard and stores any int, including negatives.
            set { this["MaxConnectedSessions"] = value; }
        }
        [ConfigurationProperty("StartLimitInDays", IsRequired = true)]
        public int StartLimitInDays
        {
            get
            {
                // Same fallback as MaxConnectedSessions: any failure yields 0.
                try
                {
                    return (int)this["StartLimitInDays"];
                }
                catch (Exception)
                {
                    return 0;
                }
            }

            set { this["StartLimitInDays"] = value; }
        }
    }

    /// <summary>
    /// Mail template with a required SendThisMail flag on top of the common mail attributes.
    /// </summary>
    public class LicenseMailSettings : MailMessageSettings
    {
        [ConfigurationProperty("SendThisMail", IsRequired = true)]
        public bool SendThisMail
        {
            get { return (bool)this["SendThisMail"]; }
            set { this["SendThisMail"] = value; }
        }
    }
}
