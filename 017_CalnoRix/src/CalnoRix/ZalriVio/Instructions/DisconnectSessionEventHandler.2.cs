/*
 * Two handlers, one for disconnecting and one for logging off a user session, build the same
 * property bag and both report no UI component. Each bag declares its own wait and session id
 * entries first and then merges in the inherited defaults, so an inherited entry never replaces
 * one of these two. Any exception during construction is traced as a warning, and the partly
 * filled bag is still returned.
 */
using System;
using System.Diagnostics;

namespace CalnoRix.ZalriVio.Instructions
{
    #region DisconnectSessionEventHandler

    /// <summary>
    /// DisconnectSessionEventHandler
    /// </summary>
    public class DisconnectSessionEventHandler : ActionEventHandler
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DisconnectSessionEventHandler"/> class.
        /// </summary>
        public DisconnectSessionEventHandler() { }

        #endregion

        #region CreateDefaultActionPropertyBag

        /// <summary>
        /// Creates the default action property bag.
        /// </summary>
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            // Starts empty rather than from the base bag, so the entries added here take
            // precedence over inherited ones with the same name.
            ActionPropertyBag ret = new ActionPropertyBag();
            try
            {
                // Both entries are optional (the third argument is false) and typed as numbers.
                ActionProperty prop = new ActionProperty("wait", ActionPropertyType.Number, false, "If value is true , wait before logoff.");
                ret.AddOrEdit(prop);

                prop = new ActionProperty("sessionId", ActionPropertyType.Number, false, "The session id.");
                ret.AddOrEdit(prop);

                // An inherited entry is added only when the bag has no key matching its lowercased
                // name, so on a clash the entries above are kept.
                var defaultProps = base.CreateDefaultActionPropertyBag();
                foreach (ActionProperty prop2 in defaultProps.Values)
                {
                    if (!ret.ContainsKey(prop2.Name.ToLower()))
                    {
                        ret.AddOrEdit(prop2);
                    }
                }
            }
            catch (Exception x)
            {
                // Construction failures are not rethrown; the caller receives whatever entries
                // were added before the failure.
                CalnoRix.General.sxTrace.WriteEvent(TraceEventType.Warning, "Unexpected error occurred during create propety bag for logoff session./r/nError: " + x.Message);
            }
            return ret;
        }

        #endregion

        #region HasUIComponent

        public override bool HasUIComponent
        {
            get
            {
                // Always false, so this action attaches no UI component.
                return false;
            }
        }

        #endregion
    }

    #endregion DisconnectSessionEventHandler

    #region LogoffSessionEventHandler

    /// <summary>
    /// LogoffSessionEventHandler
    /// </summary>
    public class LogoffSessionEventHandler : ActionEventHandler
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="LogoffSessionEventHandler"/> class.
        /// </summary>
        public LogoffSessionEventHandler() { }

        #endregion

        #region CreateDefaultActionPropertyBag

        /// <summary>
        /// Creates the default action property bag.
        /// </summary>
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            // Built the same way as the disconnect bag: own entries first, inherited defaults
            // merged only where the name is free, and failures traced and swallowed.
            ActionPropertyBag ret = new ActionPropertyBag();
            try
            {
                ActionProperty prop = new ActionProperty("wait", ActionPropertyType.Number, false, "If value is true , wait before logoff.");
                ret.AddOrEdit(prop);

                prop = new ActionProperty("sessionId", ActionPropertyType.Number, false, "The session id.");
                ret.AddOrEdit(prop);

                var defaultProps = base.CreateDefaultActionPropertyBag();
                foreach (ActionProperty prop2 in defaultProps.Values)
                {
                    if (!ret.ContainsKey(prop2.Name.ToLower()))
                    {
                        ret.AddOrEdit(prop2);
                    }
                }
            }
            catch (Exception x)
            {
                CalnoRix.General.sxTrace.WriteEvent(TraceEventType.Warning, "Unexpected error occurred during create propety bag for logoff session./r/nError: " + x.Message);
            }
            return ret;
        }

        #endregion

        #region HasUIComponent

        /// <summary>
        /// Reports no UI component, the same as the disconnect handler.
        /// </summary>
        public override bool HasUIComponent
        {
            get
            {
                return false;
            }
        }

        #endregion
    }

    #endregion LogoffSessionEventHandler
}
