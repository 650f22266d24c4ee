// Stands in for the SequentialGuid library's SequentialGuidGenerator, which no registry serves here:
// hands on to UUIDNext's time-ordered GUIDs (UUID version 7), whose text form sorts by the time
// they were made.
using System;
using UUIDNext;

namespace SequentialGuid
{
    public sealed class SequentialGuidGenerator
    {
        private SequentialGuidGenerator()
        {
        }

        public static SequentialGuidGenerator Instance { get; } = new SequentialGuidGenerator();

        public Guid NewGuid()
        {
            return Uuid.NewSequential();
        }
    }
}
