/*
 * Defines action handlers for registry operations on keys and values (create, delete, rename),
 * plus one handler for registry request replies. Every handler builds its default property bag the
 * same way: its own properties first, then any base-class property whose lowercased name is not
 * already a key. All of this runs inside a try that traces a warning and still returns the bag.
 * The operation handlers return a UI control, built with true in Machine classes and false in User
 * classes, and their completion callbacks do nothing. The request handler has no UI and passes
 * each finished action to an engine stored in the shared instruction factory under "regFactory".
 */
using System;
using System.Windows.Forms;

using CalnoRix;
using CalnoRix.General;
using CalnoRix.Controls;
using CalnoRix.ZalriVio.Instructions;
using WSShared.General;

using paConsole.UI.ActionsUIComponents;
using paConsole.UI.ObjectTreeUIComponents;
using paConsole.UI.ObjectTreeUIComponents.Items;
using paConsole.UI.ObjectTreeUIComponents.Items.Lazy;

using CalnoRix.General.Registry;

namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// Machine variant of key creation: it declares a five-property bag and returns a
    /// ucRegCreateSubKey control built with true. It does nothing when its action is created or
    /// done.
    /// </summary>
    public class RegCreateKeyMachineEventHandler : ActionEventHandler
    {
        #region Construction

        /// <summary>
        /// Default constructor.
        /// </summary>
        public RegCreateKeyMachineEventHandler()
            : base()
        {
        }

        #endregion Construction

        #region Public
        /// <summary>
        /// Handles action created event.
        /// </summary>
        /// <param name="e">The arguments.</param>
        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
        }
       

        /// <summary>
        /// Handles the action done.
        /// </summary>
        /// <param name="oAction">The o action.</param>
        public override void OnActionDone(paAction oAction)
        {
            
        }

        /// <summary>
        /// Builds this action's defaults: opCode, keyPath, hiveName, path and newName, all String
        /// and all passed false as the third argument. The base-class defaults that are not already
        /// present follow. The rename handlers below declare the same five names.
        /// </summary>
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag oPropertyBag = new ActionPropertyBag();

            // An exception from any constructor or AddOrEdit call stops the filling early. The
            // catch below logs it, and the bag is still returned with whatever was added before
            // the failure.
            try
            {
                ActionProperty opCode = new ActionProperty("opCode", ActionPropertyType.String, false, "The operation code.");
                oPropertyBag.AddOrEdit(opCode);

                // Both the split location (hiveName plus keyPath) and the combined path are
                // declared. Nothing here ties them together, so whoever fills the action sets each
                // one separately.
                ActionProperty kPath = new ActionProperty("keyPath", ActionPropertyType.String, false, "The key path in registry.");
                oPropertyBag.AddOrEdit(kPath);

                ActionProperty hiveName = new ActionProperty("hiveName", ActionPropertyType.String, false, "The hive name in registry.");
                oPropertyBag.AddOrEdit(hiveName);

                ActionProperty path = new ActionProperty("path", ActionPropertyType.String, false, "The full key path in registry.");
                oPropertyBag.AddOrEdit(path);

                // newName is declared here just as in the rename handlers; the create-value
                // handler declares valueName instead.
                ActionProperty newName = new ActionProperty("newName", ActionPropertyType.String, false, "The new name.");
                oPropertyBag.AddOrEdit(newName);

                //base
                foreach (ActionProperty oProp in base.CreateDefaultActionPropertyBag().Values)
                {
                    // The base name is lowercased before the lookup, so a base property is skipped
                    // only when the bag already holds that lowercased name as a key. For example,
                    // a base "Path" is looked up as "path". A base "keyPath" is looked up as
                    // "keypath" and matches the handler's own keyPath only if the bag stores its
                    // keys lowercased. Skipped entries never reach AddOrEdit, so the handler's own
                    // definition stays in place.
                    if (!oPropertyBag.ContainsKey(oProp.Name.ToLower()))
                    {
                        oPropertyBag.AddOrEdit(oProp);
                    }
                }
            }
            catch (Exception ex)
            {
                // Only ex.Message is traced, at Warning level, and the exception is not rethrown.
                // Callers therefore get a possibly partial bag with no error signal.
                sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Warning, "Unexpected error occurred during create propety bag for Create Key.\r\nError: " + ex.Message);
            }

            // The bag is created before the try, so this return is reached on both success and
            // failure and never yields null.
            return oPropertyBag;
        }

        public override IActionUIComponent GetUIComponent()
        {
            // A new control is created on each call and given true, as the other Machine handlers
            // do; the User handlers pass false to their controls.
            return new paConsole.UI.ActionsUIComponents.ucRegCreateSubKey(true);
        }

        /// <summary>
        /// Reports true because GetUIComponent above returns a control; the registry request
        /// handler pairs false with a null control.
        /// </summary>
        public override bool HasUIComponent
        {
            get
            {
                return true;                
            }
        }

        #endregion Public
    }

    /// <summary>
    /// Machine variant of value creation. It returns a ucRegCreateValue control built with true,
    /// and its created and done callbacks do nothing.
    /// </summary>
    public class RegCreateValueMachineEventHandler : ActionEventHandler
    {
        #region Construction

        /// <summary>
        /// Default constructor.
        /// </summary>
        public RegCreateValueMachineEventHandler()
            : base()
        {
        }


        #endregion Construction

        #region Public
        /// <summary>
        /// Handles action created event.
        /// </summary>
        /// <param name="e">The arguments.</param>
        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
        }


        /// <summary>
        /// Handles the action done.
        /// </summary>
        /// <param name="oAction">The o action.</param>
        public override void OnActionDone(paAction oAction)
        {

        }

        /// <summary>
        /// Declares opCode, keyPath, hiveName, path, hexRadioBtn and valueName, then appends the
        /// base defaults not already present. It uses the same guard and failure handling as the
        /// key handlers.
        /// </summary>
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag oPropertyBag = new ActionPropertyBag();

            try
            {
                ActionProperty opCode = new ActionProperty("opCode", ActionPropertyType.String, false, "The operation code.");
                oPropertyBag.AddOrEdit(opCode);

                ActionProperty kPath = new ActionProperty("keyPath", ActionPropertyType.String, false, "The key path in registry.");
                oPropertyBag.AddOrEdit(kPath);

                ActionProperty hiveName = new ActionProperty("hiveName", ActionPropertyType.String, false, "The hive name in registry.");
                oPropertyBag.AddOrEdit(hiveName);

                ActionProperty path = new ActionProperty("path", ActionPropertyType.String, false, "The full key path in registry.");
                oPropertyBag.AddOrEdit(path);

                // hexRadioBtn is typed String rather than a boolean type, so the true or false its
                // description mentions is carried as text.
                ActionProperty hexRadioBtn = new ActionProperty("hexRadioBtn", ActionPropertyType.String, false, "If value is true, the data will be in hexadecimal.");
                oPropertyBag.AddOrEdit(hexRadioBtn);

                // valueName names the value, while the location is given by hiveName and keyPath
                // or by path.
                ActionProperty valueName = new ActionProperty("valueName", ActionPropertyType.String, false, "The value name in registry.");
                oPropertyBag.AddOrEdit(valueName);

                //base
                foreach (ActionProperty oProp in base.CreateDefaultActionPropertyBag().Values)
                {
                    // Same lowercased lookup as in the create-key handler; base entries whose name
                    // is already a key are left out.
                    if (!oPropertyBag.ContainsKey(oProp.Name.ToLower()))
                    {
                        oPropertyBag.AddOrEdit(oProp);
                    }
                }
            }
            catch (Exception ex)
            {
                // The message names Create Value so the trace shows which handler's bag failed.
                sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Warning, "Unexpected error occurred during create propety bag for Create Value.\r\nError: " + ex.Message);
            }

            return oPropertyBag;
        }

        public override IActionUIComponent GetUIComponent()
        {
            // A new control per call, built with true like the other Machine handlers.
            return new ucRegCreateValue(true);
        }

        public override bool HasUIComponent
        {
            get
            {
                return true;
            }
        }

        #endregion Public
    }
    #region DELETE REG
    /// <summary>
    /// Machine variant of key deletion: four location properties and a ucRegDeleteSubKey control
    /// built with true. Unlike the create handlers, it does not override OnActionCreated, so the
    /// base behaviour applies there.
    /// </summary>
    public class RegDeleteKeyMachineEventHandler : ActionEventHandler
    {
        #region Construction

        /// <summary>
        /// Default constructor.
        /// </summary>
        public RegDeleteKeyMachineEventHandler()
            : base()
        {
        }


        #endregion Construction

        #region Public

        /// <summary>
        /// Handles the action done.
        /// </summary>
        /// <param name="oAction">The o action.</param>
        public override void OnActionDone(paAction oAction)
        {

        }

        /// <summary>
        /// Declares only opCode, keyPath, hiveName and path, with no newName or valueName, then
        /// appends the base defaults under the usual guard.
        /// </summary>
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag oPropertyBag = new ActionPropertyBag();

            try
            {
                ActionProperty opCode = new ActionProperty("opCode", ActionPropertyType.String, false, "The operation code.");
                oPropertyBag.AddOrEdit(opCode);

                ActionProperty kPath = new ActionProperty("keyPath", ActionPropertyType.String, false, "The key path in registry.");
                oPropertyBag.AddOrEdit(kPath);

                ActionProperty hiveName = new ActionProperty("hiveName", ActionPropertyType.String, false, "The hive name in registry.");
                oPropertyBag.AddOrEdit(hiveName);

                ActionProperty path = new ActionProperty("path", ActionPropertyType.String, false, "The full key path in registry.");
                oPropertyBag.AddOrEdit(path);

                //base
                foreach (ActionProperty oProp in base.CreateDefaultActionPropertyBag().Values)
                {
                    // Base properties are merged only when their lowercased name is absent, which
                    // keeps the four definitions above.
                    if (!oPropertyBag.ContainsKey(oProp.Name.ToLower()))
                    {
                        oPropertyBag.AddOrEdit(oProp);
                    }
                }
            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Warning, "Unexpected error occurred during create propety bag for Delete Key.\r\nError: " + ex.Message);
            }

            return oPropertyBag;
        }

        public override IActionUIComponent GetUIComponent()
        {
            // Shares ucRegDeleteSubKey with the User handler; only the constructor flag differs,
            // true here.
            return new ucRegDeleteSubKey(true);
        }

        public override bool HasUIComponent
        {
            get
            {
                return true;
            }
        }

        #endregion Public
    }

    /// <summary>
    /// User variant of key deletion. Its property bag matches the Machine handler exactly; the only
    /// difference is the false flag given to ucRegDeleteSubKey.
    /// </summary>
    public class RegDeleteKeyUserEventHandler : ActionEventHandler
    {
        #region Construction

        /// <summary>
        /// Default constructor.
        /// </summary>
        public RegDeleteKeyUserEventHandler()
            : base()
        {
        }


        #endregion Construction

        #region Public

        /// <summary>
        /// Handles the action done.
        /// </summary>
        /// <param name="oAction">The o action.</param>
        public override void OnActionDone(paAction oAction)
        {

        }

        /// <summary>
        /// Same four properties, merge rule and failure handling as the Machine delete-key handler.
        /// </summary>
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag oPropertyBag = new ActionPropertyBag();

            try
            {
                ActionProperty opCode = new ActionProperty("opCode", ActionPropertyType.String, false, "The operation code.");
                oPropertyBag.AddOrEdit(opCode);

                ActionProperty kPath = new ActionProperty("keyPath", ActionPropertyType.String, false, "The key path in registry.");
                oPropertyBag.AddOrEdit(kPath);

                ActionProperty hiveName = new ActionProperty("hiveName", ActionPropertyType.String, false, "The hive name in registry.");
                oPropertyBag.AddOrEdit(hiveName);

                ActionProperty path = new ActionProperty("path", ActionPropertyType.String, false, "The full key path in registry.");
                oPropertyBag.AddOrEdit(path);

                //base
                foreach (ActionProperty oProp in base.CreateDefaultActionPropertyBag().Values)
                {
                    if (!oPropertyBag.ContainsKey(oProp.Name.ToLower()))
                    {
                        oPropertyBag.AddOrEdit(oProp);
                    }
                }
            }
            catch (Exception ex)
            {
                // Both delete-key variants trace the same Delete Key message, so the trace does
                // not tell Machine from User.
                sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Warning, "Unexpected error occurred during create propety bag for Delete Key.\r\nError: " + ex.Message);
            }

            return oPropertyBag;
        }

        public override IActionUIComponent GetUIComponent()
        {
            // Passes false where the Machine handler passes true to the same control.
            return new ucRegDeleteSubKey(false);
        }

        public override bool HasUIComponent
        {
            get
            {
                return true;
            }
        }

        #endregion Public
    }

    /// <summary>
    /// Machine variant of value deletion. It adds valueName to the four location properties and
    /// returns ucRegDeleteValue built with true.
    /// </summary>
    public class RegDeleteValueMachineEventHandler : ActionEventHandler
    {
        #region Construction

        /// <summary>
        /// Default constructor.
        /// </summary>
        public RegDeleteValueMachineEventHandler()
            : base()
        {
        }


        #endregion Construction

        #region Public

        /// <summary>
        /// Handles the action done.
        /// </summary>
        /// <param name="oAction">The o action.</param>
        public override void OnActionDone(paAction oAction)
        {

        }

        /// <summary>
        /// Five properties: the location ones plus valueName, whose description says it is the
        /// value to delete. The base defaults follow under the lowercased-name guard.
        /// </summary>
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag oPropertyBag = new ActionPropertyBag();

            try
            {
                ActionProperty opCode = new ActionProperty("opCode", ActionPropertyType.String, false, "The operation code.");
                oPropertyBag.AddOrEdit(opCode);

                ActionProperty kPath = new ActionProperty("keyPath", ActionPropertyType.String, false, "The key path in registry.");
                oPropertyBag.AddOrEdit(kPath);

                ActionProperty hiveName = new ActionProperty("hiveName", ActionPropertyType.String, false, "The hive name in registry.");
                oPropertyBag.AddOrEdit(hiveName);

                ActionProperty path = new ActionProperty("path", ActionPropertyType.String, false, "The full key path in registry.");
                oPropertyBag.AddOrEdit(path);

                // This valueName carries a different description from the create-value handler's,
                // though the name and type match.
                ActionProperty valueName = new ActionProperty("valueName", ActionPropertyType.String, false, "The value name to delete.");
                oPropertyBag.AddOrEdit(valueName);

                //base
                foreach (ActionProperty oProp in base.CreateDefaultActionPropertyBag().Values)
                {
                    // Keeps the handler's own entries whenever a base property has a matching
                    // lowercased name.
                    if (!oPropertyBag.ContainsKey(oProp.Name.ToLower()))
                    {
                        oPropertyBag.AddOrEdit(oProp);
                    }
                }
            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Warning, "Unexpected error occurred during create propety bag for Delete Value.\r\nError: " + ex.Message);
            }

            return oPropertyBag;
        }

        public override IActionUIComponent GetUIComponent()
        {
            // Passes true here; the User value-delete handler passes false to the same control.
            return new ucRegDeleteValue(true);
        }

        public override bool HasUIComponent
        {
            get
            {
                return true;
            }
        }

        #endregion Public
    }

    /// <summary>
    /// User variant of value deletion. It has the same five properties as the Machine handler and
    /// returns ucRegDeleteValue built with false.
    /// </summary>
    public class RegDeleteValueUserEventHandler : ActionEventHandler
    {
        #region Construction

        /// <summary>
        /// Default constructor.
        /// </summary>
        public RegDeleteValueUserEventHandler()
            : base()
        {
        }


        #endregion Construction

        #region Public

        /// <summary>
        /// Handles the action done.
        /// </summary>
        /// <param name="oAction">The o action.</param>
        public override void OnActionDone(paAction oAction)
        {

        }

        /// <summary>
        /// Same defaults, merge order and failure handling as the Machine value-delete handler.
        /// </summary>
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag oPropertyBag = new ActionPropertyBag();

            try
            {
                ActionProperty opCode = new ActionProperty("opCode", ActionPropertyType.String, false, "The operation code.");
                oPropertyBag.AddOrEdit(opCode);

                ActionProperty kPath = new ActionProperty("keyPath", ActionPropertyType.String, false, "The key path in registry.");
                oPropertyBag.AddOrEdit(kPath);

                ActionProperty hiveName = new ActionProperty("hiveName", ActionPropertyType.String, false, "The hive name in registry.");
                oPropertyBag.AddOrEdit(hiveName);

                ActionProperty path = new ActionProperty("path", ActionPropertyType.String, false, "The full key path in registry.");
                oPropertyBag.AddOrEdit(path);

                ActionProperty valueName = new ActionProperty("valueName", ActionPropertyType.String, false, "The value name to delete.");
                oPropertyBag.AddOrEdit(valueName);

                //base
                foreach (ActionProperty oProp in base.CreateDefaultActionPropertyBag().Values)
                {
                    if (!oPropertyBag.ContainsKey(oProp.Name.ToLower()))
                    {
                        oPropertyBag.AddOrEdit(oProp);
                    }
                }
            }
            catch (Exception ex)
            {
                // Shares its trace text with the Machine variant, so failures in the two cannot be
                // told apart from the message.
                sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Warning, "Unexpected error occurred during create propety bag for Delete Value.\r\nError: " + ex.Message);
            }

            return oPropertyBag;
        }

        public override IActionUIComponent GetUIComponent()
        {
            // Passes false where the Machine handler passes true.
            return new ucRegDeleteValue(false);
        }

        public override bool HasUIComponent
        {
            get
            {
                return true;
            }
        }

        #endregion Public
    }
    #endregion


    /// <summary>
    /// Handles replies to registry requests rather than a user-facing operation. It declares the
    /// request and reply fields, exposes no UI, and forwards each completed action to the engine
    /// held by the instruction factory.
    /// </summary>
    public class RegistryRequestsEventHandler: ActionEventHandler
    {
        #region Construction

        /// <summary>
        /// Default constructor.
        /// </summary>
        public RegistryRequestsEventHandler()
            : base()
        {
        }

        #endregion Construction

        #region Public


        /// <summary>
        /// Declares fields of mixed types. opCode, requestId, path, hive, hiveName and userSid are
        /// String; messageCode and isMachine are UInt32; exceptionReason and response are Byte.
        /// Base defaults are appended after these under the lowercased-name guard.
        /// </summary>
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag oPropertyBag = new ActionPropertyBag();

            try
            {
                ActionProperty opCode = new ActionProperty("opCode", ActionPropertyType.String, false, "Operation code.");
                oPropertyBag.AddOrEdit(opCode);

                ActionProperty requestId = new ActionProperty("requestId", ActionPropertyType.String, false, "Request id.");
                oPropertyBag.AddOrEdit(requestId);

                 ActionProperty messageCode = new ActionProperty("messageCode", ActionPropertyType.UInt32, false, "message code.");
                 oPropertyBag.AddOrEdit(messageCode);

                 ActionProperty path = new ActionProperty("path", ActionPropertyType.String, false, "The path request.");
                 oPropertyBag.AddOrEdit(path);

                 // isMachine is declared as UInt32 rather than a boolean type, so readers of this
                 // property get a number, not true or false.
                 ActionProperty isMachine = new ActionProperty("isMachine", ActionPropertyType.UInt32, false, "Operation entity.");
                 oPropertyBag.AddOrEdit(isMachine);

                 // Both hive and hiveName are declared, each as String, alongside path; they are
                 // separate entries and are filled independently.
                 ActionProperty hive = new ActionProperty("hive", ActionPropertyType.String, false, "The hive request.");
                 oPropertyBag.AddOrEdit(hive);

                 ActionProperty hiveName = new ActionProperty("hiveName", ActionPropertyType.String, false, "The hive name request.");
                 oPropertyBag.AddOrEdit(hiveName);

                 ActionProperty userSid = new ActionProperty("userSid", ActionPropertyType.String, false, "The user sid request.");
                 oPropertyBag.AddOrEdit(userSid);

                 // exceptionReason and response are single Byte values, so each holds a number
                 // from 0 to 255.
                 ActionProperty exceptionReason = new ActionProperty("exceptionReason", ActionPropertyType.Byte, false, "The exception reason.");
                 oPropertyBag.AddOrEdit(exceptionReason);

                 ActionProperty response = new ActionProperty("response", ActionPropertyType.Byte, false, "The response.");
                 oPropertyBag.AddOrEdit(response);

                //base
                foreach (ActionProperty oProp in base.CreateDefaultActionPropertyBag().Values)
                {
                    // Same guard as the other handlers: a base property is added only if its
                    // lowercased name is not already a key.
                    if (!oPropertyBag.ContainsKey(oProp.Name.ToLower()))
                    {
                        oPropertyBag.AddOrEdit(oProp);
                    }
                }
            }
            catch (Exception ex)
            {
                // As elsewhere, a failure is traced as a warning and the partly filled bag is
                // still returned.
                sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Warning, "Unexpected error occurred during create propety bag for registry request.\r\nError: " + ex.Message);
            }

            return oPropertyBag;
        }

        /// <summary>
        /// Handles the action done.
        /// </summary>
        /// <param name="oAction">The o action.</param>
        public override void OnActionDone(paAction oAction)
        {
            // The engine is fetched from the shared instruction factory under the key "regFactory"
            // on each reply. If nothing is stored under that key, or the stored object is not a
            // ZalriVioRegMasterFactory, the "as" cast yields null and the reply is dropped without
            // any trace.
            CalnoRix.RegMasterEngine.ZalriVioRegMasterFactory oManager = InstructionFactory.CreateFactory().GetStoredObject("regFactory") as CalnoRix.RegMasterEngine.ZalriVioRegMasterFactory;
            // A missing engine means nothing to do; the completed action is not processed any
            // further here.
            if (oManager == null)
            {
                return;
            }

            // The whole completed action is passed on, so every property in its bag is available
            // to the engine.
            oManager.GetResponse(oAction);
        }

        public override IActionUIComponent GetUIComponent()
        {
            // Returns null; HasUIComponent below reports false to match.
            return null;
        }

        /// <summary>
        /// False, unlike every operation handler in this file, which all report true alongside a
        /// real control.
        /// </summary>
        public override bool HasUIComponent
        {
            get
            {
                return false;
            }
        }

        #endregion Public
    }


    /// <summary>
    /// Machine variant of key renaming: the location properties plus newName, with
    /// ucRegRenameSubKey built with true.
    /// </summary>
    public class RegRenameKeyMachineEventHandler : ActionEventHandler
        {
        #region Construction

        /// <summary>
        /// Default constructor.
        /// </summary>
        public RegRenameKeyMachineEventHandler()
            : base()
        {
        }


        #endregion Construction

        #region Public

        /// <summary>
        /// Handles the action done.
        /// </summary>
        /// <param name="oAction">The o action.</param>
        public override void OnActionDone(paAction oAction)
        {
        }

        /// <summary>
        /// Declares opCode, keyPath, hiveName, path and newName, the same set as the create-key
        /// handler, then the base defaults not already present.
        /// </summary>
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag oPropertyBag = new ActionPropertyBag();

            try
            {
                ActionProperty opCode = new ActionProperty("opCode", ActionPropertyType.String, false, "The operation code.");
                oPropertyBag.AddOrEdit(opCode);

                ActionProperty kPath = new ActionProperty("keyPath", ActionPropertyType.String, false, "The key path in registry.");
                oPropertyBag.AddOrEdit(kPath);

                ActionProperty hiveName = new ActionProperty("hiveName", ActionPropertyType.String, false, "The hive name in registry.");
                oPropertyBag.AddOrEdit(hiveName);

                ActionProperty path = new ActionProperty("path", ActionPropertyType.String, false, "The full key path in registry.");
                oPropertyBag.AddOrEdit(path);

                // newName carries the replacement name, while the existing key is given by the
                // location properties above.
                ActionProperty newName = new ActionProperty("newName", ActionPropertyType.String, false, "The new name.");
                oPropertyBag.AddOrEdit(newName);

                //base
                foreach (ActionProperty oProp in base.CreateDefaultActionPropertyBag().Values)
                {
                    if (!oPropertyBag.ContainsKey(oProp.Name.ToLower()))
                    {
                        oPropertyBag.AddOrEdit(oProp);
                    }
                }
            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Warning, "Unexpected error occurred during create propety bag for Rename Key.\r\nError: " + ex.Message);
            }

            return oPropertyBag;
        }

        public override IActionUIComponent GetUIComponent()
        {
            // Passes true here and false in the User rename handler; a new control is created on
            // each call.
            return new ucRegRenameSubKey(true);
        }

        public override bool HasUIComponent
        {
            get
            {
                return true;
            }
        }

        #endregion Public
    }

    /// <summary>
    /// User variant of key renaming. It has the same properties as the Machine handler and returns
    /// ucRegRenameSubKey built with false.
    /// </summary>
    public class RegRenameKeyUserEventHandler : ActionEventHandler
    {
        #region Construction

        /// <summary>
        /// Default constructor.
        /// </summary>
        public RegRenameKeyUserEventHandler()
            : base()
        {
        }


        #endregion Construction

        #region Public

        /// <summary>
        /// Handles the action done.
        /// </summary>
        /// <param name="oAction">The o action.</param>
        public override void OnActionDone(paAction oAction)
        {

        }

        /// <summary>
        /// Same five properties, merge order and failure handling as the Machine rename handler.
        /// </summary>
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag oPropertyBag = new ActionPropertyBag();

            try
            {
                ActionProperty opCode = new ActionProperty("opCode", ActionPropertyType.String, false, "The operation code.");
                oPropertyBag.AddOrEdit(opCode);

                ActionProperty kPath = new ActionProperty("keyPath", ActionPropertyType.String, false, "The key path in registry.");
                oPropertyBag.AddOrEdit(kPath);

                ActionProperty hiveName = new ActionProperty("hiveName", ActionPropertyType.String, false, "The hive name in registry.");
                oPropertyBag.AddOrEdit(hiveName);

                ActionProperty path = new ActionProperty("path", ActionPropertyType.String, false, "The full key path in registry.");
                oPropertyBag.AddOrEdit(path);

                ActionProperty newName = new ActionProperty("newName", ActionPropertyType.String, false, "The new name.");
                oPropertyBag.AddOrEdit(newName);

                //base
                foreach (ActionProperty oProp in base.CreateDefaultActionPropertyBag().Values)
                {
                    if (!oPropertyBag.ContainsKey(oProp.Name.ToLower()))
                    {
                        oPropertyBag.AddOrEdit(oProp);
                    }
                }
            }
            catch (Exception ex)
            {
                // Same trace text as the Machine rename handler, so the two variants log
                // identically.
                sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Warning, "Unexpected error occurred during create propety bag for Rename Key.\r\nError: " + ex.Message);
            }

            return oPropertyBag;
        }

        public override IActionUIComponent GetUIComponent()
        {
            // Passes false where the Machine handler passes true.
            return new ucRegRenameSubKey(false);
        }

        public override bool HasUIComponent
        {
            get
            {
                // True because GetUIComponent above always returns a new control.
                return true;
            }
        }

        #endregion Public
    }


}
