/*
 * Abstract base for JSON providers. It validates the calling user before a request is served and
 * builds response tokens with camelCase property names and an optional, possibly compressed, data
 * payload. The authorization and membership services are resolved in the constructor. UPN
 * existence answers pass through a per-instance cache whose value source is CheckIsUpnExist.
 */
using log4net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Auxiliary;
using CalnoRix.ZalriVio.Client.Caching;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using System;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders
{

    public abstract class ClusterJsonProvider
    {       
        protected readonly ILog _log;

        private readonly IUserAuthorizationManager _aclProvider;
        private readonly IUserMembershipProvider _usersManager;
        private readonly ICacheWithExpiration<string, bool> _useSolvePermissionCache;
        private JsonSerializer serializer;

        public ClusterJsonProvider(ILog log)
        {
            this._log = log;
            
            _aclProvider = CalnoRix.Services.ServiceDirector.GetService<IUserAuthorizationManager>();
            _usersManager = CalnoRix.Services.ServiceDirector.GetService<IUserMembershipProvider>();            
            // The expiration is 1000 minutes, about 16.7 hours, so a UPN's existence answer is
            // reused for that long.
            _useSolvePermissionCache = new MemoryCacheWithExpiration<string, bool>(TimeSpan.FromMinutes(1000.00D),CheckIsUpnExist);
            serializer = new JsonSerializer
            {
                ContractResolver = new CamelCasePropertyNamesContractResolver()
            };
        }

        /// <summary>
        /// A null user throws at once. A user that fails IsValidUser passes without further checks.
        /// A valid user must have an email or a UPN the cache reports as existing, and then goes
        /// through the use-permission check, whose exceptions propagate to the caller.
        /// </summary>
        protected void ValidateSettings(PrincipleContext user)
        {
            if (user == null)
            {
                throw new Exception("Valid User must be supplied");
            }

            if (user.IsValidUser())
            {
                string userUpn = user.GetUPN();

                //Evaluate Upn
                if (String.IsNullOrEmpty(user.GetEmail()) && (!_useSolvePermissionCache.GetItem(userUpn)))
                    throw new Exception("Valid Upn or Email must be supplied");

                //Evaluate Use Solve permission
                bool useSolveForSingleLicObj = _aclProvider.CheckUseSolvePermissions(user);
            }

        }

        private bool CheckIsUpnExist(string upn)
        {
            return _usersManager.IsUpnExist(upn, Guid.NewGuid());
        }

        /// <summary>
        /// res is serialized with the camelCase serializer, but "data" and "IsCompressed" are
        /// written directly and keep their exact spelling. The rows go into a JArray, so an empty
        /// array yields "data": []. Compression applies only when requested and a compress function
        /// is installed; otherwise the rows are sent uncompressed. Null data leaves only the
        /// serialized res.
        /// </summary>
        protected JToken CreateResponseJToken<T>(T res, JObject[] data, bool compress)
        {
            JToken resJson = JToken.FromObject(res, serializer);

            if (data != null)
            {
                _log.Debug("Serializaing data set");
                var objs = new JArray();
                foreach (var o in data)
                {
                    objs.Add(o);
                }

                if (compress && DataCompression.compressFunction != null)
                {
                    var objsBytes = DataCompression.compressFunction(objs);
                    resJson["data"] = objsBytes;
                    resJson["IsCompressed"] = true;
                }
                else
                {
                    resJson["data"] = objs;
                }

            }
            return resJson;
        }

        /// <summary>
        /// Single-object variant: data is stored as given under "data", without wrapping it in an
        /// array, and follows the same compression rule.
        /// </summary>
        protected JToken CreateResponseJToken<T>(T res, JObject data, bool compress)
        {
            JToken resJson = JToken.FromObject(res, serializer);

            if (data != null)
            {
                _log.Debug("Serializaing data set");

                if (compress && DataCompression.compressFunction != null)
                {
                    var objsBytes = DataCompression.compressFunction(data);
                    resJson["data"] = objsBytes;
                    resJson["IsCompressed"] = true;
                }
                else
                {
                    resJson["data"] = data;
                }
            }
            return resJson;
        }
    }
}
