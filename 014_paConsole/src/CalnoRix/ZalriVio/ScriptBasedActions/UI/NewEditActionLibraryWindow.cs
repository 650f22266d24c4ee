/*
 * Keeps an editable list of script arguments for an action in step with its displayed numbering.
 * Each ArgumentInfo row holds either user-input settings or a bound record field, and
 * ArgumentInfoCollection keeps two numbers per row. Index is the row's position in the list, while
 * ArgIndex counts only rows without an ArgName, so named rows display as "$name" and unnamed rows
 * display a running number. The collection's insert, move and remove operations rewrite these
 * numbers and raise ArgNumber notices for the rows they shift. The shown setters raise no notices;
 * NotifyUpdate pushes a batch of changes to bound views, and CreateDescriptor turns a row into an
 * SBAArgumentDescriptor.
 */
#region Using Directives

using System;
using System.ComponentModel;
using System.Linq;
using ZalriVio.Common.Enums;
using paConsole.UI.SBA;
using paCore.Utilities;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Store.Domain;
using EmptyBehavior = CalnoRix.ZalriVio.Store.Domain.EmptyBehavior;
using CalnoRix.ZalriVio.Store;

#endregion Using Directives

namespace CalnoRix.ZalriVio.ScriptBasedActions.UI
{
    public class ArgumentInfo : INotifyPropertyChanged
    {
        /// <summary>
        /// Index is the row's list position, set by InsertItem and reset to -1 by RemoveItem;
        /// ArgIndex is the row's number among unnamed rows and feeds ArgNumber.
        /// </summary>
        public int Index = -1;
        public int ArgIndex = -1;

        public string ConfigObjectId;

        public ScriptArgumentType ArgumentType {
            get;
            set;
        }

        private string sharedCredentialsId;
        public string SharedCredentialsId
        {
            get => sharedCredentialsId;
            set => sharedCredentialsId = value;
        }

        public eEntityType Entity;
        public ZalriVioFieldDescriptor FieldDescriptor;
        public ArgumentInfoCollection Collection;

        private string name;
        private string defaultValue;
        private string argName;
        private string validationString;
        private string inputValidation;
        private bool m_bMaskChars;
        private string validationError;

        public ArgumentInfo()
        {
        }

        public string ArgNumber
        {
            // Named rows display "$" plus ArgName. Unnamed rows add the collection's ArgDelta to
            // ArgIndex and apply NumberFormat, falling back to "{0}" with no offset when detached;
            // for example ArgIndex 2, ArgDelta 1 and format "{0}" give "3".
            get
            {
                string format = null;
                int delta = 0;

                if (Collection != null)
                {
                    format = Collection.NumberFormat;
                    delta = Collection.ArgDelta;
                }
                if (string.IsNullOrEmpty(format))
                {
                    format = "{0}";
                }

                if (string.IsNullOrEmpty(ArgName))
                    return string.Format(format, ArgIndex + delta);
                else
                    return "$" + ArgName;
            }
        }
        public string Caption
        {
            // User-input, shared-credential and unbound rows show the stored name; field-bound
            // rows show the field's header instead, so the stored name is not displayed for them.
            get
            {
                if ((ArgumentType == ScriptArgumentType.UserInput) || (ArgumentType == ScriptArgumentType.SharedCredentials) ||(FieldDescriptor == null))
                    return name;
                else
                    return FieldDescriptor.Header;
            }
            private set
            {
                name = value;
            }
        }
        public string DefaultValue
        {
            // Field-bound and shared-credential rows display "N/A", but the stored value is kept
            // and CreateDescriptor writes the raw field, not this text.
            get
            {
                if ((FieldDescriptor != null) || (ArgumentType == ScriptArgumentType.SharedCredentials))
                    return "N/A";
                else
                    return defaultValue;
            }
            set
            {
                defaultValue = value;
            }
        }

        public string ArgName
        {
            get
            {
                return argName;
            }
            set
            {
                argName = value;
            }
        }

        public EmptyBehavior EmptyBehavior
        {
            get;
            set;
        }
        public string ValidationString
        {
            get
            {
                return validationString;
            }
            set
            {
                validationString = value;
            }
        }
        public string InputValidation
        {
            get
            {
                return inputValidation;
            }
            set
            {
                inputValidation = value;
            }
        }
        public bool MaskTypedCharacters
        {
            get
            {
                return m_bMaskChars;
            }
            set
            {
                m_bMaskChars = value;
            }
        }
        public string ValidationError
        {
            get
            {
                return validationError;
            }
            set
            {
                validationError = value;
            }
        }
        public string RecordType
        {
            // Shared credentials and entities that map to the Advanced combo item show no record
            // type; other entities show the combo item's text.
            get
            {
                if (ArgumentType == ScriptArgumentType.SharedCredentials) return string.Empty;
                var combo = SBAComboItems.GetComboItem(Entity);
                if (combo == SBAComboItems.Advanced)
                    return string.Empty;
                else
                    return combo.Text;
            }
        }
        /// <summary>
        /// Change the field refernce
        /// </summary>
        public void UpdateField(eEntityType entity, string fieldName)
        {
            // An empty field name or a None entity unbinds the row and reuses fieldName as its
            // caption.
            if (string.IsNullOrEmpty(fieldName) || (entity == eEntityType.None))
            {
                Caption = fieldName;
                Entity = entity;
                FieldDescriptor = null;
                return;
            }

            Entity = entity;
            FieldDescriptor = ZalriVioSchemaFactory.Schema.GetField(ZalriVioSchema.EntityTypeToTableName(entity), fieldName);

            // When the schema has no such field the row ends up unbound with Entity reset to None,
            // and its caption is left unchanged.
            if (FieldDescriptor == null)
            {
                Entity = eEntityType.None;
                return;
            }

            Caption = fieldName;
        }
        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        public void NotifyProperty(string prop)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(prop));
            }
        }
        /// <summary>
        /// Only these seven properties are announced, so views bound to MaskTypedCharacters,
        /// InputValidation or ValidationError are not refreshed by this call.
        /// </summary>
        public void NotifyUpdate()
        {
            NotifyProperty("ArgNumber");
            NotifyProperty("ArgName");
            NotifyProperty("EmptyBehavior");
            NotifyProperty("Caption");
            NotifyProperty("DefaultValue");
            NotifyProperty("ValidationString");
            NotifyProperty("RecordType");
        }

        #endregion INotifyPropertyChanged Members
        /// <summary>
        /// Reads the backing fields name and defaultValue, so field headers and "N/A" never reach
        /// the descriptor; ArgumentNumber is the list position Index, not ArgIndex.
        /// </summary>
        public SBAArgumentDescriptor CreateDescriptor()
        {
            return new SBAArgumentDescriptor()
            {
                    ArgumentId = ConfigObjectId,
                    ArgumentNumber = Index,
                    eArgumentType = ArgumentType,
                    DefaultValue = defaultValue,
                    Name = name,
                    ValidationString = ValidationString,
                    ValidationError = ValidationError,
                    MaskTypedCharacters = MaskTypedCharacters,
                    EntityType = (long)Entity,
                    ArgumentName = ArgName,
                    EmptyBehavior = (ushort)EmptyBehavior,
                    SharedCredentialsId = SharedCredentialsId
            };
        }
        /// <summary>
        /// Comparison delegate that orders rows by list position.
        /// </summary>
        public static int CompareByIndex(ArgumentInfo x, ArgumentInfo y)
        {
            return x.Index.CompareTo(y.Index);
        }
    }

    public class ArgumentInfoCollection : BindingList<ArgumentInfo>
    {
        /// <summary>
        /// ArgDelta is added to ArgIndex for display, and NumberFormat is the composite format
        /// string ArgNumber applies to the result.
        /// </summary>
        public int ArgDelta;
        public string NumberFormat = "{0}";
        public ArgumentInfoCollection()
            : base()
        {
        }

        /// <summary>
        /// Numbers and owner are assigned before the base insert, so handlers of the list-changed
        /// event already see them; rows after the insertion point keep their old Index here.
        /// </summary>
        protected override void InsertItem(int index, ArgumentInfo item)
        {
            item.Index = index;
            item.ArgIndex = calculateArgIndex(item);
            item.Collection = this;
            base.InsertItem(index, item);
        }

        private int calculateArgIndex(ArgumentInfo item)
        {
            // Subtracts the named rows that sit before the item; for example, with row 0 unnamed
            // and row 1 named "x", inserting at 2 gives 2 - 1 = 1.
            return item.Index - this.Count(other => !string.IsNullOrEmpty(other.ArgName) && other.Index < item.Index);
        }

        protected override void RemoveItem(int index)
        {
            // Marks the removed row as detached; RemoveArgumentAt renumbers the rows that remain.
            this[index].Index = -1;
            base.RemoveItem(index);
        }

        public void MoveUp(ArgumentInfo info)
        {
            // Swaps info with the row above: next takes info's old Index and, if both are unnamed,
            // its ArgIndex, then info is removed and reinserted one place higher, where InsertItem
            // recomputes its ArgIndex without counting next.
            if (info.Index > 0)
            {
                var next = this[info.Index - 1];

                next.Index = info.Index;
                if (string.IsNullOrEmpty(info.ArgName) && string.IsNullOrEmpty(next.ArgName))
                {
                    next.ArgIndex = info.ArgIndex;
                }
                RemoveAt(info.Index);
                Insert(next.Index - 1, info);
                next.NotifyProperty("ArgNumber");
            }
        }
        public void MoveDown(ArgumentInfo info)
        {
            // Mirror of MoveUp: next takes info's Index, info is reinserted after it, and
            // InsertItem counts next among preceding named rows when it has a name.
            if (info.Index < Count - 1)
            {
                var next = this[info.Index + 1];
                next.Index = info.Index;
                if (string.IsNullOrEmpty(info.ArgName) && string.IsNullOrEmpty(next.ArgName))
                {
                    next.ArgIndex = info.ArgIndex;
                }
                RemoveAt(info.Index);
                Insert(next.Index + 1, info);
                next.NotifyProperty("ArgNumber");
            }
        }

        public void RemoveArgument(ArgumentInfo info)
        {
            RemoveArgumentAt(info.Index);
        }

        public void RemoveArgumentAt(int index)
        {
            // Out-of-range indexes, including -1 from a detached row, are ignored.
            if ((index < 0) || (index > Count - 1)) return;

            // Read before removal, because only an unnamed row occupies an ArgIndex slot that
            // later unnamed rows must close up.
            var validForArgIndex = string.IsNullOrEmpty(this[index].ArgName);

            RemoveAt(index);

            // Renumbers every following row; for example, with unnamed rows at 0, 1 and 2,
            // removing row 1 moves the last row to Index 1 and ArgIndex 1.
            for (var i = index; i < Count; i++)
            {
                var info = this[i];
                info.Index = i;
                if (validForArgIndex && string.IsNullOrEmpty(info.ArgName))
                {
                    info.ArgIndex--;
                }

                info.NotifyProperty("ArgNumber");
            }
        }
    }
}
