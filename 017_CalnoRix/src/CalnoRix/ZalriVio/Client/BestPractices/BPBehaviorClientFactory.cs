/*
 * Builds behavior objects from numeric ids and string values, and writes some of those behaviors
 * into an action's property bag. CreateBehavior picks a concrete behavior class by id and passes
 * the raw string to its constructor. WriteActionProperty dispatches on the behavior's own id to a
 * private writer. That writer casts the behavior back to its concrete type and copies its values
 * into named bag entries. Only credentials and validity behaviors produce bag entries.
 */
namespace CalnoRix.ZalriVio.Client.BestPractices
{
    using System;
    using CalnoRix.Core.CalnoRix.Crypto;
    using CalnoRix.DrateVio.Lib.Behaviors;
    using CalnoRix.ZalriVio.Client.BestPractices.Repository.BehaviorsTypes;
    using CalnoRix.ZalriVio.Instructions;
    using CalnoRix.ZalriVio.Schema;
    using CalnoRix.ZalriVio.Client.BestPractices.Repository;
    using CalnoRix.Core.CalnoRix.Crypto.KeyChain;

    /// <summary>
    /// BP Behavior client factory
    /// </summary>
    public class BPBehaviorClientFactory : IBPBehaviorFactory
    {
        /// <summary>
        /// Engine supplied at construction; it is handed only to OtherComputerBehavior instances,
        /// which are the only behaviors that receive it.
        /// </summary>
        private paConsoleEngine paEngine;

        /// <summary>
        /// Constructor which gets a paConsoleEngine
        /// </summary>
        /// <param name="engine"></param>
        public BPBehaviorClientFactory(paConsoleEngine engine)
        {
            this.paEngine = engine;
        }

        /// <summary>
        /// Creates a BPBehavior
        /// </summary>
        /// <param name="id">behavior id</param>
        /// <param name="val">behavior value</param>
        /// <returns>New BPBehavior</returns>
        public BPBehavior CreateBehavior(int id, string val)
        {
            // An id with no matching case returns null rather than throwing, so callers must check
            // the result.
            switch (id)
            {
                case (int)BPBehaviorConsts.Condition:
                    return new ConditionBehavior(val);
                case (int)BPBehaviorConsts.Credentials:
                    return new CredentialsBehavior(val);
                case (int)BPBehaviorConsts.Enable:
                    return new EnableBehavior(val);
                case (int)BPBehaviorConsts.ExecutionContext:
                    return new ExecutionContextBehavior(val);
                case (int)BPBehaviorConsts.RequestCredentials:
                    return new RequestCredentialsBehavior(val);
                case (int)BPBehaviorConsts.Schedule:
                    return new ScheduleBehavior(val);
                case (int)BPBehaviorConsts.Validity:
                    return new ValidityBehavior(val);
                case (int)BPBehaviorConsts.Verbose:
                    return new VerboseBehavior(val);
                case (int)BPBehaviorConsts.Timeout:
                    return new TimeoutBehavior(val);
                case (int)BPBehaviorConsts.OtherComputer:
                    return new OtherComputerBehavior(val, paEngine);
                default:
                    // Reached for any id outside the ten listed constants.
                    return null;
            }
        }

        /// <summary>
        /// Write action propert for BP
        /// </summary>
        /// <param name="record">Recrod</param>
        /// <param name="propertyBag">Property Bag</param>
        /// <param name="behavior">BP behavior</param>
        public void WriteActionProperty(ZalriVioBaseRecord record,ActionPropertyBag propertyBag, 
                                                                BPBehavior behavior)
        {
            // Behaviors with any other id leave the property bag untouched.
            switch (behavior.BehaviorId)
            {
                case (int)BPBehaviorConsts.Credentials :
                    this.WriteCredentailsBehavior(propertyBag, behavior);
                    break;
                case (int)BPBehaviorConsts.Validity :
                    this.WriteValidityBehavior(propertyBag, behavior);
                    break;
            }
        }

        #region private methods

        private void WriteValidityBehavior(ActionPropertyBag propertyBag, BPBehavior behavior)
        {
            // The id and the runtime type can disagree, for example a behavior reporting the
            // Validity id that is not a ValidityBehavior; the cast then yields null.
            ValidityBehavior validity = behavior as ValidityBehavior;

            if (validity == null)
            {
                // Fails the whole write instead of skipping the property.
                throw new Exception("Validity behavior was not found");
            }

            // The bag stores validity in minutes, taken from the behavior's TotalMinutes.
            propertyBag["ValidityMinutes"].SetValue(validity.TotalMinutes);
        }

        private void WriteCredentailsBehavior(ActionPropertyBag propertyBag, BPBehavior behavior)
        {
            CredentialsBehavior credentials = behavior as CredentialsBehavior;

            if (credentials == null)
            {
                throw new Exception("Credentials behavior was not found");
            }

            System.Net.NetworkCredential credentialsValues;
            // The behavior carries only an account name; the actual user, domain and password come
            // from the primary key chain entry found by that name.
            KeyChainItem keyItem = KeyChainFactory.PrimaryChain.FindKeyChainItem(credentials.AccountName);
            credentialsValues = keyItem.Creds;

            propertyBag["AltUser"].SetValue(credentialsValues.UserName);

            propertyBag["AltDomain"].SetValue(credentialsValues.Domain);

            // The password goes into the bag in secure form via GetSecurePassword, not as plain
            // text.
            propertyBag["AltPassword"].SetValue(credentialsValues.GetSecurePassword());

            // Set only after the user, domain and password entries have been written.
            propertyBag["HasCredentials"].SetValue(true);

        }

        #endregion


    }
}
