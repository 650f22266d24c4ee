using System;

namespace CalnoRix.ZalriVio.Client.Records.Hypervisors
{
    /// <summary>
    /// For link member records that want to build links in VirtualMachineLinker.
    /// </summary>
    public interface IVMLinkMember
    {
        MacAddress[] GetMacAddresses();
        event EventHandler LinkPropertiesChanged;
        event EventHandler Disposing;

        /// <summary>
        /// The linker stores and looks up members by this key on add, change and removal. Equal
        /// keys mean the same member, so the key must stay stable while the member is registered.
        /// </summary>
        object GetMemberKey();

        /// <summary>
        /// Should return TRUE if the record holds extension data.
        /// </summary>
        bool IsExtensionData();

    }

    /// <summary>
    /// Because PlatformData is set to 2, PropertyChange is 0, ExtensionData is 3, and no member has
    /// the value 1.
    /// </summary>
    public enum LinkChangeReason
    {
        /// <summary>
        /// PropertyChange indicates that a record has
        /// changed its MAC addresses.
        /// </summary>
        PropertyChange,

        /// <summary>
        /// PlatformData indicates that a link was created or removed
        /// by adding or removing a member that is not extension data.
        /// </summary>
        PlatformData = 2,

        /// <summary>
        /// ExtensionData indicates that a link was created or removed
        /// by adding or removing a member that is extension data.
        /// </summary>
        ExtensionData
    }

    public class VMLinkEventArgs : EventArgs
    {
        VMLink m_link;
        LinkChangeReason m_reason;

        public VMLinkEventArgs(VMLink link, LinkChangeReason reason)
        {
            Link = link;
            Reason = reason;
        }

        public VMLink Link
        {
            get { return m_link; }
            set { m_link = value; }
        }

        public LinkChangeReason Reason
        {
            get { return m_reason; }
            set { m_reason = value; }
        }
    }

}
