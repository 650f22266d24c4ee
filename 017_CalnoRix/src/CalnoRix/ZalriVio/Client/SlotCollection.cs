/*
 * Holds a fixed set of 36 slots that a SlotCollectionOwner drives: ProcessAll asks each slot to
 * process, and a slot reports back through NotifySlot, which passes the collection name and slot
 * index on to the owner.
 */
namespace CalnoRix.ZalriVio.Client
{
    internal class SlotCollection
    {
        private const int SlotCount = 36;

        private SlotCollectionOwner _owner;
        private string _name;
        public CollectionSlot[] Slots;

        public SlotCollection(string name, SlotCollectionOwner owner)
        {
            _name = name;
            _owner = owner;
            Slots = new CollectionSlot[SlotCount];
            for (int index = 0; index < Slots.Length; index++)
            {
                // Each slot gets its index and a back reference to this collection.
                Slots[index] = new CollectionSlot(index, this);
            }
        }

        public void ProcessAll()
        {
            Slots.ForEach(slot => slot.Process());
        }

        internal void NotifySlot(int slotIndex)
        {
            _owner.OnSlotNotified(_name, slotIndex);
        }
    }
}
