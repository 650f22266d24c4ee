/*
 * Holds one cost query response as plain get/set properties: identity fields, tags, a cost type
 * and a nested Properties block with result columns, raw rows and a next-page link. GetItems is
 * the only logic, and it turns the whole response into a single Cost item.
 */
using AzureCloud.API.Models.Costs.CostSourceItems;
using System;
using System.Collections.Generic;

namespace AzureCloud.API.Models.Costs
{
    public class Costs : AzureResponse
    {
        private string id;
        private string nameValue;
        private string type;
        /// <summary>
        /// Tags are held as an untyped object, so any shape supplied is kept as is, and nothing
        /// here reads it.
        /// </summary>
        private object tagsValue;
        private CostType costType;
        private Properties propertiesValue;

        public Costs()
        {
        }

        public string Id
        {
            get => id;
            set => id = value;
        }

        public string name
        {
            get => nameValue;
            set => nameValue = value;
        }

        public string Type
        {
            get => type;
            set => type = value;
        }

        public object tags
        {
            get => tagsValue;
            set => tagsValue = value;
        }

        public CostType CostType
        {
            get => costType;
            set => costType = value;
        }

        public Properties properties
        {
            get => propertiesValue;
            set => propertiesValue = value;
        }

        /// <summary>
        /// Builds a new list on each call holding one Cost made from this instance, so a response
        /// always yields exactly one item, however many rows it holds.
        /// </summary>
        public override IReadOnlyCollection<AzureBaseDataItem> GetItems()
        {
            return new List<AzureBaseDataItem> {new Cost(this)};
        }

        public class Properties
        {
            /// <summary>
            /// Columns and rows are kept in separate arrays with no check that their lengths or
            /// order agree, and any of the three fields is null until set.
            /// </summary>
            private QueryColumn[] columnsValue;
            private string nextLinkValue;
            private object[] rowsValue;

            public Properties()
            {
            }

            public QueryColumn[] columns
            {
                get => columnsValue;
                set => columnsValue = value;
            }

            public string nextLink
            {
                // The link is only stored; nothing in this class requests it, so any paging is
                // left to callers.
                get => nextLinkValue;
                set => nextLinkValue = value;
            }

            public object[] rows
            {
                get => rowsValue;
                set => rowsValue = value;
            }

            public class QueryColumn
            {
                private string nameValue;
                private string type;

                public QueryColumn()
                {
                }

                public string name
                {
                    get => nameValue;
                    set => nameValue = value;
                }

                public string Type
                {
                    get => type;
                    set => type = value;
                }
            }
        }
    }
}
