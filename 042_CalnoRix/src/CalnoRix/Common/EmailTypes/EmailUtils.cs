/*
 * Turns a plain-text mail body that contains tabs into HTML. Text before the first tab is copied
 * as is. Each tab position starts a "<p >" element that begins with five &nbsp; per counted tab
 * and holds the text after the tab up to and including the next newline. At the end every newline
 * becomes "<br>", while a body with no tab comes back unchanged, newlines included.
 */
namespace CalnoRix.Common.EmailTypes
{
    using System;

    public static class EmailUtils
    {
        public static string UpdateMsgBodySpaces(string sMailBody)
        {
            try
            {
                string sOutput = null;
                bool bIsFalg = true;
                int iChPos = -1;
                int iEnterPos = -1;
                int i = 0;
                iChPos = sMailBody.IndexOf('\t', i);
                if (iChPos == -1)
                {
                    return sMailBody;
                }
                sOutput = sOutput + sMailBody.Substring(0, iChPos);
                while (bIsFalg && (i < sMailBody.Length))
                {
                    iChPos = sMailBody.IndexOf('\t', i);
                    if (iChPos == -1)
                    {
                        bIsFalg = false;
                        if (i != sMailBody.Length)
                        {
                            sOutput = sOutput + sMailBody.Substring(i, sMailBody.Length - i);
                        }
                        break;
                    }
                    bool bIsFalgTmp = true;
                    int iIndex = iChPos + 1;
                    int iCount = 1;
                    while (bIsFalgTmp)
                    {
                        if ((sMailBody.Length > iIndex) || (sMailBody[iIndex] != '\t'))
                        {
                            bIsFalgTmp = false;
                        }
                        else
                        {
                            iCount++;
                            iIndex++;
                        }
                    }
                    string sSpaces = "";
                    for (int j = 0; j < iCount; j++)
                    {
                        // Each counted tab adds five &nbsp; entities, so a single tab yields five.
                        sSpaces = sSpaces + "&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;";
                    }
                    // For "ab\tcd\n" the tab at 2 and the newline at 5 give iSubLen 3, so str2 is
                    // "cd\n" with the newline kept inside the paragraph.
                    iEnterPos = sMailBody.IndexOf('\n', iChPos);
                    if (iEnterPos == -1)
                    {
                        iEnterPos = sMailBody.Length - 1;
                    }
                    i = iEnterPos;
                    int iSubLen = iEnterPos - iChPos;
                    string str2 = sMailBody.Substring(iChPos + 1, iSubLen);
                    sOutput = sOutput + $"<p >{sSpaces}{str2}</p>";
                }
                // "\r\n" must be replaced first; replacing "\n" alone first would leave "\r<br>".
                sOutput = sOutput.Replace("\r\n", "<br>");
                return sOutput.Replace("\n", "<br>");
            }
            catch (Exception ex)
            {
                // Null input and any other failure surface as this exception, with the cause kept
                // as InnerException.
                throw new Exception("Error during replace spaces in mail body.", ex);
            }
        }
    }
}
