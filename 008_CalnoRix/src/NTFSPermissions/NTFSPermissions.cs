/*
 * Data, exception and event types for moving account entries from source accounts to target
 * accounts. One MigrationAccounts object records a pair and its outcome, and a collection holds
 * many such pairs. ResultsMultiMigrate wraps that collection and turns it into a readable summary.
 * It also writes and reads the collection as XML through IXmlSerializable, nesting each entry
 * inside AccountsEntry and MigrationAccounts elements.
 */
using CalnoRix.Mutex;
using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Text;

namespace CalnoRix.NTFSPermissions
{
    /// <summary>
    /// Every property maps to an XML attribute, so an entry serializes as a single element carrying
    /// only attributes.
    /// </summary>
    [Serializable()]
    public class MigrationAccounts
    {
        public MigrationAccounts() { }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string SourceAccount { get; set; }
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string TargetAccount { get; set; }
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string SourceAccountSid { get; set; }
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string TargetAccountSid { get; set; }
        /// <summary>
        /// False marks the pair as failed in ResultsMultiMigrate.ToString.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool IsSuccess { get; set; }        
        /// <summary>
        /// Any non-empty text here switches the summary's closing sentence to the inherited-rights
        /// note; for failed entries it is also appended to their line.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string InheritMessage { get; set; }
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Path { get; set; }

    }


    public class RemoveInheritedPermissionException : Exception
    {
        public RemoveInheritedPermissionException() { }
        public RemoveInheritedPermissionException(string message) : base(message) { }
    }


    public class MigrationAccountsCollection : System.Collections.ObjectModel.Collection<MigrationAccounts>
    {
        public MigrationAccountsCollection()
            : base()
        { }
    }


    public class MigrateAborteException : Exception
    {
        public MigrateAborteException()
        {
        }

        public MigrateAborteException(string errorMessage)
            : base(errorMessage)
        {
        }

        public MigrateAborteException(string errorMessage, Exception innerException)
            : base(errorMessage, innerException)
        {
        }
    }


    public class MigrateErrorOccurredEventArgs : EventArgs
    {
        public MigrateErrorOccurredEventArgs() { }
        public MigrateErrorOccurredEventArgs(string errorMessage, string path) { this.ErrorMessage = errorMessage; this.Path = path; }

        public string Path { get; set; }

        public string ErrorMessage { get; set; }
    }


    /// <summary>
    /// Message is filled from the errorMessage argument, and Count stays 0 unless a count overload
    /// is used.
    /// </summary>
    public class MigrateProgressEventArgs : EventArgs
    {
        public MigrateProgressEventArgs() { }

        public MigrateProgressEventArgs(string path) { this.Path = path; }

        public MigrateProgressEventArgs(string errorMessage, string path) { this.Message = errorMessage; this.Path = path; }

        public MigrateProgressEventArgs(int count, string path) { this.Path = path; this.Count = count; }

        public MigrateProgressEventArgs(string errorMessage, int count, string path) { this.Message = errorMessage; this.Count = count; this.Path = path; }

        public string Message { get; set; }

        public int Count { get; set; }

        public string Path { get; set; }
    }


    [Serializable()]
    public class ResultsMultiMigrate : System.Xml.Serialization.IXmlSerializable
    {
        public ResultsMultiMigrate() { this.Collection = new MigrationAccountsCollection(); }

        /// <summary>
        /// Keeps the given collection reference; a null collection makes ToString fall back to
        /// base.ToString().
        /// </summary>
        public ResultsMultiMigrate(MigrationAccountsCollection collection) { this.Collection = collection; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public MigrationAccountsCollection Collection { get; set; }

        /// <summary>
        /// One line per failed entry, then one closing sentence: the inherited-rights note if any
        /// entry has an InheritMessage, otherwise "rest completed" after failures or "All
        /// completed" when none failed. Example: three entries, one failed with no InheritMessage,
        /// give one failure line plus the "rest completed" sentence.
        /// </summary>
        public override string ToString()
        {
            string result = base.ToString();
            try
            {
                StringBuilder sb = new StringBuilder();
                bool hasInherit = false;
                // The loop runs over a snapshot array, so it sees the entries present at copy
                // time.
                MigrationAccounts[] copied = new MigrationAccounts[Collection.Count];
                Collection.CopyTo(copied, 0);
                foreach (MigrationAccounts c in copied)
                {
                    if (!string.IsNullOrEmpty(c.InheritMessage))
                        hasInherit = true;

                    if (!c.IsSuccess)
                    {
                        sb.AppendLine(string.Format("Migrate for '{0}' to '{1}' failed. {2}", c.SourceAccount, c.TargetAccount, c.InheritMessage));
                    }
                }

                if (!string.IsNullOrEmpty(sb.ToString()))
                    sb.AppendLine(hasInherit == true ? "Some of the rights were inherited and therefore could not remove." : "\r\nThe rest completed successfully.");
                else
                    sb.AppendLine(hasInherit == true ? "Some of the rights were inherited and therefore could not remove." : "\r\nAll completed successfully.");


                result = sb.ToString();
            }
            catch { result = base.ToString(); }

            return result;
        }

        public System.Xml.Schema.XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Expects ResultsMultiMigrate as the current element and appends to the existing
        /// Collection; the loop stops at the first element not named AccountsEntry.
        /// </summary>
        public void ReadXml(System.Xml.XmlReader reader)
        {
            System.Xml.Serialization.XmlSerializer serialiser = new System.Xml.Serialization.XmlSerializer(typeof(MigrationAccounts));
            reader.ReadStartElement("ResultsMultiMigrate");
            while (reader.Name == "AccountsEntry" && reader.NodeType != System.Xml.XmlNodeType.EndElement)
            {
                reader.ReadStartElement("AccountsEntry");
                // This element is only a wrapper; the serializer reads its own nested
                // MigrationAccounts element, and the two ReadEndElement calls close the wrapper
                // and then AccountsEntry.
                reader.ReadStartElement("MigrationAccounts");
                MigrationAccounts Accounts = (MigrationAccounts)serialiser.Deserialize(reader);
                reader.ReadEndElement();
                this.Collection.Add(Accounts);
                reader.ReadEndElement();
                reader.MoveToContent();
            }
            reader.ReadEndElement();
        }

        /// <summary>
        /// Writes only the entries, leaving the enclosing element to the caller; ReadXml expects
        /// that element to be named ResultsMultiMigrate. Each entry is wrapped twice to match the
        /// reads in ReadXml.
        /// </summary>
        public void WriteXml(System.Xml.XmlWriter writer)
        {
            System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(MigrationAccounts));
            foreach (MigrationAccounts Accounts in this.Collection)
            {
                writer.WriteStartElement("AccountsEntry");
                writer.WriteStartElement("MigrationAccounts");
                serializer.Serialize(writer, Accounts);
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
        }
    }//end class
}//end namespace
