/*
 * Maps EC2 instance type names to a CPU count and a memory size, using a table filled once in each
 * instance's constructor. GetCPUNMemory looks a name up in that table and copies the stored pair's
 * two numbers into its out parameters. A name that is not in the table gives zero for both values.
 * No listed entry has a CPU count of zero, so a zero CPU result marks an unknown type. Nothing
 * changes the table after construction, so a new instance type has to be added here by hand.
 */
using System;
using System.Collections.Generic;

namespace AWSAccessor.CpuMemoryGetters
{
    /*
src: https://aws.amazon.com/ec2/instance-types/
         */
    public class CPUandMemoryHardCodedGetter : ICPUandMemoryGetter
    {
        /// <summary>
        /// Keyed by the exact instance type name with the default string comparer, so lookups are
        /// case-sensitive: "M4.large" would not find the "m4.large" entry.
        /// </summary>
        private Dictionary<string, CpuNMemoryPair> _dict;

        /// <summary>
        /// Each Add call needs a key that is not already present, because Dictionary.Add throws on
        /// a duplicate key; every key listed below is distinct.
        /// </summary>
        public CPUandMemoryHardCodedGetter()
        {
            _dict = new Dictionary<string,CpuNMemoryPair>();

            _dict.Add("t2.nano",     new CpuNMemoryPair(1   ,0.5   ));
            _dict.Add("t2.micro",    new CpuNMemoryPair(1   ,1     ));
            _dict.Add("t2.small",    new CpuNMemoryPair(1   ,2     ));
            _dict.Add("t2.medium",   new CpuNMemoryPair(2   ,4     ));
            _dict.Add("t2.large",    new CpuNMemoryPair(2   ,8     ));
            _dict.Add("t2.xlarge",   new CpuNMemoryPair(4   ,16    ));
            _dict.Add("t2.2xlarge",  new CpuNMemoryPair(8   ,32    ));
            _dict.Add("m4.large",    new CpuNMemoryPair(2   ,8     ));
            _dict.Add("m4.xlarge",   new CpuNMemoryPair(4   ,16    ));
            _dict.Add("m4.2xlarge",  new CpuNMemoryPair(8   ,32    ));
            _dict.Add("m4.4xlarge",  new CpuNMemoryPair(16  ,64    ));
            _dict.Add("m4.10xlarge", new CpuNMemoryPair(40  ,160   ));
            _dict.Add("m4.16xlarge", new CpuNMemoryPair(64  ,256   ));
            // Memory is stored as a double because some sizes are fractional, such as 3.75 here
            // and 0.5 for t2.nano.
            _dict.Add("m3.medium",   new CpuNMemoryPair(1   ,3.75  ));
            _dict.Add("m3.large",    new CpuNMemoryPair(2   ,7.5   ));
            _dict.Add("m3.xlarge",   new CpuNMemoryPair(4   ,15    ));
            _dict.Add("m3.2xlarge",  new CpuNMemoryPair(8   ,30    ));
            _dict.Add("c4.large",    new CpuNMemoryPair(2   ,3.75  ));
            _dict.Add("c4.xlarge",   new CpuNMemoryPair(4   ,7.5   ));
            _dict.Add("c4.2xlarge",  new CpuNMemoryPair(8   ,15    ));
            _dict.Add("c4.4xlarge",  new CpuNMemoryPair(16  ,30    ));
            _dict.Add("c4.8xlarge",  new CpuNMemoryPair(36  ,60    ));
            _dict.Add("c3.large",    new CpuNMemoryPair(2   ,3.75  ));
            _dict.Add("c3.xlarge",   new CpuNMemoryPair(4   ,7.5   ));
            _dict.Add("c3.2xlarge",  new CpuNMemoryPair(8   ,15    ));
            _dict.Add("c3.4xlarge",  new CpuNMemoryPair(16  ,30    ));
            _dict.Add("c3.8xlarge",  new CpuNMemoryPair(32  ,60    ));
            _dict.Add("p2.xlarge",   new CpuNMemoryPair(4   ,61    ));
            _dict.Add("p2.8xlarge",  new CpuNMemoryPair(32  ,488   ));
            _dict.Add("p2.16xlarge", new CpuNMemoryPair(64  ,732   ));
            _dict.Add("g2.2xlarge",  new CpuNMemoryPair(8   ,15    ));
            _dict.Add("g2.8xlarge",  new CpuNMemoryPair(32  ,60    ));
            _dict.Add("x1.16xlarge", new CpuNMemoryPair(64   ,976  ));
            _dict.Add("x1.32xlarge", new CpuNMemoryPair(128  ,1952 ));
            _dict.Add("r4.large",    new CpuNMemoryPair(2   ,15.25 ));
            _dict.Add("r4.xlarge",   new CpuNMemoryPair(4   ,30.5  ));
            _dict.Add("r4.2xlarge",  new CpuNMemoryPair(8   ,61    ));
            _dict.Add("r4.4xlarge",  new CpuNMemoryPair(16  ,122   ));
            _dict.Add("r4.8xlarge",  new CpuNMemoryPair(32  ,244   ));
            _dict.Add("r4.16xlarge", new CpuNMemoryPair(64  ,488   ));
            _dict.Add("r3.large",    new CpuNMemoryPair(2   ,15.25 ));
            _dict.Add("r3.xlarge",   new CpuNMemoryPair(4   ,30.5  ));
            _dict.Add("r3.2xlarge",  new CpuNMemoryPair(8   ,61    ));
            _dict.Add("r3.4xlarge",  new CpuNMemoryPair(16  ,122   ));
            _dict.Add("r3.8xlarge",  new CpuNMemoryPair(32  ,244   ));
            _dict.Add("i2.xlarge",   new CpuNMemoryPair(4   ,30.5  ));
            _dict.Add("i2.2xlarge",  new CpuNMemoryPair(8   ,61    ));
            _dict.Add("i2.4xlarge",  new CpuNMemoryPair(16  ,122   ));
            _dict.Add("i2.8xlarge",  new CpuNMemoryPair(32  ,244   ));
            _dict.Add("d2.xlarge",   new CpuNMemoryPair(4   ,30.5  ));
            _dict.Add("d2.2xlarge",  new CpuNMemoryPair(8   ,61    ));
            _dict.Add("d2.4xlarge",  new CpuNMemoryPair(16  ,122   ));
            _dict.Add("d2.8xlarge",  new CpuNMemoryPair(36  ,244   ));
            _dict.Add("f1.2xlarge",  new CpuNMemoryPair(8   ,122   ));
            _dict.Add("f1.16xlarge", new CpuNMemoryPair(64  ,976   ));
        }

        /// <summary>
        /// The method returns its results through out parameters and never reports failure, so a
        /// zero result is the only sign of a miss. A null type makes TryGetValue throw
        /// ArgumentNullException.
        /// </summary>
        public void GetCPUNMemory(string type, out int cpu, out double memory)
        {
            // Both out parameters are assigned before the lookup, so the early return on a miss
            // still leaves them set, as C# requires.
            cpu = 0;
            memory = 0;

            CpuNMemoryPair pair;

            if(!_dict.TryGetValue(type,out pair))
                return;

            // For example, "c4.8xlarge" gives cpu 36 and memory 60.
            cpu = pair.Cpu;
            memory = pair.Memory;
        }
    }
}
