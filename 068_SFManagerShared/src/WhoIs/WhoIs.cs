/*
 * Looks up registration details for an IP address by calling a WHOIS web API over HTTP with
 * credentials decrypted from app settings, then pulls a few labelled fields out of the response
 * text. GetWhoIsInfo makes the request and returns null after logging on any failure.
 * GetWhoIsInfoFromWebString fills a WhoIsInfo from the text, with GetOrgName trying several
 * organisation labels in turn. FindText does each lookup by finding a label and returning the rest
 * of that line.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;

using nsLoginManager.Shared;
using SFManager.Shared;
using SFManager.Shared.DataContracts;
using SFManager.Shared.WhoIs;
using CalnoRix.General;
using CalnoRix.Core.CalnoRix.Crypto.PasswordStore;
using ScorpioDBDataContracts;

namespace SFManager.Shared.WhoIs
{
    public class WhoIs : WriteLog
    {
        public static WhoIsInfo GetWhoIsInfo(string ipAddress,string logName)
        {
            WhoIsInfo oResult = null;
            try
            {
                string url = string.Format("http://api.robowhois.com/whois/{0}", ipAddress);

                 // Both settings are stored encrypted and are decrypted by
                 // PasswordRegularEncryptor.DecryptString before being used as the request
                 // credentials.
                 string apiKey = PasswordRegularEncryptor.DecryptString(Convert.ToString(System.Configuration.ConfigurationManager.AppSettings["WhoIsAPIKey"]));
                 string APIpassword = PasswordRegularEncryptor.DecryptString(Convert.ToString(System.Configuration.ConfigurationManager.AppSettings["WhoIsAPIPassword"]));

                WebRequest req = (WebRequest)HttpWebRequest.Create(url);
                HttpWebRequest httpReq = req as HttpWebRequest;
                httpReq.ContentType = "application/json";
                httpReq.UserAgent = "ASP/3.0";
                httpReq.Credentials = new NetworkCredential(apiKey, APIpassword);
                // GetResponse throws on a non-success status, which lands in the catch below, so
                // the method returns null rather than raising an error.
                WebResponse response = httpReq.GetResponse();
                using (Stream stream = response.GetResponseStream())
                {
                    var sr = new StreamReader(stream, Encoding.UTF8);
                    string webString = sr.ReadToEnd();
                    oResult = GetWhoIsInfoFromWebString(webString);
                }
            }
            catch (Exception exp)
            {
                // The failure text names the IP address and the exception details; the log name
                // comes from the caller.
                string err = string.Format("Error during get WhoIs info for ip address : {0},\r\nError :{1}", ipAddress, sxDebug.GetRecursiveException(exp));
                WriteEventLogEntry(err, SFEvent.GetWhoIsInfo,logName, EventLogEntryType.Error);
            }
            return oResult;


        }

        private static WhoIsInfo GetWhoIsInfoFromWebString(string responseString)
        {
            try
            {
                WhoIsInfo oResult = new WhoIsInfo();
                oResult.OrganizationName = GetOrgName(responseString);
                oResult.Location = FindText(responseString, "Country:        ");
                // When neither City nor Address is found, FindText returns null for both and
                // string concatenation treats them as empty, so City becomes ", " rather than
                // null.
                oResult.City = FindText(responseString, "City:           ") + ", " + FindText(responseString, "Address:        ");
                oResult.ASName = FindText(responseString, "NetName:        ");

              
                return oResult;
            }
            catch (Exception exp)
            {
                throw new Exception(string.Format("Error during GetWhoIsInfoFromWebString. web string is:\r\n{0}Error:\r\n{1}", responseString, sxDebug.GetRecursiveException(exp)));
            }
        }

        private static string GetOrgName(string responseString)
        {
            // Labels are tried in this order and the first non-empty value wins; null is returned
            // when none of the five labels appears.
            string sOrgName = FindText(responseString, "OrgName:        ");
            if (!string.IsNullOrEmpty(sOrgName))
                return sOrgName;

            sOrgName = FindText(responseString, "organisation:        ");
            if (!string.IsNullOrEmpty(sOrgName))
                return sOrgName;

            sOrgName = FindText(responseString, "org-name:        ");
            if (!string.IsNullOrEmpty(sOrgName))
                return sOrgName;

            sOrgName = FindText(responseString, "role:        ");
            if (!string.IsNullOrEmpty(sOrgName))
                return sOrgName;

            sOrgName = FindText(responseString, "descr:        ");
            if (!string.IsNullOrEmpty(sOrgName))
                return sOrgName;

            return null;

        }

        private static string FindText(string responseString, string textDesc)
        {
            
            // The label is matched exactly first, then in all lower case, so "OrgName:" also finds
            // "orgname:" but no other mix of case.
            int iStartIndex = responseString.IndexOf(textDesc);
            if (iStartIndex == -1)
            {
                iStartIndex = responseString.IndexOf(textDesc.ToLower()); 
                if (iStartIndex == -1)
                    return null;
            }

            int iTextDescLength = textDesc.Length;
            // The value ends at the first newline after the label; a label on the last line with
            // no trailing newline gives null.
            int iEndIndex = responseString.IndexOf("\n", iStartIndex);
            if (iEndIndex == -1)
                return null;

            // Example: a label of length 16 found at index 100, with the newline at 130, gives
            // Substring(116, 14), the 14 characters between the label and the newline.
            int iTextLength = iEndIndex - (iStartIndex + iTextDescLength);

            if (iStartIndex != -1)
                return responseString.Substring(iStartIndex + iTextDescLength, iTextLength);
            else
                return null;
        }

    }

    public class WhoIsInfo
    {
        public string Location { set; get; }
        public string City { set; get; }
        public string OrganizationName { set; get; }
        public string ASName { set; get; }
    }
}
