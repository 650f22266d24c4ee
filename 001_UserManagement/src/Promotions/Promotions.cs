/*
 * Holds serializable promotion data and a token that ties a promotion to a user. PromotionInfo
 * joins the promotion name, user name and current time, passes them through EncryptWithSalt and
 * formats the result into Url. The static reader decrypts a token and splits it back into
 * promotion and user name. AllowUserPromotionRequest carries such a token with a passphrase.
 */
using System;
using System.Runtime.Serialization;
using System.Diagnostics;

namespace UserManagement.Promotions
{
    [DataContract]
    public class PromotionInfo
    {
        [DataMember]
        public Guid PromotionId { get; set; }

        [DataMember]
        public string PromotionName { get; set; }

        [DataMember]
        public string Url { get; set; }

        [DataMember]
        public string PreText { get; set; }

        [DataMember]
        public string PostText { get; set; }
        
        [DataMember]
        public string ConditionValue { get; set; }

        [DataMember]
        public int ConditionDuration { get; set; }

        [DataMember]
        public DateTime ValidFrom { get; set; }

        [DataMember]
        public DateTime ValidUntil { get; set; }

        public string GetUrlWithUserToken(string sUserName)
        {
            var sUrl = Url;
            // Url acts as a format string: the token fills the {0} placeholder, and a Url without
            // one comes back unchanged.
            return string.Format(sUrl, GetUserPromotionToken(sUserName));
        }

        private string GetUserPromotionToken(string sUserName)
        {
            string sToken = null;

            // A semicolon inside PromotionName or the user name would shift the fields when the
            // token is split.
            sToken = PromotionName + ";" + sUserName + ";" + DateTime.Now;
            sToken = CalnoRix.Security.Security.EncryptWithSalt(sToken);

            return sToken;
        }

        public static void GetUserAndPromotionInfoFromToken(string sToken, out string sPromotion, out string sUserName)
        {
            // Both outputs start null, so an early return or a caught exception leaves them null.
            sPromotion = null;
            sUserName = null;

            try
            {
                var sTokenLocal = CalnoRix.Security.Security.DecryptSalted(sToken);

                if (sTokenLocal == null)
                    return;

                var sValue = sTokenLocal.Split(';');

                // Only the first two fields are read; the timestamp in the third is ignored.
                if (sValue == null || sValue.Length < 2)
                    return;

                sPromotion = sValue[0];
                sUserName = sValue[1];
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error during GetUserAndPromotionInfoFromToken. " + CalnoRix.General.sxDebug.GetRecursiveException(ex));
            }
        }
    }

    [DataContract]
    public class AllowUserPromotionRequest
    {
        [DataMember]
        public string Passphrase { get; set; }

        [DataMember]
        public string UserPromotionToken { get; set; }
    }
}
