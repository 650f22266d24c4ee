/*
 * Wraps a directory entry as a base object tagged e_ADType.Other.
 */
using System.DirectoryServices;

namespace CalnoRix.DS
{
    public class dsOtherObject : dsBaseObject
    {
        public dsOtherObject (DirectoryEntry oDE) : base (e_ADType.Other, oDE)
        {
        }
    }
}
