using System;
using System.Collections.Generic;

namespace CalnoRix.Controls.Credentials
{
    /// <summary>
    /// The entries the key chain combo is about to show; handlers may add, remove or reorder them.
    /// </summary>
    public class ComboBoxItemsEventArg : EventArgs
    {
        public ComboBoxItemsEventArg()
        {
            Items = new List<object>();
        }

        public List<object> Items { get; private set; }
    }
}
