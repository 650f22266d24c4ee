/*
 * Keeps API token profiles in a JSON file under the user's application data folder and tracks
 * which profile is current. Load reads the file into memory. SetCurrentProfile and AddOrReplace
 * change that in-memory copy and then write all of it back through Save. The data field stays null
 * until Load runs, so Load must come before either writer.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace ZalriVio.PowerShell.Common.ApiToken
{
    public class ApiTokensDataAccessor : IApiTokenAccessor
    {
        private TokensData _tokensData;
        private readonly string _fullPath;
        private const string folder = "ZalriVio";
        private const string extension = ".cuapi";
        private readonly string fileName;
        private SemaphoreSlim _semaphore;
        private const string defaultProfileName = "default";

        public Profile CurrentProfile { get; private set; }

        public ApiTokensDataAccessor()
        {
            _semaphore = new SemaphoreSlim(1);
            _fullPath = Path.Combine(Environment.GetFolderPath(
                            Environment.SpecialFolder.ApplicationData),folder);
            // The name is the extension alone, so the data lives in a file called .cuapi directly
            // inside the ZalriVio folder.
            fileName = Path.Combine(_fullPath, extension);
        }

        public void Load()
        {
            try
            {
                _semaphore.Wait(TimeSpan.FromSeconds(5));

                if (!Directory.Exists(_fullPath))
                {
                    Directory.CreateDirectory(_fullPath);
                }
                
                if (File.Exists(fileName))
                {
                    string json = File.ReadAllText(fileName);

                    if (!string.IsNullOrEmpty(json))
                    {
                        // Content that deserializes to null, such as the JSON literal null, falls
                        // through to the corrupted-file exception below.
                        _tokensData = JsonConvert.DeserializeObject<TokensData>(json);
                    }
                    else
                    {
                        _tokensData = new TokensData();
                    }

                    if (_tokensData == null)
                    {
                        throw new Exception("File corrupted");
                    }

                    // Restores the stored current profile, or the default profile when none is
                    // recorded, and this also writes the file back. If the named profile is
                    // missing, CurrentProfile keeps its earlier value.
                    SetCurrentProfile(_tokensData?.Current);
                }
                else
                {
                    // With no file yet, no profile becomes current and nothing is written until a
                    // profile is added.
                    _tokensData = new TokensData();
                }
            }
            finally
            {
                _semaphore.Release();
            }
        }
        
        public bool SetCurrentProfile(string profileName)
        {
            if (string.IsNullOrEmpty(profileName))
            {
                profileName = defaultProfileName;
            }
            
            // The lookup ignores case, so "Work" selects a stored "work", and the stored spelling
            // is what becomes Current.
            var p = GetProfile(profileName);

            if (p == null)
            {
                return false;
            }

            CurrentProfile = p;
            _tokensData.Current = p.Name;

            return Save();
        }

        private Profile GetProfile(string name)
        {
            var p = _tokensData.Profiles.FirstOrDefault(p => p.Name.Equals(name, StringComparison.OrdinalIgnoreCase));

            if (p == null)
            {
                return null;
            }
            
            // Returns a copy, so callers that change CurrentProfile cannot alter the stored list.
            return new Profile
            {
                Name = p.Name, 
                Token = p.Token
            };
        }

        public bool AddOrReplace(Profile profile)
        {
            if (profile == null)
            {
                return false;
            }
            
            if (string.IsNullOrEmpty(profile.Name))
            {
                // This changes the caller's object: a profile with no name is stored under
                // "default".
                profile.Name = ApiTokensDataAccessor.defaultProfileName;
            }
            
            // Removing every case-insensitive match before adding keeps one profile per name; for
            // example, saving "Default" replaces "default". The added profile then becomes current
            // and the file is saved.
            _tokensData.Profiles.RemoveAll(p => p.Name.Equals(profile.Name, StringComparison.OrdinalIgnoreCase));
            _tokensData.Profiles.Add(profile);

            return SetCurrentProfile(profile.Name);
        }

        private bool Save()
        {
            File.WriteAllText(fileName, JsonConvert.SerializeObject(_tokensData));
            
            return true;
        }
    }

    internal class TokensData
    {
        public string Current { get; set; }
        public List<Profile> Profiles { get; set;}

        public TokensData()
        {
            Profiles = new List<Profile>();
        }
    }

    public class Profile
    {
        public string Name { get; set; }
        public string Token { get; set; }
    }
}
