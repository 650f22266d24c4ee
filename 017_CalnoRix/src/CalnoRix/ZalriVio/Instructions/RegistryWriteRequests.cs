/*
 * Defines one handler per registry operation, and each handler only describes the default
 * parameters its action accepts. Each CreateDefaultActionPropertyBag override adds the operation's
 * own properties first. It then copies in the entries of its base class's bag whose lowercased
 * names are not already present. This walks the chain from a concrete handler through
 * RegistryWriteRequestEventHandler or RegistryReadRequestEventHandler up to
 * RegistryRequestsEventHandler and yields one merged bag. Handlers with only a constructor use
 * their base bag unchanged. Any exception while building is written to sxTrace, and the bag built
 * so far is returned.
 */
using log4net;
using CalnoRix.ZalriVio.Client.Enums;
using CalnoRix.General;
using System;
using System.Windows.Forms;

namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// Copies a sub key tree; it adds targetKey and isOverwrite to the write-request parameters.
    /// </summary>
    public class RegistryCopySubKeyTreeRequestEventHandler : RegistryWriteRequestEventHandler
    {
        #region Ctor
        public RegistryCopySubKeyTreeRequestEventHandler()
        {
        }
        #endregion

        #region Public override methods

        /// <summary>
        /// Builds the bag in two passes: own properties, then inherited ones not yet present. Here
        /// targetKey and isOverwrite go in first, so a base property with either name is not copied
        /// and these definitions win.
        /// </summary>
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag oBag = new ActionPropertyBag();
            try
            {

                ActionProperty oTargetKey = new ActionProperty(ActionProperty.eActionProperty.targetKey.ToString(), ActionPropertyType.String, false, "The sub key target to copy.");
                oBag.AddOrEdit(oTargetKey);

                // isOverwrite is declared as a String property rather than Bool, so the flag
                // travels as text.
                ActionProperty oIsOverwrite = new ActionProperty(ActionProperty.eActionProperty.isOverwrite.ToString(), ActionPropertyType.String, false, "If value is true ,it will allow to overwrite if key exists.");
                oBag.AddOrEdit(oIsOverwrite);


                // Walks the bag produced by the base class chain. The lookup uses the lowercased
                // name, so a base entry is skipped when oBag already holds a key in that
                // lowercased form.
                foreach (ActionProperty oActionProp in base.CreateDefaultActionPropertyBag().Values)
                {
                    if (!oBag.ContainsKey(oActionProp.Name.ToLower()))
                    {
                        oBag.AddOrEdit(oActionProp);
                    }
                }


            }
            catch (Exception ex)
            {
                // Failures are only traced; the method still returns oBag, which may then hold
                // only some of the properties.
                sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Error, "Unexpected error occurred during create propety bag for Create new subKey registry Controller./r/nError: " + ex.Message);
            }

            return oBag;

        }

        #endregion
    }

    /// <summary>
    /// Copies a single value under another parent key; the value is picked by valueName and the
    /// destination by targetParentKeyName.
    /// </summary>
    public class RegistryCopyValueRequestEventHandler : RegistryWriteRequestEventHandler
    {
        #region Ctor
        public RegistryCopyValueRequestEventHandler()
        {
        }
        #endregion

        #region Public override methods

        /// <summary>
        /// Adds valueName, targetParentKeyName and isOverwrite, then merges in the write-request
        /// base properties.
        /// </summary>
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag oBag = new ActionPropertyBag();
            try
            {

                ActionProperty oValueName = new ActionProperty(ActionProperty.eActionProperty.valueName.ToString(), ActionPropertyType.String, false, "The value name.");
                oBag.AddOrEdit(oValueName);
                ActionProperty oTargetParentKeyName = new ActionProperty(ActionProperty.eActionProperty.targetParentKeyName.ToString(), ActionPropertyType.String, false, "The target parent key name.");
                oBag.AddOrEdit(oTargetParentKeyName);

                ActionProperty oIsOverwrite = new ActionProperty(ActionProperty.eActionProperty.isOverwrite.ToString(), ActionPropertyType.String, false, "If value is true ,it will allow to overwrite if key exists.");
                oBag.AddOrEdit(oIsOverwrite);

                // Same merge as the other handlers: inherited entries whose lowercased names are
                // already present are dropped.
                foreach (ActionProperty oActionProp in base.CreateDefaultActionPropertyBag().Values)
                {
                    if (!oBag.ContainsKey(oActionProp.Name.ToLower()))
                    {
                        oBag.AddOrEdit(oActionProp);
                    }
                }


            }
            catch (Exception ex)
            {
                // The exception is swallowed after tracing, so a failed build returns a smaller
                // bag instead of throwing.
                sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Error, "Unexpected error occurred during create propety bag for Create new subKey registry Controller./r/nError: " + ex.Message);
            }

            return oBag;

        }

        #endregion
    }

    /// <summary>
    /// Creates a sub key whose name is given by newKeyName.
    /// </summary>
    public class RegistryCreateSubKeyRequestEventHandler : RegistryWriteRequestEventHandler
    {
        #region Ctor
        public RegistryCreateSubKeyRequestEventHandler()
        {
        }
        #endregion

        #region Public override methods

        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag oBag = new ActionPropertyBag();
            try
            {

                // Only newKeyName is added here; everything else comes from the write-request
                // base.
                ActionProperty oValue = new ActionProperty(ActionProperty.eActionProperty.newKeyName.ToString(), ActionPropertyType.String, false, "Thew new sub key to create.");
                oBag.AddOrEdit(oValue);

                foreach (ActionProperty oActionProp in base.CreateDefaultActionPropertyBag().Values)
                {
                    if (!oBag.ContainsKey(oActionProp.Name.ToLower()))
                    {
                        oBag.AddOrEdit(oActionProp);
                    }
                }


            }
            catch (Exception ex)
            {
                // Traced and swallowed, so the returned bag may lack the inherited properties if
                // the base call failed.
                sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Error, "Unexpected error occurred during create propety bag for Create new subKey registry Controller./r/nError: " + ex.Message);
            }

            return oBag;

        }

        #endregion
    }
    /// <summary>
    /// Creates a registry value; its details travel as one String property named value rather than
    /// as separate name, type and data fields.
    /// </summary>
    public class RegistryCreatValueRequestEventHandler : RegistryWriteRequestEventHandler
    {
        #region Ctor
        public RegistryCreatValueRequestEventHandler()
        {
        }
        #endregion

        #region Public override methods

        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag oBag = new ActionPropertyBag();
            try
            {

                // The only property this handler adds before the inherited ones.
                ActionProperty oValue = new ActionProperty(ActionProperty.eActionProperty.value.ToString(), ActionPropertyType.String, false, "The value details to create.");
                oBag.AddOrEdit(oValue);

                foreach (ActionProperty oActionProp in base.CreateDefaultActionPropertyBag().Values)
                {
                    if (!oBag.ContainsKey(oActionProp.Name.ToLower()))
                    {
                        oBag.AddOrEdit(oActionProp);
                    }
                }


            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Error, "Unexpected error occurred during create propety bag for Create new subKey registry Controller./r/nError: " + ex.Message);
            }

            return oBag;

        }

        #endregion
    }

    /// <summary>
    /// Deletes a sub key with no extra parameters. With no override, its bag is exactly the one
    /// RegistryWriteRequestEventHandler builds.
    /// </summary>
    public class RegistryDeleteSubKeyRequestEventHandler : RegistryWriteRequestEventHandler
    {
        #region Ctor
        public RegistryDeleteSubKeyRequestEventHandler()
        {
        }
        #endregion

    }
    /// <summary>
    /// Deletes a value picked by valueName.
    /// </summary>
    public class RegistryDeleteValueRequestEventHandler : RegistryWriteRequestEventHandler
    {
        #region Ctor
        public RegistryDeleteValueRequestEventHandler()
        {
        }
        #endregion

        #region Public override methods

        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag oBag = new ActionPropertyBag();
            try
            {

                // valueName is added before the merge, so it takes precedence over any base
                // property of the same lowercased name.
                ActionProperty oValue = new ActionProperty(ActionProperty.eActionProperty.valueName.ToString(), ActionPropertyType.String, false, "The value name.");
                oBag.AddOrEdit(oValue);

                foreach (ActionProperty oActionProp in base.CreateDefaultActionPropertyBag().Values)
                {
                    if (!oBag.ContainsKey(oActionProp.Name.ToLower()))
                    {
                        oBag.AddOrEdit(oActionProp);
                    }
                }


            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Error, "Unexpected error occurred during create propety bag for Create new subKey registry Controller./r/nError: " + ex.Message);
            }

            return oBag;

        }

        #endregion
    }

    /// <summary>
    /// Read request with no extra parameters. Its bag is the one RegistryReadRequestEventHandler
    /// builds, including IsRead.
    /// </summary>
    public class RegistryGetAccountsNamesRequestEventHandler : RegistryReadRequestEventHandler
    {
        #region Ctor
        public RegistryGetAccountsNamesRequestEventHandler()
        {
        }
        #endregion

    }

    /// <summary>
    /// Lists sub keys; like the other constructor-only handlers, it relies entirely on the
    /// read-request bag.
    /// </summary>
    public class RegistryGetSubKeysRequestEventHandler : RegistryReadRequestEventHandler
    {
        #region Ctor
        public RegistryGetSubKeysRequestEventHandler()
        {
        }
        #endregion

    }
    /// <summary>
    /// Reads one value named by valueName. The merge then adds IsRead and the rest of the
    /// read-request properties, so the final bag holds valueName, IsRead and what
    /// RegistryRequestsEventHandler supplies.
    /// </summary>
    public class RegistryGetValueRequestEventHandler : RegistryReadRequestEventHandler
    {
        #region Ctor
        public RegistryGetValueRequestEventHandler()
        {
        }
        #endregion

        #region Public override methods

        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag oBag = new ActionPropertyBag();
            try
            {

                ActionProperty oValueName = new ActionProperty(ActionProperty.eActionProperty.valueName.ToString(), ActionPropertyType.String, false, "The value name.");
                oBag.AddOrEdit(oValueName);

                foreach (ActionProperty oActionProp in base.CreateDefaultActionPropertyBag().Values)
                {
                    if (!oBag.ContainsKey(oActionProp.Name.ToLower()))
                    {
                        oBag.AddOrEdit(oActionProp);
                    }
                }


            }
            catch (Exception ex)
            {
                // As elsewhere, the failure is traced and the partial bag returned.
                sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Error, "Unexpected error occurred during create propety bag for Create new subKey registry Controller./r/nError: " + ex.Message);
            }

            return oBag;

        }

        #endregion
    }

    /// <summary>
    /// Lists the values of a key; it takes no parameters beyond the inherited read-request ones.
    /// </summary>
    public class RegistryGetValuesRequestEventHandler : RegistryReadRequestEventHandler
    {
        #region Ctor
        public RegistryGetValuesRequestEventHandler()
        {
        }
        #endregion

    }
    /// <summary>
    /// Imports a key from a file passed both by name and by content.
    /// </summary>
    public class RegistryImportKeyRequestEventHandler : RegistryWriteRequestEventHandler
    {
        #region Ctor
        public RegistryImportKeyRequestEventHandler()
        {
        }
        #endregion

        #region Public override methods

        /// <summary>
        /// Adds fileName and fileByteArr, then the write-request base properties.
        /// </summary>
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag oBag = new ActionPropertyBag();
            try
            {

                ActionProperty oFileName = new ActionProperty(ActionProperty.eActionProperty.fileName.ToString(), ActionPropertyType.String, false, "The file name to import.");
                oBag.AddOrEdit(oFileName);

                // This is the only ByteArray property in these handlers; the file's content is
                // carried in the bag as bytes alongside its name.
                ActionProperty oFileBytesArr = new ActionProperty(ActionProperty.eActionProperty.fileByteArr.ToString(), ActionPropertyType.ByteArray, false, "The file content byte array.");
                oBag.AddOrEdit(oFileBytesArr);



                foreach (ActionProperty oActionProp in base.CreateDefaultActionPropertyBag().Values)
                {
                    if (!oBag.ContainsKey(oActionProp.Name.ToLower()))
                    {
                        oBag.AddOrEdit(oActionProp);
                    }
                }


            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Error, "Unexpected error occurred during create propety bag for Create new subKey registry Controller./r/nError: " + ex.Message);
            }

            return oBag;

        }

        #endregion
    }

    /// <summary>
    /// Moves a sub key tree; it takes the same two parameters as the copy handler, targetKey and
    /// isOverwrite.
    /// </summary>
    public class RegistryMoveSubKeyTreeRequestEventHandler : RegistryWriteRequestEventHandler
    {
        #region Ctor
        public RegistryMoveSubKeyTreeRequestEventHandler()
        {
        }
        #endregion

        #region Public override methods

        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag oBag = new ActionPropertyBag();
            try
            {

                // The description text matches the copy handler's, but the property serves the
                // move operation here.
                ActionProperty oTargetKey = new ActionProperty(ActionProperty.eActionProperty.targetKey.ToString(), ActionPropertyType.String, false, "The sub key target to copy.");
                oBag.AddOrEdit(oTargetKey);

                ActionProperty oIsOverwrite = new ActionProperty(ActionProperty.eActionProperty.isOverwrite.ToString(), ActionPropertyType.String, false, "If value is true ,it will allow to overwrite if key exists.");
                oBag.AddOrEdit(oIsOverwrite);


                // The inherited write-request properties are merged after the two own ones.
                foreach (ActionProperty oActionProp in base.CreateDefaultActionPropertyBag().Values)
                {
                    if (!oBag.ContainsKey(oActionProp.Name.ToLower()))
                    {
                        oBag.AddOrEdit(oActionProp);
                    }
                }


            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Error, "Unexpected error occurred during create propety bag for Create new subKey registry Controller./r/nError: " + ex.Message);
            }

            return oBag;

        }

        #endregion
    }

    /// <summary>
    /// Moves a single value; it takes the same three parameters as the copy-value handler.
    /// </summary>
    public class RegistryMoveValueRequestEventHandler : RegistryWriteRequestEventHandler
    {
        #region Ctor
        public RegistryMoveValueRequestEventHandler()
        {
        }
        #endregion

        #region Public override methods

        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag oBag = new ActionPropertyBag();
            try
            {

                ActionProperty oValueName = new ActionProperty(ActionProperty.eActionProperty.valueName.ToString(), ActionPropertyType.String, false, "The value name.");
                oBag.AddOrEdit(oValueName);
                ActionProperty oTargetParentKeyName = new ActionProperty(ActionProperty.eActionProperty.targetParentKeyName.ToString(), ActionPropertyType.String, false, "The target parent key name.");
                oBag.AddOrEdit(oTargetParentKeyName);

                ActionProperty oIsOverwrite = new ActionProperty(ActionProperty.eActionProperty.isOverwrite.ToString(), ActionPropertyType.String, false, "If value is true ,it will allow to overwrite if key exists.");
                oBag.AddOrEdit(oIsOverwrite);

                // The merge keeps valueName, targetParentKeyName and isOverwrite as defined above
                // and adds only new inherited names.
                foreach (ActionProperty oActionProp in base.CreateDefaultActionPropertyBag().Values)
                {
                    if (!oBag.ContainsKey(oActionProp.Name.ToLower()))
                    {
                        oBag.AddOrEdit(oActionProp);
                    }
                }


            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Error, "Unexpected error occurred during create propety bag for Create new subKey registry Controller./r/nError: " + ex.Message);
            }

            return oBag;

        }

        #endregion
    }
    /// <summary>
    /// Common base of the read handlers; it tags each request it describes as a read, while the
    /// write handlers derive from RegistryWriteRequestEventHandler instead.
    /// </summary>
    public class RegistryReadRequestEventHandler : RegistryRequestsEventHandler
    {
        public RegistryReadRequestEventHandler()
        {

        }
        #region Public override methods

        /// <summary>
        /// Adds IsRead, then merges in RegistryRequestsEventHandler's properties under the same
        /// lowercased-name rule. Read handlers call this through base, so every read bag gets
        /// IsRead.
        /// </summary>
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag oBag = new ActionPropertyBag();
            try
            {

                // IsRead is the one Bool property in this file.
                ActionProperty oIsRead = new ActionProperty(ActionProperty.eActionProperty.IsRead.ToString(), ActionPropertyType.Bool, false, "Request read or write operation.");
                oBag.AddOrEdit(oIsRead);
                // Marks the request as a read. Derived read handlers add no IsRead of their own,
                // so they keep this value.
                oIsRead.SetValue(true);



                foreach (ActionProperty oActionProp in base.CreateDefaultActionPropertyBag().Values)
                {
                    if (!oBag.ContainsKey(oActionProp.Name.ToLower()))
                    {
                        oBag.AddOrEdit(oActionProp);
                    }
                }


            }
            catch (Exception ex)
            {
                // Traced with its own message, and the partly built bag is still returned.
                sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Error, "Unexpected error occurred during create propety bag for registry read request./r/nError: " + ex.Message);
            }

            return oBag;

        }

        #endregion
    }

    /// <summary>
    /// Renames a key; only the new name is given, as newName.
    /// </summary>
    public class RegistryRenameKeyRequestEventHandler : RegistryWriteRequestEventHandler
    {
        #region Ctor
        public RegistryRenameKeyRequestEventHandler()
        {
        }
        #endregion

        #region Public override methods

        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag oBag = new ActionPropertyBag();
            try
            {

                // Added before the merge, so this newName definition wins over any inherited one.
                ActionProperty oNewName = new ActionProperty(ActionProperty.eActionProperty.newName.ToString(), ActionPropertyType.String, false, "The key new name.");
                oBag.AddOrEdit(oNewName);

                foreach (ActionProperty oActionProp in base.CreateDefaultActionPropertyBag().Values)
                {
                    if (!oBag.ContainsKey(oActionProp.Name.ToLower()))
                    {
                        oBag.AddOrEdit(oActionProp);
                    }
                }


            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Error, "Unexpected error occurred during create propety bag for Create new subKey registry Controller./r/nError: " + ex.Message);
            }

            return oBag;

        }

        #endregion
    }

    /// <summary>
    /// Renames a value. It takes both oldName and newName, while the key rename takes only newName.
    /// </summary>
    public class RegistryRenameValueRequestEventHandler : RegistryWriteRequestEventHandler
    {
        #region Ctor
        public RegistryRenameValueRequestEventHandler()
        {
        }
        #endregion

        #region Public override methods

        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag oBag = new ActionPropertyBag();
            try
            {

                ActionProperty oNewName = new ActionProperty(ActionProperty.eActionProperty.newName.ToString(), ActionPropertyType.String, false, "The value new name.");
                oBag.AddOrEdit(oNewName);
                ActionProperty oOldName = new ActionProperty(ActionProperty.eActionProperty.oldName.ToString(), ActionPropertyType.String, false, "The old value name.");
                oBag.AddOrEdit(oOldName);

                // Inherited write-request properties are appended after oldName and newName,
                // skipping names already present.
                foreach (ActionProperty oActionProp in base.CreateDefaultActionPropertyBag().Values)
                {
                    if (!oBag.ContainsKey(oActionProp.Name.ToLower()))
                    {
                        oBag.AddOrEdit(oActionProp);
                    }
                }


            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Error, "Unexpected error occurred during create propety bag for Create new subKey registry Controller./r/nError: " + ex.Message);
            }

            return oBag;

        }

        #endregion
    }

  
}
