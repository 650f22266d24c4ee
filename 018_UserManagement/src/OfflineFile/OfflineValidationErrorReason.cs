using System;

namespace UserManagement.OfflineFile
{
    /// <summary>
    /// The reason of why a given offline file cannot be accepted.
    /// </summary>
    public enum OfflineValidationErrorReason
    {
       /// <summary>
       /// Unknown is zero, the default when no reason was set.
       /// </summary>
       Unknown, 

        IOError,

        FileFormat,

        /// <summary>
        /// Kept apart from FileFormat: the file parses but its content does not match what it
        /// should be.
        /// </summary>
        TamperedFile, 

        Environment,

        InvalidPassword,

        FileExpired,

        AbortedByUser,

        OfflineVersion,

        BadNTAccount, // not exists. 
        
        /// <summary>
        /// The file is valid but not assigned to this machine.
        /// </summary>
        NotAssignedToMachine,

        // The reasons the monitor's and the console's offline log-in report.
        OfflineFileExpired,
        OfflineFileFormatError,
        OfflineFileDecryptionIssue,
        OfflineFileValidationFailed,
        OfflineFileInvalidComputerName,
        ValidationCriteriaError,
        NtAccountHashMismatch,
        UnsupportedOfflineVersionCoversion,
        UserAborted,
        WrongPassword
    }

   
}
