using CalnoRix.API.apiNet;

namespace CalnoRix.API
{
    /// <summary>
    /// A machine as the network browser lists it (SERVER_INFO_101): its name, comment, platform
    /// and version, and the server types it announces.
    /// </summary>
    public class ServerInfo
    {
        public string sName;
        public string sComment;
        public string sOS;
        public int iVersionMajor;
        public int iVersionMinor;
        public SV_101_TYPES eType;

        internal ServerInfo(NetApi.SERVER_INFO_101 info)
        {
            sName = info.sv101_name;
            sComment = info.sv101_comment;
            sOS = PlatformName(info.sv101_platform_id);
            iVersionMajor = (int)(info.sv101_version_major & NetApi.MAJOR_VERSION_MASK);
            iVersionMinor = (int)info.sv101_version_minor;
            eType = (SV_101_TYPES)info.sv101_type;
        }

        private static string PlatformName(uint platformId)
        {
            switch (platformId)
            {
                case 300: return "DOS";
                case 400: return "OS/2";
                case 500: return "Windows NT";
                case 600: return "OSF";
                case 700: return "VMS";
                default: return platformId.ToString();
            }
        }
    }
}
