/*
 * Base WCF response carrying a success flag, an error code, an error description, extra info and
 * an optional UploaderInfo. OnError and OnJsonUploadError fill the error fields from an exception.
 * GetClusterKey and IsEncrypted read through UploaderInfo to its SchemaVersion, and return null or
 * false when either link is missing.
 */
using System;
using System.Net.Security;
using System.Runtime.Serialization;
using Amazon.S3;
using CalnoRix.General;

namespace CalnoRix.ZalriVio.Uploader.DataContracts
{
    [DataContract()]
    public class UploaderBaseResponse
    {
        [DataMember()] public bool IsSuccess { get; set; }

        [DataMember()] public int ErrorCode { get; set; }

        [DataMember()] public string ErrorDescription { get; set; }

        [DataMember()] public string AdditionalInfo { get; set; }

        [DataMember()] public UploaderInfo UploaderInfo { get; set; }

        public void OnError(Exception exp)
        {
            IsSuccess = false;
            if (exp is ZalriVioUploaderException)
            {
                var ex = exp as ZalriVioUploaderException;
                ErrorCode = ex.ErrorCode;
                ErrorDescription = ex.ErrorDescription;
                AdditionalInfo = ex.AdditionalInfo;
            }

            // This check is separate from the uploader-exception check above, so an S3 exception
            // gets code 25 while its description still comes from the final step. Any other
            // exception type leaves ErrorCode as it was, which is 0 (General) on a fresh response.
            if (exp is AmazonS3Exception)
            {
                ErrorCode = (int)eUploaderErrors.AmazonException;
            }

            // This runs for every exception type and replaces any description copied above with
            // the recursive exception text.
            ErrorDescription = sxDebug.GetRecursiveException(exp);
        }

        public void OnJsonUploadError(ZalriVioJsonUploaderException exp)
        {
            IsSuccess = false;
            ErrorCode = exp.ErrorCode;
            ErrorDescription = exp.ErrorDescription;
            AdditionalInfo = exp.AdditionalInfo;

            // Overwrites the ErrorDescription assigned just above, so only the recursive exception
            // text survives; ErrorCode and AdditionalInfo keep the copied values.
            ErrorDescription = sxDebug.GetRecursiveException(exp);
        }

        /// <summary>
        /// Returns null when UploaderInfo is null; otherwise it returns UploaderInfo.ClusterKey,
        /// which is itself null when SchemaVersion is null.
        /// </summary>
        public Byte[] GetClusterKey()
        {
            if (this.UploaderInfo == null)
            {
                return null;
            }

            return this.UploaderInfo.ClusterKey();
        }

        /// <summary>
        /// This is not a DataMember, so it is derived on read rather than serialized. It is false
        /// when UploaderInfo or its SchemaVersion is missing.
        /// </summary>
        public bool IsEncrypted
        {
            get
            {
                if (this.UploaderInfo == null)
                {
                    return false;
                }

                return this.UploaderInfo.IsEncrypted;
            }
        }
    }
}
