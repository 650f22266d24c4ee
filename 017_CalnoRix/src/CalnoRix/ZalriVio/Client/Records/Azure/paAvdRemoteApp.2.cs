namespace CalnoRix.ZalriVio.Client.Records.Azure
{
    using System;

    /// <summary>
    /// Dummy record used for indexing purposes to ensure folder building.
    /// </summary>
    /// <remarks>
    /// This class is used only internally by the paServer and will not be passed out to the Console.
    /// <para>
    /// The pattern for the identities was thought out based on what in needed from them and what I found online:
    /// <see href="https://learn.microsoft.com/en-us/windows-server/remote/remote-desktop-services/desktop-hosting-logical-architecture"/>
    /// </para>
    /// </remarks>
    /// <seealso cref="paAzureBaseRecord" />
    public class paAvdRemoteApp : paAzureBaseRecord
    {
        /// <summary>
        /// Remote apps derive straight from paAzureBaseRecord, so they carry no SubscriptionGuid.
        /// </summary>
        public paAvdRemoteApp(DB.AvdRemoteAppCreationParams param) :
            base(param)
        {
        }

        /// <inheritdoc />
        public override string Identity
        {
            get
            {
                // Example: Name "Calc" in application group "AG1" gives "Calc in AG1".
                return $"{Convert.ToString(Properties["Name"].GetStringValue())} in {Properties["AvdApplicationGroup"].GetStringValue()}";
            }
        }

        /// <inheritdoc />
        public override eEntityType EntityType => eEntityType.AvdRemoteApp;

        /// <summary>
        /// This is null when the entry or its value is null. The Guid stays as stored text.
        /// </summary>
        public string AvdApplicationGroupGuid => Properties["AvdApplicationGroupGuid"]?.Value?.ToString();
    }
}
