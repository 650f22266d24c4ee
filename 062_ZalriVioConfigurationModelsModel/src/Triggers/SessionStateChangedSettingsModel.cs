/*
 * Holds the settings for a trigger that fires on a session moving from one state to another,
 * together with a TimeSpan value. Equality compares all three properties. The hash combines them
 * with the same multiply-and-add pattern used by the other trigger settings models.
 */
using System;
using CalnoRix.ZalriVio;

namespace ZalriVio.ConfigurationModels.Models.Triggers
{
    /// <summary>
    /// Contains a session state changed settings
    /// </summary>
    public class SessionStateChangedSettingsModel : IEquatable<SessionStateChangedSettingsModel>
    {
        public SessionStateChangedSettingsModel(e_SessionState fromState, e_SessionState toState, TimeSpan triggerMdt)
        {
            FromState = fromState;
            ToState = toState;
            TriggerMdt = triggerMdt;
        }
        
        public e_SessionState FromState { get; set; }
        
        public e_SessionState ToState { get; set; }
        
        public TimeSpan TriggerMdt { get; set; }

        public override bool Equals(object obj)
        {
            if (obj is SessionStateChangedSettingsModel objSessionStateChangedSettingsModel)
            {
                // Both states must match exactly, so a move from A to B does not equal a move from
                // B to A.
                return FromState == objSessionStateChangedSettingsModel.FromState
                       && ToState == objSessionStateChangedSettingsModel.ToState
                       && TriggerMdt.Equals(objSessionStateChangedSettingsModel.TriggerMdt);
            }
            
            return false;
        }

        public bool Equals(SessionStateChangedSettingsModel other)
        {
            // This delegates to the object overload, so null returns false.
            return Equals((object)other);
        }

        public override int GetHashCode()
        {
            // Unchecked lets the multiply-and-add overflow wrap instead of throwing, and the
            // properties are folded in the same order Equals checks them.
            unchecked
            {
                int hashCode = 2119180225;
                hashCode = hashCode * -1521134295 + FromState.GetHashCode();
                hashCode = hashCode * -1521134295 + ToState.GetHashCode();
                hashCode = hashCode * -1521134295 + TriggerMdt.GetHashCode();
                return hashCode;
            }
        }
    }
}
