/*
 * Tracks members by key and by MAC address, and pairs each MAC shared by an extension-data member
 * and a non-extension member into a VMLink. AddMember and RemoveMember update three maps under one
 * lock, and a member's LinkPropertiesChanged event reruns the comparison between its registered
 * and current MAC addresses. AddEntry and RemoveEntry do the bookkeeping for each MAC, and
 * DetectAndCreateNewLinks builds the link. New and dropped links are collected into lists while
 * locked, and LinkAdded, LinkRemoved and MemberCountChanged are raised only after the lock is
 * released, so handlers run without holding it.
 */
using System;
using System.Collections.Generic;
using CalnoRix.ZalriVio;

namespace CalnoRix.ZalriVio.Client.Records.Hypervisors
{
    // Manage links between VMs and machines that run
    // on the VMs.
    //
    // Machine links to VM by MAC address. A link is
    // created when a MAC address is shared by a member
    // that is extension data and a member that is not.
    public class VirtualMachineLinker
    {

        // MAC address > members using that MAC address
        Dictionary<MacAddress, Dictionary<object, IVMLinkMember>> m_macMemberMap = new Dictionary<MacAddress, Dictionary<object, IVMLinkMember>>();

        /// <summary>
        /// MAC address &gt; the current link for that MAC; it holds at most one link per MAC, and a
        /// later link for the same MAC replaces the stored one.
        /// </summary>
        Dictionary<MacAddress, VMLink> m_linkMap = new Dictionary<MacAddress, VMLink>();

        // Member key > MAC addresses registered for that member
        Dictionary<object, HashSet<MacAddress>> m_memberIDMap = new Dictionary<object, HashSet<MacAddress>>();



        /// <summary>
        /// Guards all three maps; every read and write of them in this class happens inside a lock
        /// on this object.
        /// </summary>
        object m_lock = new object();

        public VirtualMachineLinker()
        {


        }

        //-----------------------------------
        // MemberCount

        public int MemberCount
        {
            get
            {
                lock (m_lock)
                {
                    // Counts registered members, including those registered with no MAC addresses.
                    return m_memberIDMap.Count;
                }
            }
        }

        //-----------------------------------
        // AddMember

        public void AddMember(IVMLinkMember member)
        {
            // The key, not the object reference, identifies a member, so a different object
            // returning an equal key counts as already registered.
            object id = member.GetMemberKey();

            List<VMLink> linksAdded = new List<VMLink>();

            LinkChangeReason linkReason;

            lock (m_lock)
            {
                // A repeated add returns here without subscribing the handlers twice or raising
                // MemberCountChanged.
                if (m_memberIDMap.ContainsKey(id))
                {
                    return;
                }

                HashSet<MacAddress> setMac = new HashSet<MacAddress>();

                // Register the member even if no links are added
                m_memberIDMap[id] = setMac;

                // A null array leaves the member registered with an empty set; a MAC repeated in
                // the array passes setMac.Add only once, so AddEntry sees each MAC one time.
                MacAddress[] macs = member.GetMacAddresses();
                if (macs != null)
                {
                    foreach (MacAddress mac in macs)
                    {
                        if (setMac.Add(mac))
                        {
                            AddEntry(member, id, linksAdded, mac);
                        }
                    }
                }

                member.LinkPropertiesChanged += new EventHandler(member_LinkPropertiesChanged);
                member.Disposing += new EventHandler(linkMember_Disposing);


                foreach (VMLink link in linksAdded)
                {
                    // Links are stored only after all MACs are processed, and a link for a MAC
                    // that already had one replaces it.
                    m_linkMap[link.MacAddress] = link;
                }

            }

            // Events are raised outside of the lock
            linkReason = member.IsExtensionData() ? LinkChangeReason.ExtensionData : LinkChangeReason.PlatformData;
            foreach (VMLink link in linksAdded)
            {
                OnLinkAdded(link, linkReason);
            }

            // Raised after each successful add, even when no link was formed.
            if (MemberCountChanged != null)
            {
                MemberCountChanged(this, EventArgs.Empty);
            }
        }

        //-----------------------------------
        // RemoveMember

        public void RemoveMember(IVMLinkMember member)
        {

            object id = member.GetMemberKey();

            List<VMLink> linksRemoved = new List<VMLink>();


            // Removing a new delegate instance works because delegate equality compares target and
            // method; this runs before the registration check, so it also happens for members that
            // were never added.
            member.LinkPropertiesChanged -= new EventHandler(member_LinkPropertiesChanged);       
            member.Disposing -= new EventHandler(linkMember_Disposing);

            LinkChangeReason linkReason;


            lock (m_lock)
            {

                HashSet<MacAddress> setMac;
                if (!m_memberIDMap.TryGetValue(id, out setMac))
                {
                    // Member is not registered
                    return;
                }

                bool removedFromMap = m_memberIDMap.Remove(id);

                foreach (MacAddress mac in setMac)
                {
                    // RemoveEntry reports any link stored for the MAC, whatever other members
                    // still share it, so that link is taken out of m_linkMap below and LinkRemoved
                    // fires for it.
                    RemoveEntry(id, linksRemoved, mac);
                }

                foreach(VMLink link in linksRemoved)
                {
                    bool removed = m_linkMap.Remove(link.MacAddress);
                }

            }

            // Events are raised outside of the lock
            linkReason = member.IsExtensionData() ? LinkChangeReason.ExtensionData : LinkChangeReason.PlatformData;
            foreach (VMLink link in linksRemoved)
            {
                OnLinkRemoved(link, linkReason);
            }

            // Reached only when the member was registered, since unregistered members returned
            // inside the lock.
            if (MemberCountChanged != null)
            {
                MemberCountChanged(this, EventArgs.Empty);
            }

        }

        /// <summary>
        /// Registers one member under one MAC, checking for links before the insert so the newcomer
        /// is compared only with others. Example: machine A on M1 arrives first and is stored with
        /// no link; VM B on M1 then finds A and a link is created.
        /// </summary>
        void AddEntry(IVMLinkMember cacheAddedRemovedMachine, object cacheKeyAddedRemovedMachine, List<VMLink> linksCreated, MacAddress macTemp)
        {
            Dictionary<object, IVMLinkMember> map;
            if (!m_macMemberMap.TryGetValue(macTemp, out map))
            {
                map = new Dictionary<object, IVMLinkMember>();
                m_macMemberMap[macTemp] = map;
            }
            // An empty set means this is the first member on the MAC, so there is nothing to link
            // with.
            if (map.Count > 0)
            {
                DetectAndCreateNewLinks(macTemp, cacheAddedRemovedMachine, map, linksCreated);
            }
            map[cacheKeyAddedRemovedMachine] = cacheAddedRemovedMachine;
        }

        /// <summary>
        /// Takes the member out of the MAC's set and deletes the set once it empties, so
        /// m_macMemberMap keeps no empty entries. It then adds the MAC's stored link to
        /// linksRemoved, and the caller removes that link from m_linkMap.
        /// </summary>
        void RemoveEntry(object sender, List<VMLink> linksRemoved, MacAddress macTemp)
        {

            Dictionary<object, IVMLinkMember> m;

            if (m_macMemberMap.TryGetValue(macTemp, out  m))
            {
                m.Remove(sender);
                if (m.Count == 0)
                {
                    bool removed = m_macMemberMap.Remove(macTemp);
                }
            }

            VMLink link;
            if (m_linkMap.TryGetValue(macTemp, out link))
            {
                linksRemoved.Add(link);
            }

        }

        void linkMember_Disposing(object sender, EventArgs e)
        {
        }

        void member_LinkPropertiesChanged(object sender, EventArgs e)
        {
            // Events from senders that do not implement IVMLinkMember are ignored.
            IVMLinkMember member = sender as IVMLinkMember;
            if (member == null)
            {
                return;
            }

            object id = member.GetMemberKey();


            HashSet<MacAddress> set = null;
            lock(m_lock){
                        // An unregistered member is ignored; the set fetched here is the object
                        // stored in m_memberIDMap, so the edits below update the registration in
                        // place.
                        if (!m_memberIDMap.TryGetValue(id, out set))
                        {
                            return;
                        }
            }


            // Compare the registered MAC addresses with the current ones
            List<MacAddress> setMacRemove = new List<MacAddress>();
            List<MacAddress> setMacAdd = new List<MacAddress>();

            // Example: registered {M1, M2} and current {M2, M3} give setMacRemove [M1] and
            // setMacAdd [M3].
            DetectMacChanges(member, set, setMacRemove, setMacAdd);

            List<VMLink> linksRemoved = new List<VMLink>();
            List<VMLink> linksAdded = new List<VMLink>();


            // Removals are applied and their links dropped from m_linkMap before any additions are
            // made.
            lock (m_lock)
            {
                foreach (MacAddress mac in setMacRemove)
                {
                    set.Remove(mac);
                    RemoveEntry(id, linksRemoved, mac);
                }
                // Remove the links before adding new ones
                foreach (VMLink link in linksRemoved)
                {
                    bool removed = m_linkMap.Remove(link.MacAddress);
                }

                foreach (MacAddress mac in setMacAdd)
                {
                    if (set.Add(mac))
                    {
                        AddEntry(member, id, linksAdded, mac);
                    }
                }

                foreach (VMLink link in linksRemoved)
                {
                    bool removed = m_linkMap.Remove(link.MacAddress);
                }

                // New links are stored last, replacing any link already held for the same MAC.
                foreach (VMLink link in linksAdded)
                {
                    m_linkMap[link.MacAddress] = link;
                }

            }

            // Handlers see every dropped link before any added one, all with reason
            // PropertyChange.
            foreach (VMLink link in linksRemoved)
            {
                OnLinkRemoved(link, LinkChangeReason.PropertyChange);
            }

            foreach (VMLink link in linksAdded)
            {
                OnLinkAdded(link, LinkChangeReason.PropertyChange);
            }
        }

        /// <summary>
        /// Builds a set of the member's current MACs, with null counting as none, and compares it
        /// with the registered set without changing either. MACs missing from the current set go to
        /// setMacRemove, and MACs not yet registered go to setMacAdd.
        /// </summary>
        void DetectMacChanges(IVMLinkMember member, HashSet<MacAddress> setMacOriginal, List<MacAddress> setMacRemove, List<MacAddress> setMacAdd)
        {
            lock (m_lock)
            {
                MacAddress[] macsOriginal = member.GetMacAddresses();
                HashSet<MacAddress> setMacNew = new HashSet<MacAddress>();
                if (macsOriginal != null)
                {
                    foreach (MacAddress mac in macsOriginal)
                    {
                        setMacNew.Add(mac);
                    }
                }

                foreach (MacAddress macPrevious in setMacOriginal)
                {
                    // First add removes
                    if (!setMacNew.Contains(macPrevious))
                    {
                        setMacRemove.Add(macPrevious);
                    }
                }

                foreach(MacAddress macNew in setMacNew)
                {
                    // Then add adds
                    if (!setMacOriginal.Contains(macNew))
                    {
                        setMacAdd.Add(macNew);
                    }
                }
            }
        }

        /// <summary>
        /// Creates a link when the candidate's IsExtensionData result differs from that of a member
        /// already on the MAC. Only the first such member is used, so at most one link is added per
        /// call. The extension-data side is cast to paVirtualMachineRecord and the other side to
        /// paMachineRecord, and a failed cast leaves that property null.
        /// </summary>
        void DetectAndCreateNewLinks(MacAddress mac, IVMLinkMember candidate, Dictionary<object, IVMLinkMember> map, List<VMLink> linksCreated)
        {
            VMLink link = new VMLink();
            link.MacAddress = mac;

            bool newPlatformData = candidate.IsExtensionData();
            foreach (IVMLinkMember existing in map.Values)
            {
                bool cachedPlatformData = existing.IsExtensionData();
                if (cachedPlatformData != newPlatformData)
                {
                    // newPlatformData is true when the candidate is extension data, so the
                    // candidate becomes the VM side and the existing member the machine side.
                    if (newPlatformData)
                    {
                        link.VM = candidate as paVirtualMachineRecord;
                        link.Machine = existing as paMachineRecord;
                    }
                    else
                    {
                        link.VM = existing as paVirtualMachineRecord;
                        link.Machine = candidate as paMachineRecord;
                    }

                    linksCreated.Add(link);
                    return;
                }
            }
        }
        #region LinkAdded Event

        /// <summary>
        /// Event for when a new link is created.
        /// </summary>
        public event EventHandler<VMLinkEventArgs> LinkAdded;

        /// <summary>
        /// Handlers run synchronously on the caller's thread, with a new VMLinkEventArgs for each
        /// link.
        /// </summary>
        void OnLinkAdded(VMLink link, LinkChangeReason reason)
        {
            if (LinkAdded != null)
            {
                LinkAdded(this, new VMLinkEventArgs(link, reason));
            }
        }
        #endregion

        #region LinkRemoved Event

        /// <summary>
        /// Event for when a link is destroyed.
        /// </summary>
        public event EventHandler<VMLinkEventArgs> LinkRemoved;

        void OnLinkRemoved(VMLink link, LinkChangeReason reason)
        {
            if (LinkRemoved != null)
            {
                LinkRemoved(this, new VMLinkEventArgs(link, reason));
            }
        }
        #endregion


        #region MemberCountChanged event
        /// <summary>
        /// Event when MemberCount is changed.
        /// </summary>
        public event EventHandler MemberCountChanged;

        void OnMemberCountChanged()
        {
            if (MemberCountChanged != null)
            {
                MemberCountChanged(this, EventArgs.Empty);
            }
        }

        #endregion

        /// <summary>
        /// Clears all members and links.
        /// </summary>
        internal void ClearAll()
        {
            int memberCount = 0;

            lock (m_lock)
            {
                // MemberCount takes m_lock again on the same thread; C# locks are reentrant, so
                // this does not deadlock.
                memberCount = MemberCount;
                // Links are dropped here without LinkRemoved events; only MemberCountChanged is
                // raised afterwards.
                m_macMemberMap.Clear();
                m_linkMap.Clear();
                m_memberIDMap.Clear();
            }

            // Only notify if there were members
            if (memberCount > 0)
            {
                OnMemberCountChanged();
            }
        }

        public bool Contains(IVMLinkMember iVMLinkMember)
        {
            lock (m_lock)
            {
                // Membership is checked by key alone.
                return m_memberIDMap.ContainsKey(iVMLinkMember.GetMemberKey());
            }
        }

        /// <summary>
        /// Returns true when any of the member's registered MACs has a stored link, whether or not
        /// this member is one of that link's two records.
        /// </summary>
        public bool IsLinked(IVMLinkMember member)
        {
            lock (m_lock)
            {
                HashSet<MacAddress> set;
                if (m_memberIDMap.TryGetValue(member.GetMemberKey(), out set))
                {
                    foreach (MacAddress mac in set)
                    {
                        if (m_linkMap.ContainsKey(mac))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

    }
}
