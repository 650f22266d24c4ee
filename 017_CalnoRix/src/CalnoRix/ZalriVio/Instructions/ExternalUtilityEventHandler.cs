using System;
using System.Diagnostics;
using System.IO;
using libSecureStream;
using CalnoRix.General;
using Log = log4net.ILog;
using LogManager = log4net.LogManager;


namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    ///     Represents external utility event handler.
    ///     Using for creating external utility to download to the client
    /// </summary>
    public abstract class ExternalUtilityEventHandler : ActionEventHandler
    {
        /// <summary>
        ///     Guards reading and obtaining the utility file.
        /// </summary>
        private static object _fileLock = new object();

        /// <summary>
        ///     Gets the name of the utility.
        /// </summary>
        /// <returns>the Utility name.</returns>
        protected abstract string GetUtilityName();

        /// <summary>
        ///     Obtain missing file.
        /// </summary>
        /// <param name="path">The path.</param>
        protected abstract void ObtainMissingFile(string path);


        /// <summary>
        ///     Gets the directory to save.
        /// </summary>
        /// <returns>System.Object.Folder path.</returns>
        protected virtual string GetDirectoryToSave()
        {
            // Derived classes may override this to use a subfolder of the persistent folder.
            return Utils.PersistentFolder;
        }

        /// <summary>
        ///     Method for creating the default bag of properties on the executing server side.
        ///     Since it's server side property they don't need to be serailizable.
        /// </summary>
        /// <returns></returns>
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            // The base properties come first here, so a property added below replaces a base
            // property with the same name.
            var newPropBag = base.CreateDefaultActionPropertyBag();

            try
            {
                // Message property
                var message = new ActionProperty("Message", ActionPropertyType.String, false, "Message.");
                newPropBag.AddOrEdit(message);

                // The length of the external file
                var length = new ActionProperty("length", ActionPropertyType.Int, false,
                    "The length of the external file.");
                newPropBag.AddOrEdit(length);

                // Holds an error if occurred
                var error = new ActionProperty("errorException", ActionPropertyType.String, false,
                    "The error exception message.");
                newPropBag.AddOrEdit(error);

                // The utility name
                var utility = new ActionProperty(GetUtilityName(), ActionPropertyType.Int, false,
                    "The utility name.");
                // The property named after the utility carries the serialized file bytes in the
                // reply, although it is declared as Int.
                newPropBag.AddOrEdit(utility);
            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(TraceEventType.Warning,
                    string.Format("Unexpected error occurred during prepare default bag for External Utility worker.\r\nError: {0}",
                        ex.Message));
            }

            return newPropBag;
        }

        /// <summary>
        ///     Defines an event handler to invoked when the worker recieves a message.
        /// </summary>
        /// <param name="oMessage"></param>
        public override void OnMessageReceived(paAction oMessage)
        {
            try
            {
                base.OnMessageReceived(oMessage);

                // client wants the external utility file.
                if(string.Compare(oMessage.GetProperty("Message") as string, "SendMeFile", true) == 0)
                {
                    InstructionFactory factory = InstructionFactory.CreateFactory();
                    try
                    {
                        // For example, a utility named "x" is stored at "<folder>\x.exe".
                        string exeFileDestination = string.Format("{0}\\{1}.exe", GetDirectoryToSave(), GetUtilityName());
                        byte[] utility_bytes = null;
                        // The lock is static and so shared by every utility handler. It stops two
                        // requests from downloading the same file at once or reading it
                        // half-written.
                        lock (_fileLock)
                        {
                            if (!File.Exists(exeFileDestination))
                                ObtainMissingFile(exeFileDestination);

                            utility_bytes = SecureStream.ReadAllBytes(exeFileDestination);

                        }
                        // "length" is the raw byte count taken before serialization, so the
                        // receiver can check the decoded size against it.
                        int size = utility_bytes.Length;
                        string compressed_string = Utils.XmlSerialize(utility_bytes);
                        oMessage.SetProperty(GetUtilityName(), compressed_string);
                        oMessage.SetProperty("length", size);
                    }
                    catch (Exception exx)
                    {
                        // Any failure is reported back in "errorException". The reply is still
                        // posted, with the file properties left unset.
                        oMessage.SetProperty("errorException", sxDebug.GetRecursiveException(exx));
                    }

                    // Send it back
                    factory.PostActionMessage(oMessage);
                }

            }
            catch (Exception ex)
            {
                // A failure outside the inner try, including one in posting the reply, is only
                // logged and never sent back.
                sxTrace.WriteEvent(TraceEventType.Error,
                    "Unexpected error occurred during recieved message on external utility.\r\n" +
                    sxEventLog.GetExceptionDescription(ex, true));
            }
        }
    }
}
