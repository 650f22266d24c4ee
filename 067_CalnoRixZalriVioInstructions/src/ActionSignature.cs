using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// What an action takes and gives: its input and output parameters, those of the messages it
    /// exchanges while it runs, and the credentials parameter when it runs with credentials.
    /// </summary>
    public class ActionSignature
    {
        public ActionSignature()
        {
            InParam = new List<ActionParameter>();
            OutParam = new List<ActionParameter>();
            MessageInParam = new List<ActionParameter>();
            MessageOutParam = new List<ActionParameter>();
        }

        public List<ActionParameter> InParam { get; private set; }

        public List<ActionParameter> OutParam { get; private set; }

        public List<ActionParameter> MessageInParam { get; private set; }

        public List<ActionParameter> MessageOutParam { get; private set; }

        public ActionParameter Crednetials { get; set; }
    }
}
