/*
 * A named, XML-serializable group of machines that combines a fixed list with rules, plus a lazily
 * built flat list of all machine names. The constructor assigns a new Guid and empty lists. The
 * Guid is not serialized, and XmlSerializer runs the parameterless constructor, so a group loaded
 * from XML gets a fresh Guid.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using CalnoRix.ZalriVio.Client.GroupRules;

namespace CalnoRix.ZalriVio.Client
{
    public class paMachineGroup
    {
        private List<string> _allComputers;
        private string _name;
        private List<paFixedMachineItem> _fixedComputers;
        private List<paGroupRule> _rules;
        private Guid _guid;

        public paMachineGroup()
        {
            Guid = Guid.NewGuid();
            FixedComputers = new List<paFixedMachineItem>();
            Rules = new List<paGroupRule>();
        }

        public paMachineGroup(string sName)
            : this()
        {
            this.sName = sName;
        }

        [XmlAttribute("Name")]
        public string sName
        {
            get { return _name; }
            set { _name = value; }
        }

        [XmlArrayItem("Computer")]
        [XmlArray("FixedComputers")]
        public List<paFixedMachineItem> FixedComputers
        {
            get { return _fixedComputers; }
            set { _fixedComputers = value; }
        }

        [XmlArrayItem("Rule")]
        [XmlArray("Rules")]
        public List<paGroupRule> Rules
        {
            get { return _rules; }
            set { _rules = value; }
        }

        [Browsable(false)]
        [XmlIgnore()]
        public List<string> AllComputers
        {
            get
            {
                // Built once on the first read and then cached; later edits to FixedComputers or
                // Rules are not reflected.
                if (_allComputers == null)
                {
                    BuildAllComputers();
                }
                return _allComputers;
            }
        }

        [Browsable(false)]
        [XmlIgnore()]
        public Guid Guid
        {
            get { return _guid; }
            set { _guid = value; }
        }

        private void BuildAllComputers()
        {
            // Fixed entries come first, then each rule's results in rule order, with no duplicates
            // removed: 2 fixed names and a rule returning 3 give 5 entries.
            _allComputers = new List<string>();
            foreach (paFixedMachineItem item in FixedComputers)
            {
                _allComputers.Add(item.NameOrIP);
            }

            foreach (paGroupRule rule in Rules)
            {
                _allComputers.AddRange(rule.GetComputers());
            }
        }

        public override string ToString()
        {
            // A null or empty name shows as "MachineGroup".
            if (String.IsNullOrEmpty(sName))
            {
                return "MachineGroup";
            }

            return sName;
        }
    }
}
