/*
 * Translates a drill-down rule's audited priority into its 1-based rank among rules of the same
 * table and type. It reads a VirtualExpertManager through the accessor on each call. The
 * single-argument GetVal returns the value unchanged.
 */
using log4net;
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Web;
using CalnoRix.Core.Data.Interfaces;
using System.ServiceModel;
using System.ServiceModel.Channels;
using CalnoRix.ZalriVio.Client.Auditing;

namespace CalnoRix.ZalriVio.Client
{
    public class DrillDownRuleTranslator : CalnoRix.Core.Auditing.AuditValTranslator
    {
        private readonly Func<VirtualExpertManager> virtualExpertManagerAccessor;

        public DrillDownRuleTranslator(Func<VirtualExpertManager> virtualExpertManagerAccessor) : base(null)
        {
            this.virtualExpertManagerAccessor = virtualExpertManagerAccessor;
        }
        public override object GetVal(object val)
        {
            return val;
        }

        public override object GetVal(object val, object instance)
        {
            try
            {
                int id = int.Parse(val.ToString());
                DrilldownRuleConfig ruleConfig = instance as DrilldownRuleConfig;
                VirtualExpertManager vem = virtualExpertManagerAccessor.Invoke(); ;
                string tablename = ruleConfig.From.TableNameDisplay;
                string cardType = ruleConfig.Type;


                // Rules are sorted by Priority, highest first, and the first rule whose Priority
                // equals id gives the rank. For example, priorities 30, 20, 10 with id 20 give
                // index 1, so rank 2. No match gives -1 + 1 = 0. Any exception, such as a value
                // that does not parse as an int, returns val.
                var prior = vem.DrillDownRules[tablename].Where((v) => v.Value.ConfigElement.Type == cardType).ToList().OrderByDescending((k) => k.Value.Priority).ToList().FindIndex(c => c.Value.Priority == id) + 1;
                return prior;



            }
            catch (Exception ex)
            {
                return val;
            }

        }

    }




}
