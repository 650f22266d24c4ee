/*
 * Turns numeric codes into readable names. Each public static method is an independent switch over
 * one kind of code. They share no state and need no order of calls. Unlisted values never throw:
 * they fall back to a fixed string, "Unknown" for languages and connection status and "N/A" for
 * setting state and domain role.
 */
namespace CalnoRix.WMI
{
    /// <summary>
    /// Has no access modifier, so it is internal to the assembly. It holds no fields and every
    /// method is static, so an instance adds nothing.
    /// </summary>
    class WmiValueTranslator
    {
        /// <summary>
        /// Returns the name for a language code, or "Unknown" when the code is not listed. Codes
        /// for one language share their low byte and differ in the higher bits, which select the
        /// variant. For example, 0x409, 0x809 and 0xc09 give "English – United States", "English –
        /// United Kingdom" and "English – Australia".
        /// </summary>
        public static string GetLanguageName(uint languageCode)
        {
            switch (languageCode)
            {

                // Bare low-byte values with no variant bits. Only these three are listed, so 0x7
                // returns "Unknown" while 0x407 returns "German – Germany".
                case 0x1:
                    return "Arabic";
                case 0x4:
                    return "Chinese";
                case 0x9:
                    return "English";


                // Group with higher bits 0x400, running from 0x401 to 0x43e. It has gaps, such as
                // 0x428, 0x42b and 0x433, that return "Unknown".
                case 0x401:
                    return "Arabic – Saudi Arabia";
                case 0x402:
                    return "Bulgarian";
                case 0x403:
                    return "Catalan";
                case 0x404:
                    return "Chinese – Taiwan";
                case 0x405:
                    return "Czech";
                case 0x406:
                    return "Danish";
                case 0x407:
                    return "German – Germany";
                case 0x408:
                    return "Greek";
                case 0x409:
                    return "English – United States";
                case 0x40a:
                    return "Spanish – Traditional Sort";
                case 0x40b:
                    return "Finnish";
                case 0x40c:
                    return "French – France";
                case 0x40d:
                    return "Hebrew";
                case 0x40e:
                    return "Hungarian";
                case 0x40f:
                    return "Icelandic";
                case 0x410:
                    return "Italian – Italy";
                case 0x411:
                    return "Japanese";
                case 0x412:
                    return "Korean";
                case 0x413:
                    return "Dutch – Netherlands";
                case 0x414:
                    return "Norwegian – Bokmal";
                case 0x415:
                    return "Polish";
                case 0x416:
                    return "Portuguese – Brazil";
                case 0x417:
                    return "Rhaeto-Romanic";
                case 0x418:
                    return "Romanian";
                case 0x419:
                    return "Russian";
                case 0x41a:
                    return "Croatian";
                case 0x41b:
                    return "Slovak";
                case 0x41c:
                    return "Albanian";
                case 0x41d:
                    return "Swedish";
                case 0x41e:
                    return "Thai";
                case 0x41f:
                    return "Turkish";
                case 0x420:
                    return "Urdu";
                case 0x421:
                    return "Indonesian";
                case 0x422:
                    return "Ukrainian";
                case 0x423:
                    return "Belarusian";
                case 0x424:
                    return "Slovenian";
                case 0x425:
                    return "Estonian";
                case 0x426:
                    return "Latvian";
                case 0x427:
                    return "Lithuanian";
                case 0x429:
                    return "Persion";
                case 0x42A:
                    return "Vietnamese";
                case 0x42d:
                    return "Basque";
                case 0x42e:
                    return "Serbian";
                case 0x42f:
                    return "Macedonian (FYROM)";
                case 0x430:
                    return "Sutu";
                case 0x431:
                    return "Tsonga";
                case 0x432:
                    return "Tswana";
                case 0x434:
                    return "Xhosa";
                case 0x435:
                    return "Zulu";
                case 0x436:
                    return "Afrikaans";
                case 0x438:
                    return "Faeroese";
                case 0x439:
                    return "Hindi";
                case 0x43a:
                    return "Maltese";
                case 0x43c:
                    return "Gaelic";
                case 0x43d:
                    return "Yiddish";
                case 0x43e:
                    return "Malay – Malaysia";


                // The 0x800 group holds second variants of languages listed above. For example,
                // 0x804 gives "Chinese – PRC" beside 0x404 "Chinese – Taiwan".
                case 0x801:
                    return "Arabic – Iraq";
                case 0x804:
                    return "Chinese – PRC";
                case 0x807:
                    return "German – Switzerland";
                case 0x809:
                    return "English – United Kingdom";
                case 0x80a:
                    return "Spanish – Mexico";
                case 0x80c:
                    return "French – Belgium";
                case 0x810:
                    return "Italian – Switzerland";
                case 0x813:
                    return "Dutch – Belgium";
                case 0x814:
                    return "Norwegian – Nynorsk";
                case 0x816:
                    return "Portuguese – Portugal";
                case 0x818:
                    return "Romanian – Moldova";
                case 0x819:
                    return "Russian – Moldova";
                case 0x81a:
                    return "Serbian – Latin";
                case 0x81d:
                    return "Swedish – Finland";


                // Each later group adds 0x400 to the higher bits, and fewer languages appear as
                // the value grows. From 0x2401 on, only Arabic (low byte 0x01), English (0x09) and
                // Spanish (0x0a) have entries.
                case 0xc01:
                    return "Arabic – Egypt";
                case 0xc04:
                    return "Chinese – Hong Kong SAR";
                case 0xc07:
                    return "German – Austria";
                case 0xc09:
                    return "English – Australia";
                case 0xc0a:
                    return "Spanish – International Sort";
                case 0xc0c:
                    return "French – Canada";
                case 0xc1a:
                    return "Serbian – Cyrillic";


                case 0x1001:
                    return "Arabic – Libya";
                case 0x1004:
                    return "Chinese – Singapore";
                case 0x1007:
                    return "German – Luxembourg";
                case 0x1009:
                    return "English – Canada";
                case 0x100a:
                    return "Spanish – Guatemala";
                case 0x100c:
                    return "French – Switzerland";


                // The 0x1400 group is the last with German and French entries. A code such as
                // 0x1807 or 0x180c is not listed and returns "Unknown".
                case 0x1401:
                    return "Arabic – Algeria";
                case 0x1407:
                    return "German – Liechtenstein";
                case 0x1409:
                    return "English – New Zealand";
                case 0x140a:
                    return "Spanish – Costa Rica";
                case 0x140c:
                    return "French – Luxembourg";


                case 0x1801:
                    return "Arabic – Morocco";
                case 0x1809:
                    return "English – Ireland";
                case 0x180a:
                    return "Spanish – Panama";


                case 0x1c01:
                    return "Arabic – Tunisia";
                case 0x1c09:
                    return "English – South Africa";
                case 0x1c0a:
                    return "Spanish – Dominican Republic";


                case 0x2001:
                    return "Arabic – Oman";
                case 0x2009:
                    return "English – Jamaica";
                case 0x200a:
                    return "Spanish – Venezuela";


                case 0x2401:
                    return "Arabic – Yemen";
                case 0x240a:
                    return "Spanish – Colombia";
                case 0x2801:
                    return "Arabic – Syria";
                case 0x2809:
                    return "English – Belize";
                case 0x280a:
                    return "Spanish – Peru";
                case 0x2c01:
                    return "Arabic – Jordan";
                case 0x2c09:
                    return "English – Trinidad";
                case 0x2c0a:
                    return "Spanish – Argentina";
                case 0x3001:
                    return "Arabic – Lebanon";
                case 0x300a:
                    return "Spanish – Ecuador";
                case 0x3401:
                    return "Arabic – Kuwait";
                case 0x340a:
                    return "Spanish – Chile";
                case 0x3801:
                    return "Arabic – U.A.E.";
                case 0x380a:
                    return "Spanish – Uruguay";
                case 0x3c01:
                    return "Arabic – Bahrain";
                case 0x3c0a:
                    return "Spanish – Paraguay";
                case 0x4001:
                    return "Arabic – Qatar";
                case 0x400a:
                    return "Spanish – Bolivia";
                // After 0x4001 only Spanish remains, one entry per group up to 0x500a "Spanish –
                // Puerto Rico". A code beyond it, such as 0x540a, returns "Unknown".
                case 0x440a:
                    return "Spanish – El Salvador";
                case 0x480a:
                    return "Spanish – Honduras";
                case 0x4c0a:
                    return "Spanish – Nicaragua";
                case 0x500a:
                    return "Spanish – Puerto Rico";


                // Reached by every value not listed above. This includes 0, any gap inside a
                // group, and anything above 0x500a, such as 0x10409.
                default:
                    return "Unknown";
            }
        }


        /// <summary>
        /// Maps a three-state setting value to a label. 0, 1 and 2 give the default, enabled and
        /// disabled labels, and any other value, such as 3, gives "N/A".
        /// </summary>
        public static string GetSettingStateName(uint value)
        {
            switch (value)
            {
                case 0:
                    return "Defualt";
                case 1:
                    return "Enable";
                case 2:
                    return "Disable";
                default:
                    return "N/A";
            }
        }


        /// <summary>
        /// Maps a connection status code from 0 to 12 to text. 0–3 describe connecting and
        /// disconnecting, 4–7 hardware or media problems, and 8–12 authentication, address and
        /// credential states. Any value of 13 or higher returns "Unknown".
        /// </summary>
        public static string GetConnectionStatusName(ushort value)
        {
            switch (value)
            {
                case 0:
                    return "Disconnected";
                case 1:
                    return "Connecting";
                case 2:
                    return "Connected";
                case 3:
                    return "Disconnecting";
                case 4:
                    return "Hardware not present";
                case 5:
                    return "Hardware disabled";
                case 6:
                    return "Hardware malfunction";
                case 7:
                    return "Media disconnected";
                // Codes 8 to 10 trace one authentication attempt: in progress, then succeeded or
                // failed.
                case 8:
                    return "Authenticating";
                case 9:
                    return "Authentication succeeded";
                case 10:
                    return "Authentication failed";
                case 11:
                    return "Invalid address";
                case 12:
                    return "Credentials required";
                default:
                    return "Unknown";
            }
        }

        /// <summary>
        /// Maps a domain role value from 0 to 5 to a name. Below 4, even values are standalone
        /// roles and odd values are member roles. 4 and 5 are the backup and primary domain
        /// controllers, and 6 or higher returns "N/A".
        /// </summary>
        public static string GetDomainRoleName(ushort value)
        {
            switch (value)
            {
                case 0:
                    return "Stand Alone Workstation";
                case 1:
                    return "Member Workstation";
                case 2:
                    return "Standalone Server";
                case 3:
                    return "Member Server";
                case 4:
                    return "Backup Domain Controller";
                case 5:
                    return "Primary Domain Controller";
                default:
                    return "N/A";
            }
        }
    }


}
