using System;

namespace CalnoRix.FileMasterShared
{
    /// <summary>
    /// One folder of one machine as the machine lists it: its path relative to the base path of
    /// the instance (a user profile or a drive), which the files dashboard keys its folders by.
    /// </summary>
    [Serializable]
    public class ProviderFolderInfo
    {
        public string RelativeFolderPath { get; set; }
    }
}
