/*
 * Holds the serializable settings for running a script: the script text, arguments, allowed entity
 * types, timeout, concurrency, execution context and credentials choices. The script is stored in
 * ScriptData as Base64, and zipped when large, with IsCompressed saying which form it is in;
 * SetScript, GetScript and ComputeHash all rely on that pair changing together. The enum-typed
 * properties only cast to and from the ushort fields that are actually serialized.
 * UpgradeEntityTypes carries the older uint entity fields into the long fields and the keyed
 * collection. Sync merges another descriptor into this one, matching collection items by key.
 */
using System;
using CalnoRix.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Serialization;
using ZalriVio.Common.Enums;
using CalnoRix.Configuration;
using CalnoRix.Core.Auditing;
using UserManagement.DataContracts.cuAttributes;

namespace CalnoRix.ZalriVio.Store.Domain
{
    [ DataContract ]
    public class SBAExecutionDescriptor
    {
#region Data Fields
#region Legacy Fields
        [ DataMember, ConfigAttribute(IsShouldAudit=false) ]
        public long AllowedEntitiesEx { get; set; }
        [ DataMember, ConfigAttribute( AuditName="AssignTo", AuditValTranslator=typeof(IEntityTypeTranslator) ) ]
        public long AtomicEntityEx { get; set; }
        
        [ DataMember, ConfigAttribute(IsShouldAudit = false) ]
        public uint AllowedEntities { get; set; }
        [ DataMember, ConfigAttribute( IsShouldAudit = false ) ]
        public uint AtomicEntity { get; set; }
#endregion        
        [ ConfigElement(AuditName="Allowed Entities Ex", IsCollection=true), DataMember ]
        public KeyedConfigurationCollection< SBAAllowedEntityType >	    AllowedEntityTypes { get; set; }
        /// <summary>
        /// Upgrade legacy fields
        /// </summary>
        public void UpgradeEntityTypes()
        {
            //Make sure that the legacy field is used if no alternative value has yet been specified.
            //And that the entity type collection exists.
            if( AllowedEntitiesEx == 0)
            {
                // Zero counts as "not yet set", so a stored value of zero is always replaced by
                // the legacy one. For example, AllowedEntitiesEx 0 and AllowedEntities 5 gives
                // AllowedEntitiesEx 5.
                AllowedEntitiesEx = AllowedEntities;
            }
            if( AllowedEntityTypes == null )
            {
                // Passes false because the collection is being built from AllowedEntitiesEx, so
                // there is no reason to write that value back.
                FillAllowedEntities( 
                    EntityTypeHelper.FromLegacyFlagsValue( AllowedEntitiesEx ), false );
            }
            if( AtomicEntityEx == 0 )
            {
                AtomicEntityEx = AtomicEntity;
            }
        }
        /// <summary>
        /// The public overload also rewrites AllowedEntitiesEx from the set, so the flags and the
        /// collection describe the same types.
        /// </summary>
        public void FillAllowedEntities( EntityTypeSet entityTypes )
        {
            FillAllowedEntities( entityTypes, true );
        }
        void FillAllowedEntities( EntityTypeSet entityTypes, bool setLegacyVal )
        {
            if( setLegacyVal )
            {
                AllowedEntitiesEx = EntityTypeHelper.GetLegacyFlagsValue( entityTypes );
            }

            // Replaces any existing collection instead of merging into it; an empty set gives an
            // empty collection, not null.
            AllowedEntityTypes = new KeyedConfigurationCollection< SBAAllowedEntityType >();            
            foreach( var et in entityTypes )
            {
                AllowedEntityTypes.Add( new SBAAllowedEntityType { eEntityType = et });
            }
        }
        public EntityTypeSet GetAllowedEntityTypes()
        {
            // A null collection means the descriptor has not been upgraded, so the set is decoded
            // from the flags. Otherwise the collection wins, even if the flags disagree with it.
            if( AllowedEntityTypes == null )
            {
                return EntityTypeHelper.FromLegacyFlagsValue( AllowedEntitiesEx );
            }
            return EntityTypeSet.For( from et in AllowedEntityTypes.Values select et.eEntityType );
        }
        [ DataMember, ConfigAttribute(IsExtra = true) ]
        public string           ScriptData { get; set; }
        [ DataMember, ConfigElement( IsCollection = true ) ]
        public KeyedConfigurationCollection<SBAArgumentDescriptor> Arguments { get; set; }

        [ DataMember, ConfigAttribute(IsShouldAudit = false) ]
        public bool Interactive { get; set; }
        [ DataMember, ConfigAttribute]
        public bool IsCompressed { get; set; }
        /// <summary>
        /// Computed and not serialized; true for every credentials value other than None, including
        /// numbers that no enum member defines.
        /// </summary>
        public bool RequiresCredentials
        {
            get{ return eAlternativeCredentialsType != AlternativeCredentialsType.None; }
        }
        [ DataMember, ConfigAttribute( AuditName="SecurityContext", AuditValTranslator=typeof(EnumValTranslator<AlternativeCredentialsType>)) ]
        public ushort AltCredentialsType { get; set; }
        [ DataMember, ConfigAttribute]
        public int           Timeout { get; set; }
        [ DataMember,
            ConfigAttribute( AuditValTranslator = typeof( EnumValTranslator<ScriptType>) ) ]
        public ushort        ScriptType { get; set; }
        [ DataMember,
            ConfigAttribute( AuditValTranslator = typeof( EnumValTranslator<ScriptTimeoutPolicy>)) ]
        public ushort        TimeoutPolicy { get; set; }
        [ DataMember,
            ConfigAttribute( AuditValTranslator = typeof( EnumValTranslator<ScriptConcurrencyMode> ) ) ]
        public ushort        ConcurrencyMode { get; set; }
        [ DataMember,
            ConfigAttribute( AuditValTranslator = typeof( EnumValTranslator<SBAExecutionContext> )) ]
        public ushort        ExecutionContext { get; set; }
        /// <summary>
        /// These wrappers cast without range checks, so a ushort that no enum member defines is
        /// kept unchanged when it is read and written back.
        /// </summary>
        [ XmlIgnore ]
        public ScriptType            eScriptType
        {
            get{ return (ScriptType)ScriptType; }
            set{ ScriptType = (ushort)value; }
        }
        [ XmlIgnore ]
        public ScriptTimeoutPolicy   eTimeoutPolicy
        {
            get{ return (ScriptTimeoutPolicy)TimeoutPolicy; }
            set{ TimeoutPolicy = (ushort)value; }
        }
        [ XmlIgnore ]
        public ScriptConcurrencyMode eConcurrencyMode
        {
            get{ return (ScriptConcurrencyMode)ConcurrencyMode; }
            set{ ConcurrencyMode = (ushort)value; }
        }
        [ XmlIgnore ]
        public SBAExecutionContext   eExecutionContext
        {
            get{ return (SBAExecutionContext)ExecutionContext; }
            set {ExecutionContext = (ushort)value;}
        }
        [ XmlIgnore ]
        public AlternativeCredentialsType eAlternativeCredentialsType
        {
            get { return (AlternativeCredentialsType)AltCredentialsType; }
            set { AltCredentialsType = (ushort)value; }
        }
        [ DataMember, ConfigAttribute(AuditName = "SuppressOutputDialog") ]
        public bool SupressOutputDialog { get; set; }
        [ DataMember, ConfigAttribute ]
        public string InstructionsExecutionOnComputer { get; set; }
        [ DataMember, ConfigAttribute]
        public bool UseSdk { get; set; }
        [ DataMember, GuidString, ConfigAttribute( AuditName="DefaultSharedCredentials", AuditValTranslator=typeof(ICredentialsTranslator) ) ]
        public string DefaultSharedCredGuid { get; set; }
        [ DataMember, ConfigElement]
        public DefaultComputerParams DefaultComputerParams { get; set; }
#endregion
#region Mutators
        /// <summary>
        /// Returns the Base64 SHA-1 of the UTF-16 bytes of the uncompressed script, or null for
        /// null or empty input. Hashing happens before compression, so the result matches
        /// ComputeHash(), which unzips first.
        /// </summary>
        public string SetScript( string scriptData )
        {
            string recomputedScriptMapping = null;
            if( string.IsNullOrEmpty( scriptData ) )
            {
                ScriptData = null;
                // Clearing the script also resets ScriptType to 0.
                ScriptType = 0;
                IsCompressed = false; //Default
            }
            else
            {
                byte[] buffer = Encoding.Unicode.GetBytes( scriptData );
                //The mapping for each script is a hash of the
                //unicode encoding of the script.
                recomputedScriptMapping = Convert.ToBase64String( ComputeHash( buffer ) );
                //Smaller scrips don't need compression for portability, and the risks
                //outweigh the marginal benefits
                if( buffer.Length > 1000 )
                {
                    buffer = CompressedData.Zip( buffer );
                    IsCompressed = true;
                }
                else
                {
                    IsCompressed = false;
                }
                ScriptData = Convert.ToBase64String( buffer );
            }
            return recomputedScriptMapping;
        }
        public string GetScript()
        {
            // A missing script reads as an empty string, never null.
            if(  string.IsNullOrEmpty( ScriptData ) )
            {
                return string.Empty;
            }
            byte[] buffer = Convert.FromBase64String( ScriptData );
            if( IsCompressed )
            {
                buffer = CompressedData.UnZip( buffer );
            }
            return Encoding.Unicode.GetString(buffer);
        }
        /// <summary>
        /// Leaves plain text in ScriptData while IsCompressed still describes the old encoding.
        /// RestorOriginalScriptData must run before GetScript or ComputeHash is used again.
        /// </summary>
        public void MakeScriptDataReadable()
        {
            ScriptData = GetScript();
        }
        public void RestorOriginalScriptData()
        {
            // Re-encodes the plain text left by MakeScriptDataReadable and discards the mapping.
            // Calling it on data that is already encoded would wrap the Base64 text a second time.
            string recomputedScriptMapping = SetScript( ScriptData );
        }
        public string GetScriptHash()
        {
            return Convert.ToBase64String( ComputeHash() );
        }
        public byte[] ComputeHash()
        {
            if( string.IsNullOrEmpty( ScriptData ) )
            {
                // With no script the hash is empty, so GetScriptHash returns an empty string.
                return new byte[0]; //No point in creating a sha1 instance if there's no data...
            }
            byte[] dataBuffer = Convert.FromBase64String( ScriptData );
            if( IsCompressed )
            {
                dataBuffer = CompressedData.UnZip( dataBuffer );
            }
            return ComputeHash( dataBuffer );
        }
        private byte[] ComputeHash( byte[] dataBuffer )
        {
            // SHA-1 yields 20 bytes, which becomes a 28-character Base64 string in SetScript and
            // GetScriptHash.
            using( var hasher = new SHA1CryptoServiceProvider() )
            {
                return hasher.ComputeHash( dataBuffer );
            }
        }
        public List< SBAArgumentDescriptor > GetArguments()
        {
            // The result is a new list, so callers can reorder or edit it without touching
            // Arguments. It is empty when Arguments is null.
            List< SBAArgumentDescriptor > list = new List< SBAArgumentDescriptor >();
            if( Arguments != null )
            {
                list.AddRange( Arguments.Values );
                // List.Sort is not stable, so arguments that share an ArgumentNumber may come back
                // in any order.
                list.Sort( delegate(SBAArgumentDescriptor i1, SBAArgumentDescriptor i2)
                      	{
                      		return i1.ArgumentNumber.CompareTo(i2.ArgumentNumber);
                      	} );
            }
            return list;
        }
        public void Sync( SBAExecutionDescriptor desc )
        {
            // Copies desc's configuration attributes onto this instance. DefaultComputerParams is
            // then assigned directly rather than synced attribute by attribute.
            bool isChanged = ConfigManager.SyncElementAttributes( desc, this );
            DefaultComputerParams = desc.DefaultComputerParams;

            // A null source collection clears ours. Otherwise the items are merged, so existing
            // item instances here keep their identity.
            if(  desc.Arguments == null )
            {
                Arguments = null;
            }
            else
            {
                if( Arguments == null )
                {
                    Arguments = new KeyedConfigurationCollection< SBAArgumentDescriptor >();
                }
                CalnoRix.ZalriVio.Store.Domain.SBAExecutionDescriptor.SyncItemLists( desc.Arguments, Arguments );
            }

            if( desc.AllowedEntityTypes == null )
            {
                AllowedEntityTypes = null;
            }
            else
            {
                if( AllowedEntityTypes == null )
                {
                    AllowedEntityTypes = new KeyedConfigurationCollection< SBAAllowedEntityType >();
                }
                CalnoRix.ZalriVio.Store.Domain.SBAExecutionDescriptor.SyncItemLists( desc.AllowedEntityTypes, AllowedEntityTypes );
            }
        }
        /// <summary>
        /// Makes dest follow source by key. Keys new to dest get a clone of the source item, keys
        /// in both get their attributes synced in place, and keys missing from source are removed
        /// from dest.
        /// </summary>
        private static void SyncItemLists< K >( KeyedConfigurationCollection< K > source, KeyedConfigurationCollection<K> dest ) where K : IKeyedItem
        {
            foreach( var item in source )
            {
                K thisItem;
                if( !dest.TryGetValue( item.Key , out thisItem ) )
                {
                    // Cloned so that dest never holds the same item instance as source.
                    thisItem = ConfigManager.CloneElement( item.Value );
                    dest[ item.Key ] = thisItem;
                }
                else
                {
                    bool isChanged = ConfigManager.SyncElementAttributes( item.Value , thisItem );
                }
            }
            // Second pass: drops each dest key that source lacks, so dest's keys end up matching
            // source's.
            foreach( var thisKey in dest.Keys )
            {
                if( !source.ContainsKey( thisKey ) )
                {
                    bool removed = dest.Remove( thisKey );
                }
            }
        }
#endregion
    }
}
