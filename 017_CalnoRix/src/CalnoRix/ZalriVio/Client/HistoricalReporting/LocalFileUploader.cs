/*
 * Writes a file's bytes to a folder path while impersonating a domain account picked by a policy
 * read from the registry. UploadFile buffers the input, resolves credentials through
 * GetIopFolderCredentials, impersonates, makes sure the target folder exists, writes the file and
 * then undoes the impersonation. The resolved policy and the machine domain are kept in fields for
 * later calls. Failures are logged, passed to the error callback and returned as false instead of
 * being thrown.
 */
using CalnoRix.ZalriVio.Client.Entities;
using CalnoRix.ZalriVio.Client.HistoricalReporting.Uploader.UploadRoutine;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Interfaces.Impl.Director;
using CalnoRix.ZalriVio.Client.Login;
using libSecureStream;
using CalnoRix.ZalriVio.SessionProviders;
using CalnoRix.ZalriVio.SensorsTesting.DataContracts;
using CalnoRix.ZalriVio.Uploader;
using CalnoRix.ZalriVio.Uploader.DataContracts;
using System;
using CalnoRix.DS;
using CalnoRix.DS.Cache;
using CalnoRix.Security;
using System.IO;
using System.DirectoryServices.ActiveDirectory;
using CalnoRix.ZalriVio.Client.ClusterMonitor;
using log4net;
using CalnoRix.Common;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting
{
    public class FileUploaderCreationArgs
    {
        public FileUploaderCreationArgs(IAmazonS3CredsProvider credsProvider, IUploaderService uploaderService, Action<Exception, string, bool> reportErrorCallback)
        {
            // Reads the on-premises flag from the global director at construction time; this
            // requires CloudDirector.Director to implement IZalriVioModeDetectorDetector,
            // otherwise the cast throws.
            IsOnPrem = ((IZalriVioModeDetectorDetector)CloudDirector.Director).IsOnPremises;
            CredsProvider = credsProvider;
            UploaderService = uploaderService;
            ReportErrorCallback = reportErrorCallback;
        }
        public string MonitorReceiverUrl { get; set; }
        public IAmazonS3CredsProvider CredsProvider { get; private set; }
        public bool IsOnPrem { get; private set; }
        public IUploaderService UploaderService { get; private set; }
        public Action<Exception, string, bool> ReportErrorCallback { get; private set; }
    }

    public class LocalFileUploader : IFileUploader
    {

        private bool _abort = false;

        private Action<Exception, string, bool> _reportErrorCallback;

        private static readonly ILog logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        #region IOP and IOP Credentials Folders Policy

        /// <summary>
        /// The numeric values match the integer stored under IOPFolderCredsPolicy in the registry.
        /// 0 (PrimaryDomain) is also the field's initial value and the fallback when the read
        /// fails.
        /// </summary>
        private enum IopCredsPolicy 
        {
            PrimaryDomain = 0,     
            PrimaryDomainFallback = 1,  
            ComputerDomain = 2,     
            NoCredentials = 3      
        }

        private const string LocalFileUploaderPolicyFolderNotFoundErrorMsg = "An error occurred while trying to upload activity files. The folder {0} was not found. Please validate that the path exists to resume activity files upload.";

        private const string LocalFileUploaderPolicyNoFolderPerMsg = "An error occurred while trying to upload activity files. The {0} cannot access the {1} folder. Please validate sufficient folder permissions to resume activity files upload.";
        
        /// <summary>
        /// GetIopFolderCredentials treats PrimaryDomain as "not yet resolved", so a policy that
        /// resolves to PrimaryDomain makes the registry be read again on every call.
        /// </summary>
        private IopCredsPolicy _iopCredsPolicy = IopCredsPolicy.PrimaryDomain;

        /// <summary>
        /// This field stays null until GetMachineDomain returns a value; after a failure it is
        /// still null, so the lookup is tried again on the next call.
        /// </summary>
        private string _machineDomain = null;

        private readonly object _lockObj = new object();
        #endregion

        /// <summary>
        /// Only ReportErrorCallback is kept from the arguments. The callback may be null, since
        /// every report goes through ?.Invoke.
        /// </summary>
        public LocalFileUploader(FileUploaderCreationArgs args)
        {
           
            _reportErrorCallback = args.ReportErrorCallback;
        }

        public void SetAbort(bool abort)
        {
            lock (_lockObj)
            {
                _abort = abort;
            }
        }

        public bool UploadFile(UploadFileRequest request)
        {
            var file = request.File;
            var inputStream = request.Stream;
            var inputState = request.State;
            IsxCredential impersonationCreds = null;
            var targetPath = request.TargetPath;
            logger.DebugFormat("UploadFile   ENTER");
            try
            {
                // Path.Combine throws ArgumentNullException for a null targetPath, which lands in
                // the general catch; an empty targetPath yields just the file name.
                var filePathtoWrite = Path.Combine(targetPath, file.InputFileName);
                var ms = ServiceMonitorInfo.Provider.GetMetadata();

                // Credentials are resolved before impersonation, and a null result is passed
                // straight to ImpersonationContext.
                impersonationCreds = GetIopFolderCredentials();

                logger.DebugFormat("IOP  is ACTIVE !   Impersonating user {0}\\{1}. Attempting to write files to path   '{2}' ", impersonationCreds?.UserDomain, impersonationCreds?.UserName, filePathtoWrite);

                using (var memoryStream = new MemoryStream())
                {
                    // The input is read fully before impersonation starts, so only the folder
                    // checks and the file write run under the impersonated identity.
                    inputStream.CopyTo(memoryStream); // read from souce memory
                    // This is declared outside the inner try so the finally can undo impersonation
                    // when Impersonate or any later step throws. If the constructor throws, it
                    // stays null and nothing is undone.
                    ImpersonationContext impersonationContext = null;
                    try
                    {
                        impersonationContext = new ImpersonationContext(impersonationCreds);
                        impersonationContext.Impersonate();
                        if (!Directory.Exists(targetPath))
                        {
                            try
                            {
                                // A creation failure is only logged; the check below then turns it
                                // into a FileNotFoundException.
                                Directory.CreateDirectory(targetPath);
                            }
                            catch (Exception ex)
                            {
                                logger.Error(string.Format("UploadFile.UploadFile error:  Could not create the missing UploadFile targetpath folder [{0}]. Exception= {1} \n{2}", targetPath, ex.Message, ex));
                            }
                        }
                        // Example: with targetPath "", Directory.Exists is false and
                        // CreateDirectory("") throws and is logged. IsNullOrEmpty is then true, so
                        // the folder-not-found message is thrown and handled by the
                        // FileNotFoundException catch.
                        if (string.IsNullOrEmpty(targetPath) || !Directory.Exists(targetPath))//verify it does not exist
                        {
                            var errMsg = string.Format(LocalFileUploaderPolicyFolderNotFoundErrorMsg, targetPath);
                            logger.DebugFormat("UploadFile  Folder does not exists. Cannot write files to target path   {0}", targetPath);
                            throw new FileNotFoundException(errMsg);
                        }
                        // OpenOrCreate opens an existing file without truncating it and writes
                        // from its start.
                        using (var fileStream = SecureStream.GetFileStream(filePathtoWrite, FileMode.OpenOrCreate,
                            FileAccess.Write))
                        {
                            memoryStream.WriteTo(fileStream);// save to file on disk
                        }
                    }
                    finally
                    {
                        impersonationContext?.UndoImpersonation();
                    }
                }
                // The method returns true only after the bytes are written and impersonation is
                // undone.
                return true;
            }
            catch (UnauthorizedAccessException ex)
            {
                // The permission message names the current session's account user name and the
                // target path.
                var errMsg = string.Format(LocalFileUploaderPolicyNoFolderPerMsg, ZalriVioSessionProvider.Provider.CurrentSession.AccountContext.Account.UserName, targetPath);
                logger.Error(errMsg, ex);
                _reportErrorCallback?.Invoke(ex, errMsg, true);
                return false;
            }
            catch (FileNotFoundException fnEx)
            {
                logger.Error(fnEx.Message, fnEx);
                _reportErrorCallback?.Invoke(fnEx, fnEx.Message, true);
                return false;
            }
            catch (DirectoryNotFoundException dnEx)
            {
                logger.Error(dnEx.Message, dnEx);
                _reportErrorCallback?.Invoke(dnEx, dnEx.Message, true);
                return false;
            }
            catch (Exception ex)
            {
                // Every handler logs, reports with true as the callback's third argument and
                // returns false. This general handler reports a fixed text without the exception
                // message.
                logger.Error("UploadFile  Error with saving file to local disk, " + ex.Message);
                _reportErrorCallback?.Invoke(ex, $"Error with saving file to local disk.\r\n", true);
                return false;
            }
        }

        private IsxCredential GetIopFolderCredentials()
        {
            // Only a PrimaryDomain value triggers the registry lookup, and any other resolved
            // value is reused on later calls. Example: a registry value of 2 stores ComputerDomain
            // and is read once, while 0 is read on every call.
            if (_iopCredsPolicy == IopCredsPolicy.PrimaryDomain) 
            {
                _iopCredsPolicy = GetIopCredsPolicy();
            }

            ADConnection adConnection = null;

            switch (_iopCredsPolicy)
            {
                case IopCredsPolicy.PrimaryDomain:
                // Both policies use the primary domain connection; PrimaryDomainFallback differs
                // only in being kept once resolved.
                case IopCredsPolicy.PrimaryDomainFallback:
                    adConnection = dsCache.Domains.GetPrimaryADConnection();
                    break;

                case IopCredsPolicy.ComputerDomain:
                    if (String.IsNullOrEmpty(_machineDomain)) 
                    {
                        _machineDomain = GetMachineDomain();
                    }
                    // A failed domain lookup leaves _machineDomain null, so string.Empty is passed
                    // to TryGetADConnection.
                    adConnection = dsCache.Domains.TryGetADConnection(_machineDomain ?? string.Empty);
                    break;

                //Do nothing
                case IopCredsPolicy.NoCredentials:
                // NoCredentials and any out-of-range registry value leave adConnection null, so
                // null credentials are returned. For example, 7 is accepted by the cast and falls
                // to default.
                default:
                    break;
            }
            return adConnection?.GetCredntials();
        }

        #region MachineDomain
        private static string GetMachineDomain()
        {
            // get machine domain
            try
            {
                var domain = Domain.GetComputerDomain();
                // When GetComputerDomain returns null, the machine name is used instead; any
                // exception makes the method return null.
                return domain == null ? Environment.MachineName : domain.Name;
            }
            catch (Exception ex)
            {
                logger.Error("Failed to get computer domain", ex);
                return null;
            }
        }
        #endregion

        #region IOP Credentials Policy
        private static IopCredsPolicy GetIopCredsPolicy()
        {
            try
            {
                // The integer value is read with a default of 0, and the cast to IopCredsPolicy
                // does not check its range.
                var policy = CalnoRix.Common.RegistryUtils.GetValueOrDefault<int>("HKEY_USERS\\S-1-5-20\\Software\\CalnoRix\\ZalriVio\\MonitorSvc", "IOPFolderCredsPolicy", 0, false);

                return (IopCredsPolicy)policy;
            } 
            catch (Exception ex) 
            {
                logger.Error("Failed to determine IOP folder credentials policy", ex);

                // Returning PrimaryDomain leaves the policy unresolved, so the next call tries the
                // registry again.
                return IopCredsPolicy.PrimaryDomain;
            }
        }
        #endregion
    }
}
