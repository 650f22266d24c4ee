/*
 * Describes the "MatchTransactionsDetails" table through field-name constants, two constructors
 * and a schema builder. CreateTableSchema declares a hidden ObjectGuid key, a DateTime Time
 * column, and string columns for transaction ID, members, name, state and info. The class has no
 * typed properties, so callers read and write records by these constants.
 */
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Schema;
using System;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.DataStructure.Accessors
{
    public class MatchTransactionDetailsAccessor : BaseAccessor
    {
        public const string TimeField = "Time";
        public const string TransactionIdField = "TransId";
        public const string MembersField = "Members";
        public const string NameField = "Name";
        /// <summary>
        /// StatusField names the column "State", not "Status".
        /// </summary>
        public const string StatusField = "State";
        public const string InfoField = "Info";


        public MatchTransactionDetailsAccessor(paRecord record) : base(record) { }

        /// <summary>
        /// This table-name literal must match the one in CreateTableSchema; no shared constant ties
        /// the two together.
        /// </summary>
        public MatchTransactionDetailsAccessor(string id, IRecordsDB recordsDb) : base("MatchTransactionsDetails", id, recordsDb)
        { }

        /// <summary>
        /// Every column except Time is typed string, so members and info are stored as single text
        /// values.
        /// </summary>
        public static ZalriVioTableBuilder CreateTableSchema()
        {
            ZalriVioTableBuilder tableBuilder = new ZalriVioTableBuilder()
            {
                TableName = "MatchTransactionsDetails"
            };
            // Column for Record KEY name on DB (This is an hidden column)
            tableBuilder.AppendField("ObjectGuid", null, null, null, SchemaRole.Key);

            // Append all the columns of the table
            tableBuilder.
                AppendField(TimeField, typeof(DateTime)).
                AppendField(TransactionIdField, typeof(string)).
                AppendField(MembersField, typeof(string)).
                AppendField(NameField, typeof(string)).
                AppendField(StatusField, typeof(string)).
                AppendField(InfoField, typeof(string));

            return tableBuilder;
        }

    }
}
