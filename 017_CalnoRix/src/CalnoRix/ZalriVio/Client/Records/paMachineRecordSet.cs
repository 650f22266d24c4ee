#region Using directives

using System.Timers;

using CalnoRix.Collections;
using CalnoRix.Internal;
using CalnoRix.ZalriVio.Client;
using CalnoRix.Collections.Observable.Knockout;


using System.Collections.Generic;
using CalnoRix.ZalriVio.Client.Records.Folders;
using CalnoRix.ZalriVio.Client.Tools;

#endregion

namespace CalnoRix.ZalriVio.Client.Records
{
    /// <summary>A paClient.Common machine record set.</summary>
    /// <remarks>Collection of machine records.</remarks>
    public class paMachineRecordSet : paRecordSet<paMachineRecord>
    {
        /// <summary>Initializes a new instance of the paMachineRecordSet class.</summary>
        public paMachineRecordSet() { }

        /// <summary>Loads a range.</summary>
        /// <param name="computers">The computers to be enumerated.</param>
        public void LoadRange(IEnumerable<paMachineRecord> computers) { AddRange(computers); }
    }
}
