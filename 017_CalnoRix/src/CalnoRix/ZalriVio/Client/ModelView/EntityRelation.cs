/*
 * String constants naming relations from machines to sessions and processes.
 */
using System;

namespace CalnoRix.ZalriVio.Client.ModelView
{
    public class EntityRelation
    {
        public const String Machines2Session = "Machines2Session";
        public const String Machines2Procces = "Machines2Machines2Procces";
        public const String Machines2Sessions = "Machines2Sessions";
    }
}
