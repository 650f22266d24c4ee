/*
 * Flag-only settings object that other code can only read, compared by value through IEquatable.
 * The With methods never alter the instance they are called on: each one goes through Change,
 * which clones the current values and applies a setter to the copy, so callers must keep the
 * returned object.
 */
using System;
using ZalriVio.ConfigurationModels.Abstractions;

namespace ZalriVio.ConfigurationModels.Models.SolveConfiguration
{
    public class SolveConfigurationModel : IEquatable<SolveConfigurationModel>, ICoreKeyedModel
    {

        public static int ConfigurationVersion => 0;
        
        /// <summary>
        /// Private setters let Change assign on a fresh clone while the type stays read-only to
        /// outside code.
        /// </summary>
        public bool DisableSolve { get; private set; }

        public bool IgnoreSslCertificateErrors { get; private set; }

        public SolveConfigurationModel(bool disableSolve, bool ignoreSslCertificateErrors)
        {
            DisableSolve = disableSolve;
            IgnoreSslCertificateErrors = ignoreSslCertificateErrors;
        }

        public override bool Equals(object obj)
        {
            // The as cast gives null both for null and for any other type, so both cases return
            // false.
            var other = obj as SolveConfigurationModel;

            if (other == null)
            {
                return false;
            }

            return this.Equals(other);
        }

        public bool Equals(SolveConfigurationModel other)
        {
            if (other is null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }
            
            return this.DisableSolve == other.DisableSolve && this.IgnoreSslCertificateErrors == other.IgnoreSslCertificateErrors;
        }

        /// <summary>
        /// Every instance returns the same key, so the key never tells two of these models apart.
        /// </summary>
        public string GetKey() => string.Empty;
        
        public SolveConfigurationModel WithDisableSolve(bool disableSolve)
        {
            return this.Change(x => x.DisableSolve = disableSolve);
        }

        public SolveConfigurationModel WithIgnoreSslCertificateErrors(bool ignoreSslCertificateErrors)
        {
            return this.Change(x => x.IgnoreSslCertificateErrors = ignoreSslCertificateErrors);
        }
        
        /// <summary>
        /// For example, WithDisableSolve(true) on (false, true) clones to (false, true), sets the
        /// clone to (true, true) and returns it; the original stays (false, true).
        /// </summary>
        private SolveConfigurationModel Change(Action<SolveConfigurationModel> changeAction)
        {
            var clone = this.Clone();
            changeAction(clone);

            return clone;
        }
        
        private SolveConfigurationModel Clone() => new SolveConfigurationModel(this.DisableSolve, this.IgnoreSslCertificateErrors);
    }
}
