/*
 * Exposes registry operations on one remote machine's hive by turning each call into a remote
 * instruction. Every operation follows the same path: GetDefaultPropertyBag asks the instruction
 * with a given ID string for a fresh property bag, SetDefaultProperties fills in path and hive,
 * SetOpCode records which request it is, and a RunInstruction overload sends it. The synchronous
 * methods wait for the resulting paAction and convert it in place. The *Async methods hand the
 * send to the factory together with an AsyncOperationRequest, and ParseResponse later uses the
 * opCode stored in a finished paAction to build the typed result. A search runs as one long-lived
 * action kept in searchRequestAction, which FindNext and StopSearch post messages to until
 * FireSearchEnded clears it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using Microsoft.Win32;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.RegMasterEngine;
using CalnoRix.RegMasterShared;
using CalnoRix.General;
using CalnoRix.ZalriVio;
using Dashboards.Shared;
using CalnoRix.ZalriVio.Client.Controllers;

namespace paConsole.UI.Instructions.RegistryInstructions
{
    /// <summary>
    /// paRegistryProvider implements the IRemoteHiveProvider for paConsole environment
    /// </summary>
    public class paRegistryProvider : IRemoteHiveProvider, IDisposable, IDashboardProvider
    {
        /// <summary>
        /// Holds the hive description (name and type)
        /// </summary>
        ProviderDescriptor _hiveDescription;

        /// <summary>
        /// The pa machine which is responsible for providing the remote registry activities
        /// </summary>
        paMachineRecord _oMachine;

        /// <summary>
        /// The ZalriVioRegMasterFactory instance which creates this object
        /// </summary>
        ZalriVioRegMasterFactory _oFactory;

        /// <summary>
        /// Backing field for oInstructionFactory. It stays null until that property is first read.
        /// </summary>
        InstructionFactory _instructionFactory;

        /// <summary>
        /// The instruction factory
        /// </summary>
        public InstructionFactory oInstructionFactory
        {
            // Creates the factory on first access and returns the same instance on every later
            // read. Each GetDefaultPropertyBag call goes through here.
            get
            {
                if (_instructionFactory == null)
                {
                    _instructionFactory = InstructionFactory.CreateFactory();
                }

                return _instructionFactory;
            }
        }

        /// <summary>
        /// Denotes asynchronous search request
        /// </summary>
        private paAction searchRequestAction;

        /// <summary>
        /// Denotes the current search request
        /// </summary>
        private RegistrySearchRequest currentRequest;

        #region events


        /// <summary>
        /// Raised only through FireSearchResultFound, and only for results that belong to the
        /// current, unaborted search session.
        /// </summary>
        public event EventHandler<SearchResultFoundEventArgs> SearchResultFound;
        /// <summary>
        /// Raised from Dispose. The _bDisposed check there keeps it from being raised again once a
        /// Dispose call has completed.
        /// </summary>
        public event EventHandler Disposed;

        /// <summary>
        /// Event which is fired when the communication to the actual machine fails
        /// </summary>
        public event EventHandler MachineUnavailable;

        /// <summary>
        /// Raised by FireSearchEnded, carrying the request that StartSearch last stored.
        /// </summary>
        public event EventHandler<SearchEndedEventArgs> SearchEnded;
        #endregion

        #region constructor

        /// <summary>
        /// Constructor with appropriate parameters
        /// </summary>
        /// <param name="factory">The ZalriVioRegMasterFactory which created this object</param>
        /// <param name="oMachine">The machine which is responsible for providing the required functionality</param>
        /// <param name="hiveDescription">The hive and ID</param>
        internal paRegistryProvider(ZalriVioRegMasterFactory factory, paMachineRecord oMachine, ProviderDescriptor hiveDescription)

        {
            // The factory, machine and descriptor are kept for the provider's lifetime. Every
            // RunInstruction overload checks _oMachine.eState before sending anything. The
            // CommunicationBroken subscription made below is removed again in Dispose.
            _oFactory = factory;
            _oMachine = oMachine;
            _hiveDescription = hiveDescription;

            //Listen to communication broken event in order to raise this event as well
            oMachine.CommunicationBroken += new EventHandler(oMachine_CommunicationBroken);
        }

        /// <summary>
        /// Relays the machine's broken-communication notice to this provider's own
        /// MachineUnavailable subscribers, with this provider as sender.
        /// </summary>
        private void oMachine_CommunicationBroken(object sender, EventArgs e)
        {
            FireMachineUnavailable();
        }
        #endregion

        #region helpers

        /// <summary>
        /// Writes the fields that locate the target key into a bag from GetDefaultPropertyBag:
        /// "path" and the hive selector. A Machine descriptor gets hive =
        /// (int)RegistryHive.LocalMachine and isMachine = true. A User descriptor gets hive =
        /// (int)RegistryHive.Users, the descriptor's userSid, and isMachine = false. Any other type
        /// only gets "path", so the hive fields keep whatever defaults the bag was created with.
        /// </summary>
        private void SetDefaultProperties(ActionPropertyBag defaultBag, string path)
        {
           

            // Set before the switch, so the path is filled even when the switch falls through to
            // the default branch.
            defaultBag.TrySetValue("path", path);

            switch (_hiveDescription.Type)
            {
                case ProviderType.Machine:
                    // The hive enum is stored as its integer value rather than as the RegistryHive
                    // enum object.
                    defaultBag.TrySetValue("hive", Convert.ToInt32(RegistryHive.LocalMachine));
                    defaultBag.TrySetValue("isMachine", true);
                    break;
                case ProviderType.User:
                    // User hives are addressed under HKEY_USERS, with the SID added below to
                    // select which user's subtree is meant.
                    defaultBag.TrySetValue("hive", Convert.ToInt32(RegistryHive.Users));
                    defaultBag.TrySetValue("userSid", _hiveDescription.UserSid);
                    defaultBag.TrySetValue("isMachine", false);
                    break;
                // Unrecognised provider types leave hive, userSid and isMachine unset in the bag.
                default:
                    return;
            }


        }

        /// <summary>
        /// Resolves the instruction by its ID string, takes its action event handler, and asks that
        /// handler for a default bag. Callers then fill in the bag and must pass the same ID to
        /// RunInstruction, so the bag and the instruction that runs it match.
        /// </summary>
        private ActionPropertyBag GetDefaultPropertyBag(string InstructionId)
        {
            Instruction instr = oInstructionFactory.GetInstruction(InstructionId);
            ActionEventHandler paActionEventHandler = instr.GetActionEventHandler();
            ActionPropertyBag defaultBag = paActionEventHandler.CreateDefaultActionPropertyBag();

            return defaultBag;
        }

         /// <summary>
         /// Stores the request kind as the decimal string of its enum's integer value.
         /// ParseResponse reads it back with Convert.ToInt32 and casts it to eRegRequests, so a
         /// value stored here as "n" comes back as request n.
         /// </summary>
         private void SetOpCode(ActionPropertyBag defaultBag, eRegRequests eRegRequests)
        {
           defaultBag.TrySetValue("opCode", Convert.ToInt32(eRegRequests).ToString());
        }

        /// <summary>
        /// Synchronous send. It refuses to run unless the machine reports eClientState.Ready, then
        /// blocks until the factory's request finishes or Wait(5000) gives up. Both the not-ready
        /// case and the timeout are thrown as plain Exception. The synchronous public methods do
        /// not catch them, so both reach their callers.
        /// </summary>
        private paAction RunInstruction(string sInstructionId, ActionPropertyBag oBag)
        {
            if (_oMachine.eState != eClientState.Ready)
            {
                throw new Exception(String.Format("Machine {0} is not available at this moment.", _oMachine.sName));
            }


            ZalriVioDashboardRequest request = _oFactory.RunInstruction(sInstructionId, _oMachine, oBag);
            // A false return from Wait(5000) is reported as "Operation timeout". Once the request
            // has finished, Result holds the paAction.
            if (!request.Wait(5000))
                throw new Exception("Operation timeout");
            return request.Result;
        }

        /// <summary>
        /// Asynchronous send. Nothing is returned here, and the outcome is delivered later through
        /// OperationRequest. The not-ready exception is still thrown synchronously, and each *Async
        /// caller catches it and passes it to SetProviderResponse.
        /// </summary>
        private void RunInstruction(AsyncOperationRequest<IRemoteHiveProvider> OperationRequest, string sInstructionId, ActionPropertyBag oBag)
        {
            if (_oMachine.eState != eClientState.Ready)
            {
                throw new Exception(String.Format("Machine {0} is not available at this moment.", _oMachine.sName));
            }


            _oFactory.RunInstruction(this, OperationRequest, sInstructionId, _oMachine, oBag);
        }
        /// <summary>
        /// Send used by StartSearch. It does not wait for the request. The out parameter hands back
        /// the paAction that FindNext and StopSearch later post messages to.
        /// </summary>
        private paAction RunInstruction(string sInstructionId, ActionPropertyBag oBag, out paAction oAction)
        {
            if (_oMachine.eState != eClientState.Ready)
            {
                throw new Exception(String.Format("Machine {0} is not available at this moment.", _oMachine.sName));
            }


            ZalriVioDashboardRequest request = _oFactory.RunInstruction(sInstructionId, _oMachine, oBag, out oAction);
           
            return request.Result;
           


        }

        #endregion

        #region IRemoteHiveProvider implementation

        #region properties
        /// <summary>
        /// Returns the hive description
        /// </summary>
        public ProviderDescriptor HiveDescription
        {
            get { return _hiveDescription; }
        }

        #endregion

        #region methods

        /// <summary>
        /// Synchronous listing of the subkeys under keyName. Returns null when the action did not
        /// succeed or its "response" is not a string array; otherwise the names come back decoded
        /// through PrepareStringArray.
        /// </summary>
        public string[] GetSubKeysNames(string keyName)
        {
            ActionPropertyBag defaultBag = GetDefaultPropertyBag("bfac1ae8-418b-4562-a04a-2131e4312dbf");

            SetDefaultProperties(defaultBag, keyName);

            SetOpCode(defaultBag, eRegRequests.GetSubKeysNames);

            paAction result = RunInstruction("bfac1ae8-418b-4562-a04a-2131e4312dbf", defaultBag);
            // On failure the action's sMessage is not passed on, so a null return is the only
            // signal the caller gets.
            if (result.eResult != eActionResult.Success)
                return null;
            // The "as" cast turns any response of another type, or a missing response, into null
            // instead of throwing.
            string[] resultArr = result.GetProperty("response") as string[];
            if (resultArr == null) return null;
            resultArr = PrepareStringArray(resultArr);

            return resultArr;

        }

        /// <summary>
        /// Each incoming entry is a hex string that HexStringToBytes converts to bytes, which are
        /// then read as UTF-16LE text. For example, bytes 0x41 0x00 0x42 0x00 decode to "AB".
        /// </summary>
        private string[] PrepareStringArray(string[] arr)
        {
            // The result array has the same length and order as the input, so position i always
            // matches entry i.
            string[] res = new string[arr.Length];
            for (int i = 0; i < arr.Length; i++)
            {
                try
                {
                    byte[] resBytes = Utils.HexStringToBytes(arr[i]);
                    res[i] = Encoding.Unicode.GetString(resBytes);

                }
                catch (Exception)
                {
                    // An entry that fails to convert becomes an empty string instead of aborting
                    // the whole list. Indices therefore stay aligned and one bad name does not
                    // lose the others.
                    res[i] = "";
                }
            }

            return res;
        }

        /// <summary>
        /// Synchronous read of every value under keyName. Returns null when the action fails, but
        /// an empty array when the response is missing or of another type. Each
        /// paRegistryValueDetails is converted into a RegMasterRegistryValue with its name, kind
        /// and value.
        /// </summary>
        public RegMasterRegistryValue[] GetValues(string keyName)
        {
            ActionPropertyBag defaultBag = GetDefaultPropertyBag("f6739e95-22bc-4cb5-a682-854f82a62169");

            SetDefaultProperties(defaultBag, keyName);

            SetOpCode(defaultBag, eRegRequests.GetValues);


            paAction result = RunInstruction("f6739e95-22bc-4cb5-a682-854f82a62169", defaultBag);
            if (result.eResult != eActionResult.Success)
                return null;
            List<paRegistryValueDetails> resultList = result.GetProperty("response") as List<paRegistryValueDetails>;
            List<RegMasterRegistryValue> rV = new List<RegMasterRegistryValue>();
            if (resultList != null)
            {
                object o;
                foreach (paRegistryValueDetails cur in resultList)
                {
                    // DecodeName runs before Name is read, mirroring the EncodeName call that
                    // CreateValue makes before sending. GetValue then produces the value object
                    // that is passed through as-is.
                    cur.DecodeName();
                    o = cur.GetValue();
                    
                    rV.Add(new RegMasterRegistryValue { Name = cur.Name, Kind = cur.ValueKind, Value = o });
                }
            }
            
            return rV.ToArray();

        }


        /// <summary>
        /// Creates newKeyName under keyName. A remote failure does not throw; it comes back as
        /// IsSuccess = false with the action's sMessage. Not-ready and timeout conditions still
        /// throw from RunInstruction.
        /// </summary>
        public ActionResultValue CreateSubKey(string keyName, string newKeyName)
        {
            ActionPropertyBag defaultBag = GetDefaultPropertyBag("1a9a7448-0cbb-4542-8786-59f072aafbf8");

            SetDefaultProperties(defaultBag, keyName);
            defaultBag.TrySetValue("newKeyName", newKeyName);

            SetOpCode(defaultBag, eRegRequests.CreateSubKey);

            paAction result = RunInstruction("1a9a7448-0cbb-4542-8786-59f072aafbf8", defaultBag);
            if (result.eResult == eActionResult.Success)
                return new ActionResultValue { IsSuccess = true };

            return new ActionResultValue { IsSuccess = false, ErrorDescription = result.sMessage };

        }

        /// <summary>
        /// Deletes the key at keyName. Success and failure are reported the same way as in
        /// CreateSubKey.
        /// </summary>
        public ActionResultValue DeleteSubKey(string keyName)
        {
            ActionPropertyBag defaultBag = GetDefaultPropertyBag("e460722c-46c9-484b-9a57-329dc302bb79");

            SetDefaultProperties(defaultBag, keyName);

            SetOpCode(defaultBag, eRegRequests.DeleteSubKey);

            paAction result = RunInstruction("e460722c-46c9-484b-9a57-329dc302bb79", defaultBag);
            if (result.eResult == eActionResult.Success)
                return new ActionResultValue { IsSuccess = true };

            return new ActionResultValue { IsSuccess = false, ErrorDescription = result.sMessage };

        }

        /// <summary>
        /// Sends the source key in "path" and the destination parent in "targetKey". isOverwrite
        /// goes in as the text of bool.ToString, that is "True" or "False".
        /// </summary>
        public ActionResultValue CopySubKeyTree(string sourceKey, string targetParentKeyName, bool isOverwrite)
        {
            ActionPropertyBag defaultBag = GetDefaultPropertyBag("a2243c3f-c5d8-4679-afd7-574113e419c5");

            SetDefaultProperties(defaultBag, sourceKey);
            defaultBag.TrySetValue("targetKey", targetParentKeyName);
            defaultBag.TrySetValue("isOverwrite", isOverwrite.ToString());

            // Written directly rather than through SetOpCode, but in the same decimal-string
            // format, so ParseResponse can read it either way.
            defaultBag.TrySetValue("opCode", Convert.ToInt32(eRegRequests.CopySubKeyTree).ToString());


            paAction result = RunInstruction("a2243c3f-c5d8-4679-afd7-574113e419c5", defaultBag);
            if (result.eResult == eActionResult.Success)
                return new ActionResultValue { IsSuccess = true };

            return new ActionResultValue { IsSuccess = false, ErrorDescription = result.sMessage };

           
        }

        /// <summary>
        /// Builds one message line per name in a semicolon-separated list. For example, "a;;b;"
        /// yields two lines, for a and for b, each ending in "\r\n". A null or empty input returns
        /// string.Empty.
        /// </summary>
        private string GetOverwrited(string overwrited)
        {
            if (string.IsNullOrEmpty(overwrited))
            {
                return string.Empty;
            }

            string rVal = string.Empty;

            string[] overwritten = overwrited.Split(';');
            foreach(string value in overwritten)
            {
                // Empty segments produced by doubled or trailing semicolons are skipped, so they
                // add no blank messages.
                if (string.IsNullOrEmpty(value))
                {
                    continue;
                }
                rVal += "The value " + value + " was already exist.\r\n";
            }

            return rVal;
        }

        /// <summary>
        /// Same bag layout as CopySubKeyTree ("path", "targetKey", isOverwrite) but sent to its own
        /// instruction ID. Here isOverwrite is stored as a bool rather than as text.
        /// </summary>
        public ActionResultValue MoveSubKeyTree(string sourceKey, string targetParentKeyName, bool isOverwrite)
        {
            ActionPropertyBag defaultBag = GetDefaultPropertyBag("38613b96-0f94-47d5-8d8e-f495a1d8a3c2");

            SetDefaultProperties(defaultBag, sourceKey);
            defaultBag.TrySetValue("targetKey", targetParentKeyName);
            defaultBag.TrySetValue("isOverwrite", isOverwrite);

            defaultBag.TrySetValue("opCode", Convert.ToInt32(eRegRequests.CopySubKeyTree).ToString());


            paAction result = RunInstruction("38613b96-0f94-47d5-8d8e-f495a1d8a3c2", defaultBag);
            if (result.eResult == eActionResult.Success)
                return new ActionResultValue { IsSuccess = true };

            return new ActionResultValue { IsSuccess = false, ErrorDescription = result.sMessage };

        }

        /// <summary>
        /// Synchronous read of one named value. Null is returned when the action fails, when the
        /// response is not a paRegistryValueDetails, or when decoding or reading the value throws.
        /// </summary>
        public RegMasterRegistryValue GetValue(string keyName, string valueName)
        {
            ActionPropertyBag defaultBag = GetDefaultPropertyBag("a8a2e1e6-22f6-43e6-af71-6fafce4aa7b5");

            SetDefaultProperties(defaultBag, keyName);
            defaultBag.TrySetValue("valueName", valueName);

            defaultBag.TrySetValue("opCode", Convert.ToInt32(eRegRequests.CopySubKeyTree).ToString());

            paAction result = RunInstruction("a8a2e1e6-22f6-43e6-af71-6fafce4aa7b5", defaultBag);
            if (result.eResult != eActionResult.Success)
                return null;
            // The try wraps DecodeName and GetValue, so any conversion error becomes a null result
            // rather than an exception.
            try
            {
                paRegistryValueDetails rVal = result.GetProperty("response") as paRegistryValueDetails;
                if (rVal == null) return null;
                rVal.DecodeName();
                object o = rVal.GetValue();
                return new RegMasterRegistryValue { Name = rVal.Name, Kind = rVal.ValueKind, Value = o };
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Wraps val in a paRegistryValueDetails that travels in the bag under "value". Failures
        /// come back as ActionResultValue like the other write operations.
        /// </summary>
        public ActionResultValue CreateValue(string keyName, RegMasterRegistryValue val)
        {
            ActionPropertyBag defaultBag = GetDefaultPropertyBag("fc1cecbb-8afd-45c9-9f4a-b9994e1eb8b2");

            SetDefaultProperties(defaultBag, keyName);

            // Name and ValueKind are set in the initializer, so both are in place before
            // EncodeName and SetValue run on the object.
            paRegistryValueDetails value = new paRegistryValueDetails() { Name = val.Name, ValueKind = val.Kind };
            value.EncodeName();
            value.SetValue(val.Value);

            defaultBag.TrySetValue("value", value);
            SetOpCode(defaultBag, eRegRequests.CreateValue);

            paAction result = RunInstruction("fc1cecbb-8afd-45c9-9f4a-b9994e1eb8b2", defaultBag);
            if (result.eResult == eActionResult.Success)
                return new ActionResultValue { IsSuccess = true };

            return new ActionResultValue { IsSuccess = false, ErrorDescription = result.sMessage };

        }

        /// <summary>
        /// Copies valueName from sourceKey to the key named by "targetParentKeyName". The value
        /// operations use this bag key, while the key-tree operations use "targetKey".
        /// </summary>
        public ActionResultValue CopyValue(string sourceKey, string targetParentKeyName, string valueName, bool isOverwrite)
        {
            ActionPropertyBag defaultBag = GetDefaultPropertyBag("3b2a079c-9bf8-4668-ab89-e0655866f928");

            SetDefaultProperties(defaultBag, sourceKey);
            defaultBag.TrySetValue("valueName", valueName);
            defaultBag.TrySetValue("targetParentKeyName", targetParentKeyName);
            defaultBag.TrySetValue("isOverwrite", isOverwrite);

            defaultBag.TrySetValue("opCode", Convert.ToInt32(eRegRequests.CopyValue).ToString());

            paAction result = RunInstruction("3b2a079c-9bf8-4668-ab89-e0655866f928", defaultBag);
            if (result.eResult == eActionResult.Success)
                return new ActionResultValue { IsSuccess = true };

            return new ActionResultValue { IsSuccess = false, ErrorDescription = result.sMessage };

        }


        /// <summary>
        /// Same bag layout as CopyValue but with its own instruction ID and the MoveValue opCode.
        /// </summary>
        public ActionResultValue MoveValue(string sourceKey, string targetParentKeyName, string valueName, bool isOverwrite)
        {
            ActionPropertyBag defaultBag = GetDefaultPropertyBag("821962b8-06f5-4e56-9ddb-2eac8fd82b43");

            SetDefaultProperties(defaultBag, sourceKey);
            defaultBag.TrySetValue("valueName", valueName);
            defaultBag.TrySetValue("targetParentKeyName", targetParentKeyName);
            defaultBag.TrySetValue("isOverwrite", isOverwrite);

            defaultBag.TrySetValue("opCode", Convert.ToInt32(eRegRequests.MoveValue).ToString());

            paAction result = RunInstruction("821962b8-06f5-4e56-9ddb-2eac8fd82b43", defaultBag);
            if (result.eResult == eActionResult.Success)
                return new ActionResultValue { IsSuccess = true };

            return new ActionResultValue { IsSuccess = false, ErrorDescription = result.sMessage };
        }

        /// <summary>
        /// Deletes valueName from keyName. Only "path", the hive fields, "valueName" and the opCode
        /// are sent.
        /// </summary>
        public ActionResultValue DeleteValue(string keyName, string valueName)
        {
            ActionPropertyBag defaultBag = GetDefaultPropertyBag("1c01da17-d134-496c-89cc-2b039ea7a2eb");

            SetDefaultProperties(defaultBag, keyName);
            defaultBag.TrySetValue("valueName", valueName);


            defaultBag.TrySetValue("opCode", Convert.ToInt32(eRegRequests.DeleteValue).ToString());

            paAction result = RunInstruction("1c01da17-d134-496c-89cc-2b039ea7a2eb", defaultBag);
            if (result.eResult == eActionResult.Success)
                return new ActionResultValue { IsSuccess = true };

            return new ActionResultValue { IsSuccess = false, ErrorDescription = result.sMessage };


        }

        /// <summary>
        /// oldName is the full path of the key being renamed and goes in as "path". newName travels
        /// separately.
        /// </summary>
        public ActionResultValue RenameKey(string oldName, string newName)
        {
            ActionPropertyBag defaultBag = GetDefaultPropertyBag("b7a56978-8ede-4767-bbcf-cd2b87fabbb4");

            SetDefaultProperties(defaultBag, oldName);
            defaultBag.TrySetValue("newName", newName);
            defaultBag.TrySetValue("opCode", Convert.ToInt32(eRegRequests.RenameKey).ToString());
            


            paAction result = RunInstruction("b7a56978-8ede-4767-bbcf-cd2b87fabbb4", defaultBag);
            if (result.eResult == eActionResult.Success)
                return new ActionResultValue{ IsSuccess = true };

            return new ActionResultValue { IsSuccess = false, ErrorDescription = result.sMessage }; 

        }

        /// <summary>
        /// sourceKey locates the key that holds the value. oldName and newName name the value
        /// before and after the rename.
        /// </summary>
        public ActionResultValue RenameValue(string sourceKey,string oldName, string newName)
        {
            ActionPropertyBag defaultBag = GetDefaultPropertyBag("4c7ae3e3-0dee-4c92-b035-1fc1760ae5b9");

            SetDefaultProperties(defaultBag, sourceKey);
            defaultBag.TrySetValue("oldName", oldName);
            defaultBag.TrySetValue("newName", newName);
            defaultBag.TrySetValue("opCode", Convert.ToInt32(eRegRequests.RenameValue).ToString());


            paAction result = RunInstruction("4c7ae3e3-0dee-4c92-b035-1fc1760ae5b9", defaultBag);
            if (result.eResult == eActionResult.Success)
                return new ActionResultValue { IsSuccess = true };

            return new ActionResultValue { IsSuccess = false, ErrorDescription = result.sMessage }; 

        }

        #endregion

        #endregion

        #region paProvider specific
        /// <summary>
        /// Lists accounts without calling SetDefaultProperties, so no path or hive fields are
        /// written. A failed action returns an empty list. A successful action whose "response" is
        /// not a List&lt;LoadedUserInfo&gt; returns null, because the "as" cast does not throw.
        /// Not-ready and timeout exceptions happen before the try and are not caught here.
        /// </summary>
        public List<LoadedUserInfo> GetAccountsNames()
        {
            ActionPropertyBag defaultBag = GetDefaultPropertyBag("1b249af9-bb4d-488d-b947-cbad1d9f7018");
            SetOpCode(defaultBag, eRegRequests.GetAccounts);

            paAction result = RunInstruction("1b249af9-bb4d-488d-b947-cbad1d9f7018", defaultBag);
             
            try
            {
                if (result.eResult != eActionResult.Success)
                    return new List<LoadedUserInfo>();

                return result.GetProperty("response") as List<LoadedUserInfo>;
            }
            catch
            {
                return new List<LoadedUserInfo>();
            }   

            
        }
        #endregion

        #region Search

        /// <summary>
        /// Denotes a flag which indicates whether searching is currently taking place
        /// </summary>
        private bool _isSearching = false;
        /// <summary>
        /// Lock that makes the check and set of _isSearching in StartSearch atomic. StopSearch and
        /// FireSearchEnded take the same lock.
        /// </summary>
        private object searchingGurard = new object();

        /// <summary>
        /// Starts a search request
        /// </summary>
        /// <param name="request">The search request</param>
        public void StartSearch(RegistrySearchRequest request)
        {
            // Test-and-set under the lock allows only one search per provider. A second
            // StartSearch while the flag is true returns silently, raises no events and keeps the
            // earlier request.
            lock (searchingGurard)
            {
                //Check single search operation
                if (_isSearching)
                    return;

                _isSearching = true;
            }

            // Stored before the request is sent so that FireSearchResultFound can match incoming
            // results against this request's SearchSessionId.
            currentRequest = request;

            ActionPropertyBag defaultBag = GetDefaultPropertyBag("543110ca-a8e9-4cfc-b941-184bf919a45e");

            SetDefaultProperties(defaultBag, request.PathUnderHKey);

            defaultBag.TrySetValue("searchrequest", request);
            // Along with the request object, the bag carries this provider's hash code and the
            // request's session ID.
            defaultBag.TrySetValue("providerhash", GetHashCode());
            defaultBag.TrySetValue("searchSessionId", request.SearchSessionId);

            SetOpCode(defaultBag, eRegRequests.StartSearch);

            // The out parameter keeps the running action in searchRequestAction. FindNext and
            // StopSearch post to that action until FireSearchEnded clears it.
            RunInstruction("543110ca-a8e9-4cfc-b941-184bf919a45e", defaultBag, out searchRequestAction);
        }

        /// <summary>
        /// Stops the search operation
        /// </summary>
        public void StopSearch()
        {
           
            // Sends an "abort" message to the running search action. Every failure, including a
            // machine that is not Ready, is logged through sxTrace and swallowed, so callers never
            // see an exception from this method.
            try
            {
                // Takes a local copy so a concurrent FireSearchEnded nulling the field cannot
                // affect the checks and calls below.
                paAction a = this.searchRequestAction;
                Trace.WriteLine("Function: StopSearch at paRegisterProvider");
                if (a == null)
                    return;

                // The lock is held only for the read. Posting happens outside it.
                lock (searchingGurard)
                {
                    if (!_isSearching)
                        return;
                }

                Trace.WriteLine("Function: StopSearch at paRegisterProvider. PostMessage");

                // The message travels as a property on the search action itself. The action object
                // is then posted back to the remote side.
                a.SetProperty("messageCode", "abort");

                if (_oMachine.eState != eClientState.Ready)
                {
                    throw new Exception(String.Format("Machine {0} is not available at this moment.", _oMachine.sName));
                }

                InstructionFactory.CreateFactory().PostActionMessage(a);

            }
            catch (Exception ex)
            {

                // Logged with the exception description; nothing is rethrown.
                sxTrace.WriteEvent(TraceEventType.Error,
                    "Unexpected error has occurred during stop search operation on registry provider.\r\n" + sxEventLog.GetExceptionDescription(ex));


            }
        }

        /// <summary>
        /// Finds the next search result
        /// </summary>
        public void FindNext()
        {
            // Asks the running search for its next result by posting "continue" to the kept
            // action. Unlike StopSearch it does not check _isSearching, only that an action is
            // present. Errors are logged and swallowed the same way.
            try
            {
                paAction a = this.searchRequestAction;
                Trace.WriteLine("Function: FindNext at paRegisterProvider");
                if (a == null)
                    return;

                Trace.WriteLine("Function: FindNext at paRegisterProvider. PostMessage");


                // Overwrites any earlier messageCode on the same action object before it is posted
                // again.
                a.SetProperty("messageCode", "continue");

                if (_oMachine.eState != eClientState.Ready)
                {
                    throw new Exception(String.Format("Machine {0} is not available at this moment.", _oMachine.sName));
                }

                InstructionFactory.CreateFactory().PostActionMessage(a);
                          
            }
            catch (Exception ex)
            {

                // Logged with the exception description; nothing is rethrown.
                sxTrace.WriteEvent(TraceEventType.Error,
                    "Unexpected error has occurred during find next search result operation on registry provider.\r\n" + sxEventLog.GetExceptionDescription(ex));


            }
        }

        /// <summary>
        /// Exposes the flag that StartSearch tests. The setter lets outside code set or clear it
        /// directly.
        /// </summary>
        public bool IsSearching
        {
            get { return _isSearching; }
            set {_isSearching = value; }
        }
        #endregion

        #region Fire

        /// <summary>
        /// Forwards a result only if a request is stored, its SearchSessionId equals the result's,
        /// it has not been aborted, and someone is subscribed. For example, with session X current,
        /// a late result tagged with an older session Y is dropped.
        /// </summary>
        public void FireSearchResultFound(SearchResultFoundEventArgs e)
        {
            if (currentRequest != null
                && currentRequest.SearchSessionId == e.SearchSessionId
                && !currentRequest.Aborted
                && SearchResultFound != null)
                SearchResultFound(this, e);
        }

        /// <summary>
        /// Marks the search as finished: the flag is cleared under the lock and the action is
        /// released, so FindNext and StopSearch become no-ops afterwards. currentRequest is left in
        /// place and passed to SearchEnded subscribers.
        /// </summary>
        public void FireSearchEnded()
        {
            lock (searchingGurard)
            {
                _isSearching = false;
            }

            searchRequestAction = null;

            if (SearchEnded != null)
                SearchEnded(this, new SearchEndedEventArgs(currentRequest));
        }

        /// <summary>
        /// Raises MachineUnavailable with empty arguments when there are subscribers. It is reached
        /// from the machine's CommunicationBroken handler.
        /// </summary>
        private void FireMachineUnavailable()
        {
            if (MachineUnavailable != null)
                MachineUnavailable(this, EventArgs.Empty);
        }
        #endregion

        #region IDisposable implementation

        /// <summary>
        /// Lock object that serialises Dispose calls.
        /// </summary>
        private object guardDispose = new object();

        /// <summary>
        /// Set only after the Disposed event has been raised, and checked under guardDispose.
        /// </summary>
        bool _bDisposed;

        /// <summary>
        /// Runs at most once to completion: it unsubscribes from the machine and raises Disposed,
        /// then sets the flag. All exceptions are swallowed. If a Disposed handler throws, the flag
        /// is not set and a later Dispose call repeats the steps.
        /// </summary>
        public void Dispose()
        {
            //Synchronize dispose method when it may be called asynchronously
            //Disposed event should not be raised more than once
            try
            {
                lock (guardDispose)
                {
                    if (_bDisposed)
                        return;

                    // Removing with a new delegate works because delegates compare equal by target
                    // and method, so the instance subscribed in the constructor is the one
                    // removed.
                    _oMachine.CommunicationBroken -= new EventHandler(oMachine_CommunicationBroken);

                    if (Disposed != null)
                        Disposed(this, EventArgs.Empty);

                    _bDisposed = true;
                }
            }
            catch { }
        }

        #endregion

        #region IDashboardProvider
        /// <summary>
        /// Taken from the hive descriptor. It returns string.Empty when there is no descriptor.
        /// </summary>
        public string UniqueName
        {
            get
            {
                if (HiveDescription != null)
                    return HiveDescription.UniqueName;
                else
                    return string.Empty;
            }
        }

        /// <summary>
        /// Builds the same bag as GetSubKeysNames but does not wait. The names arrive later through
        /// request, after ParseResponse decodes them. Any exception while building or sending, such
        /// as a machine that is not Ready, is delivered through SetProviderResponse instead of
        /// being thrown.
        /// </summary>
        public void GetSubKeysNamesAsync(AsyncOperationRequest<IRemoteHiveProvider> request, string keyName)
        {
            try
            {
                ActionPropertyBag defaultBag = GetDefaultPropertyBag("bfac1ae8-418b-4562-a04a-2131e4312dbf");

                SetDefaultProperties(defaultBag, keyName);

                SetOpCode(defaultBag, eRegRequests.GetSubKeysNames);

                RunInstruction(request, "bfac1ae8-418b-4562-a04a-2131e4312dbf", defaultBag);

            }
            catch (Exception ex)
            {
                request.SetProviderResponse(this, ex);
            }
        }

        /// <summary>
        /// Async form of GetValues. It sends the GetValues opCode, which ParseResponse uses to
        /// build the RegMasterRegistryValue array. Exceptions go to SetProviderResponse.
        /// </summary>
        public void GetValuesAsync(AsyncOperationRequest<IRemoteHiveProvider> request, string keyName)
        {
            try
            {
                ActionPropertyBag defaultBag = GetDefaultPropertyBag("f6739e95-22bc-4cb5-a682-854f82a62169");

                SetDefaultProperties(defaultBag, keyName);

                SetOpCode(defaultBag, eRegRequests.GetValues);

                RunInstruction(request, "f6739e95-22bc-4cb5-a682-854f82a62169", defaultBag);
            }
            catch(Exception ex)
            {
                request.SetProviderResponse(this, ex);
            }
        }

        /// <summary>
        /// Async form of CreateSubKey. The reply is mapped to an ActionResultValue in
        /// ParseResponse.
        /// </summary>
        public void CreateSubKeyAsync(AsyncOperationRequest<IRemoteHiveProvider> request, string keyName, string newKeyName)
        {
            try
            {
                ActionPropertyBag defaultBag = GetDefaultPropertyBag("1a9a7448-0cbb-4542-8786-59f072aafbf8");

                SetDefaultProperties(defaultBag, keyName);
                defaultBag.TrySetValue("newKeyName", newKeyName);
                SetOpCode(defaultBag, eRegRequests.CreateSubKey);

                RunInstruction(request, "1a9a7448-0cbb-4542-8786-59f072aafbf8", defaultBag);
            }
            catch(Exception ex)
            {
                request.SetProviderResponse(this, ex);
            }

        }

        /// <summary>
        /// Async form of DeleteSubKey. Setup and send errors are handed to the request rather than
        /// thrown.
        /// </summary>
        public void DeleteSubKeyAsync(AsyncOperationRequest<IRemoteHiveProvider> request, string keyName)
        {
            try
            {
                ActionPropertyBag defaultBag = GetDefaultPropertyBag("e460722c-46c9-484b-9a57-329dc302bb79");

                SetDefaultProperties(defaultBag, keyName);

                SetOpCode(defaultBag, eRegRequests.DeleteSubKey);

                RunInstruction(request, "e460722c-46c9-484b-9a57-329dc302bb79", defaultBag);
            }
            catch(Exception ex)
            {
                request.SetProviderResponse(this, ex);
            }
        }

        /// <summary>
        /// Async form of CopySubKeyTree. Here isOverwrite is stored as a bool, and the opCode goes
        /// through SetOpCode.
        /// </summary>
        public void CopySubKeyTreeAsync(AsyncOperationRequest<IRemoteHiveProvider> request, string sourceKey, string targetParentKeyName, bool isOverwrite)
        {
            try
            {
                ActionPropertyBag defaultBag = GetDefaultPropertyBag("a2243c3f-c5d8-4679-afd7-574113e419c5");

                SetDefaultProperties(defaultBag, sourceKey);
                defaultBag.TrySetValue("targetKey", targetParentKeyName);
                defaultBag.TrySetValue("isOverwrite", isOverwrite);

                SetOpCode(defaultBag, eRegRequests.CopySubKeyTree);

                RunInstruction(request, "a2243c3f-c5d8-4679-afd7-574113e419c5", defaultBag);
            }
            catch (Exception ex)
            {
                request.SetProviderResponse(this, ex);
            }
        }

        /// <summary>
        /// Async form of MoveSubKeyTree, sending the MoveSubKeyTree opCode to the move instruction
        /// ID.
        /// </summary>
        public void MoveSubKeyTreeAsync(AsyncOperationRequest<IRemoteHiveProvider> request, string sourceKey, string targetParentKeyName, bool isOverwrite)
        {
            try
            {
                ActionPropertyBag defaultBag = GetDefaultPropertyBag("38613b96-0f94-47d5-8d8e-f495a1d8a3c2");

                SetDefaultProperties(defaultBag, sourceKey);
                defaultBag.TrySetValue("targetKey", targetParentKeyName);
                defaultBag.TrySetValue("isOverwrite", isOverwrite);

                SetOpCode(defaultBag, eRegRequests.MoveSubKeyTree);

                RunInstruction(request, "38613b96-0f94-47d5-8d8e-f495a1d8a3c2", defaultBag);
            }
            catch (Exception ex)
            {
                request.SetProviderResponse(this, ex);
            }

        }

        /// <summary>
        /// Async form of GetValue. With the GetValue opCode, ParseResponse returns null on failure
        /// or on a bad response instead of an exception object.
        /// </summary>
        public void GetValueAsync(AsyncOperationRequest<IRemoteHiveProvider> request, string keyName, string valueName)
        {
            try
            {
                ActionPropertyBag defaultBag = GetDefaultPropertyBag("a8a2e1e6-22f6-43e6-af71-6fafce4aa7b5");

                SetDefaultProperties(defaultBag, keyName);
                defaultBag.TrySetValue("valueName", valueName);

                SetOpCode(defaultBag, eRegRequests.GetValue);

                RunInstruction(request, "a8a2e1e6-22f6-43e6-af71-6fafce4aa7b5", defaultBag);
            }
            catch(Exception ex)
            {
                request.SetProviderResponse(this, ex);
            }
        }

        /// <summary>
        /// Async form of CreateValue. It builds and encodes the paRegistryValueDetails the same way
        /// before sending.
        /// </summary>
        public void CreateValueAsync(AsyncOperationRequest<IRemoteHiveProvider> request, string keyName, RegMasterRegistryValue val)
        {
            try
            {
                ActionPropertyBag defaultBag = GetDefaultPropertyBag("fc1cecbb-8afd-45c9-9f4a-b9994e1eb8b2");

                SetDefaultProperties(defaultBag, keyName);

                paRegistryValueDetails value = new paRegistryValueDetails() { Name = val.Name, ValueKind = val.Kind };
                value.EncodeName();
                value.SetValue(val.Value);

                defaultBag.TrySetValue("value", value);
                SetOpCode(defaultBag, eRegRequests.CreateValue);

                RunInstruction(request, "fc1cecbb-8afd-45c9-9f4a-b9994e1eb8b2", defaultBag);
            }
            catch(Exception ex)
            {
                request.SetProviderResponse(this, ex);
            }
        }

        /// <summary>
        /// Async form of DeleteValue. Errors in building or sending reach the caller through
        /// SetProviderResponse.
        /// </summary>
        public void DeleteValueAsync(AsyncOperationRequest<IRemoteHiveProvider> request, string keyName, string valueName)
        {
            try
            {
                ActionPropertyBag defaultBag = GetDefaultPropertyBag("1c01da17-d134-496c-89cc-2b039ea7a2eb");

                SetDefaultProperties(defaultBag, keyName);
                defaultBag.TrySetValue("valueName", valueName);


                SetOpCode(defaultBag, eRegRequests.DeleteValue);

                RunInstruction(request, "1c01da17-d134-496c-89cc-2b039ea7a2eb", defaultBag);
            }
            catch(Exception ex)
            {
                request.SetProviderResponse(this, ex);
            }
        }

        /// <summary>
        /// Async form of CopyValue, using the same "valueName" and "targetParentKeyName" keys.
        /// </summary>
        public void CopyValueAsync(AsyncOperationRequest<IRemoteHiveProvider> request, string sourceKey, string targetParentKeyName, string valueName, bool isOverwrite)
        {
            try
            {
                ActionPropertyBag defaultBag = GetDefaultPropertyBag("3b2a079c-9bf8-4668-ab89-e0655866f928");

                SetDefaultProperties(defaultBag, sourceKey);
                defaultBag.TrySetValue("valueName", valueName);
                defaultBag.TrySetValue("targetParentKeyName", targetParentKeyName);
                defaultBag.TrySetValue("isOverwrite", isOverwrite);

                SetOpCode(defaultBag, eRegRequests.CopyValue);

                RunInstruction(request, "3b2a079c-9bf8-4668-ab89-e0655866f928", defaultBag);
            }
            catch(Exception ex)
            {
                request.SetProviderResponse(this, ex);
            }
        }

        /// <summary>
        /// Async form of MoveValue, using the same bag layout as CopyValueAsync.
        /// </summary>
        public void MoveValueAsync(AsyncOperationRequest<IRemoteHiveProvider> request, string sourceKey, string targetParentKeyName, string valueName, bool isOverwrite)
        {
            try
            {
                ActionPropertyBag defaultBag = GetDefaultPropertyBag("821962b8-06f5-4e56-9ddb-2eac8fd82b43");

                SetDefaultProperties(defaultBag, sourceKey);
                defaultBag.TrySetValue("valueName", valueName);
                defaultBag.TrySetValue("targetParentKeyName", targetParentKeyName);
                defaultBag.TrySetValue("isOverwrite", isOverwrite);

                SetOpCode(defaultBag, eRegRequests.MoveValue);

                RunInstruction(request, "821962b8-06f5-4e56-9ddb-2eac8fd82b43", defaultBag);
            }
            catch(Exception ex)
            {
                request.SetProviderResponse(this, ex);
            }
        }

        /// <summary>
        /// Async form of RenameKey. oldName is the key path and newName the replacement name.
        /// </summary>
        public void RenameKeyAsync(AsyncOperationRequest<IRemoteHiveProvider> request, string oldName, string newName)
        {
            try
            {
                ActionPropertyBag defaultBag = GetDefaultPropertyBag("b7a56978-8ede-4767-bbcf-cd2b87fabbb4");

                SetDefaultProperties(defaultBag, oldName);
                defaultBag.TrySetValue("newName", newName);

                SetOpCode(defaultBag, eRegRequests.RenameKey);

                RunInstruction(request, "b7a56978-8ede-4767-bbcf-cd2b87fabbb4", defaultBag);
            }
            catch(Exception ex)
            {
                request.SetProviderResponse(this, ex);
            }
        }

        /// <summary>
        /// Sends a file's contents for import without calling SetDefaultProperties, so no path or
        /// hive fields are set. The bytes are decoded as UTF-16LE into a string, and that string is
        /// stored under "fileByteArr" together with the file name.
        /// </summary>
        public void ImportSubKeyAsync(AsyncOperationRequest<IRemoteHiveProvider> request, string fileName, byte[] fileByteArr)
        {
            try
            {
                ActionPropertyBag defaultBag = GetDefaultPropertyBag("ce392127-eccd-4f95-bc4a-878cf0bc6cac");

                System.Text.Encoding enc = System.Text.Encoding.Unicode;
                string fileContent = enc.GetString(fileByteArr);
                defaultBag.TrySetValue("fileByteArr", fileContent);
                defaultBag.TrySetValue("fileName", fileName);

                SetOpCode(defaultBag, eRegRequests.ImportSubKey);

                RunInstruction(request, "ce392127-eccd-4f95-bc4a-878cf0bc6cac", defaultBag);
            }
            catch (Exception ex)
            {
                request.SetProviderResponse(this, ex);
            }
        }

        /// <summary>
        /// Async form of RenameValue, sending the key path and both value names.
        /// </summary>
        public void RenameValueAsync(AsyncOperationRequest<IRemoteHiveProvider> request, string sourceKey, string oldName, string newName)
        {
            try
            {
                ActionPropertyBag defaultBag = GetDefaultPropertyBag("4c7ae3e3-0dee-4c92-b035-1fc1760ae5b9");

                SetDefaultProperties(defaultBag, sourceKey);
                defaultBag.TrySetValue("oldName", oldName);
                defaultBag.TrySetValue("newName", newName);

                SetOpCode(defaultBag, eRegRequests.RenameValue);

                RunInstruction(request, "4c7ae3e3-0dee-4c92-b035-1fc1760ae5b9", defaultBag);
            }
            catch(Exception ex)
            {
                request.SetProviderResponse(this, ex);
            }
        }
        #endregion

        #region IAsyncProvider
        /// <summary>
        /// Parses the action result into a desired object
        /// </summary>
        /// <param name="result">The resulting action</param>
        /// <returns>The desired object</returns>
        public object ParseResponse(paAction result)
        {
            // Reads back the decimal-string opCode that SetOpCode stored and casts it to the
            // request kind. A missing opCode converts to 0, since Convert.ToInt32 returns 0 for
            // null.
            int opCode = Convert.ToInt32(result.GetProperty("opCode"));
            eRegRequests requestType = (eRegRequests)opCode;
            // The returned object's type depends on the request kind. For the two listing requests
            // a failure is returned as an Exception object rather than thrown, so whoever receives
            // the result must check its type.
            switch (requestType)
            {
                case eRegRequests.GetSubKeysNames:

                    // A failed listing returns UserHiveUnavailableException when the action's
                    // "exceptionReason" property carries the hive-unavailable marker. Otherwise it
                    // returns a plain Exception with the action's sMessage.
                    if (result.eResult != eActionResult.Success)
                    {
                        string sError = result.GetProperty("exceptionReason") as string;
                        if (sError == "unavalilableUserHive")
                            return new UserHiveUnavailableException(result.sMessage);
                        else
                            return new Exception(result.sMessage);

                    }
                    // Same decoding as the synchronous GetSubKeysNames: a missing response gives
                    // null, and any entry that fails to decode becomes an empty string.
                    string[] resultArr = result.GetProperty("response") as string[];
                    if (resultArr == null) return null;
                    resultArr = PrepareStringArray(resultArr);

                    return resultArr;
                // A failure is reported with the same exception choice as the subkey listing. A
                // success converts the details list the same way as the synchronous GetValues.
                case eRegRequests.GetValues:
                    if (result.eResult != eActionResult.Success)
                    {

                        string sError = result.GetProperty("exceptionReason") as string;
                        if (sError == "unavalilableUserHive")
                            return new UserHiveUnavailableException(result.sMessage);

                        else
                            return new Exception(result.sMessage);


                    }
                    // A missing or differently typed response yields an empty array rather than
                    // null.
                    List<paRegistryValueDetails> resultList = result.GetProperty("response") as List<paRegistryValueDetails>;
                    List<RegMasterRegistryValue> rV = new List<RegMasterRegistryValue>();

                    if (resultList != null)
                    {
                        object o;
                        foreach (paRegistryValueDetails cur in resultList)
                        {
                            cur.DecodeName();
                            o = cur.GetValue();
                            rV.Add(new RegMasterRegistryValue { Name = cur.Name, Kind = cur.ValueKind, Value = o });
                        }
                    }

                    return rV.ToArray();
                // Every write operation, including ImportSubKey, shares this mapping: success
                // becomes IsSuccess = true, and failure carries the action's sMessage.
                case eRegRequests.CreateSubKey:
                case eRegRequests.DeleteSubKey:
                case eRegRequests.CopySubKeyTree:
                case eRegRequests.MoveSubKeyTree:
                case eRegRequests.CopyValue:
                case eRegRequests.MoveValue:
                case eRegRequests.CreateValue:
                case eRegRequests.DeleteValue:
                case eRegRequests.RenameKey:
                case eRegRequests.RenameValue:
                case eRegRequests.ImportSubKey:

                    if (result.eResult == eActionResult.Success)
                        return new ActionResultValue { IsSuccess = true };

                    return new ActionResultValue { IsSuccess = false, ErrorDescription = result.sMessage };
                // A single-value read reports a failure as null rather than an Exception object,
                // and conversion errors inside the try are also turned into null.
                case eRegRequests.GetValue:
                    if (result.eResult != eActionResult.Success)
                        return null;
                    try
                    {
                        
                        paRegistryValueDetails rVal = result.GetProperty("response") as paRegistryValueDetails;
                        if (rVal == null) return null;
                        rVal.DecodeName();
                        object o = rVal.GetValue();
                        return new RegMasterRegistryValue { Name = rVal.Name, Kind = rVal.ValueKind, Value = o };
                    }
                    catch
                    {
                        return null;
                    }
                // Same outcomes as GetAccountsNames: an empty list on failure or exception, and
                // null if the response is of another type.
                case eRegRequests.GetAccounts:
                    try
                    {
                        if (result.eResult != eActionResult.Success)
                            return new List<LoadedUserInfo>();

                        return result.GetProperty("response") as List<LoadedUserInfo>;
                    }
                    catch
                    {
                        return new List<LoadedUserInfo>();
                    }

                // Any opCode not listed above, including the StartSearch kind, yields null.
                default:
                    return null;
            }
        }
        #endregion
    }
}
