/*
 * Holds one budget record: its Id, Name and Type, a collector-assigned Guid, and nested Properties
 * with the budget Amount, the TimePeriod as start and end dates, and the CurrentSpend amount with
 * its unit.
 */
using System;

namespace AzureCloud.API.Models.Budgets
{
    public class Budget : AzureBaseDataItem, IIdentifiable
    {
        public string Id {get;set;}
        public string Type {get;set;}

        public Guid DataCollectorGeneratedGUID {get;set;}   

        public string Name {get;set;}
        public PropertiesData Properties {get;set;}

        public class PropertiesData
        {
            /// <summary>
            /// Kept apart from CurrentSpend.Amount; both are decimal, so money values avoid binary
            /// floating-point rounding.
            /// </summary>
            public decimal Amount {get;set;}
            public TimePeriodData TimePeriod { get; set; }
            public CurrentSpendData CurrentSpend { get; set; }
        }

        public class TimePeriodData
        {
            public DateTime StartDate { get; set; }
            public DateTime EndDate { get; set; }
        }
        public class CurrentSpendData
        {
            public decimal Amount { get; set; }
            public string Unit { get; set; }
        }

    }
}
