/*
 * Supplies from and to date strings for cost queries. They are computed from the local clock each
 * time a static property is read, so two reads on either side of a month boundary give different
 * windows. All values use the invariant culture and the yyyy-MM-ddTHH:mm:ss form with no time
 * zone.
 */
using System;
using System.Globalization;

namespace AzureCloud.API.Models.Costs.CostSourceItems
{
    public class QueryTimePeriod
    {
        public string from;
        public string to;

        public QueryTimePeriod() { }

        /// <summary>
        /// From is midnight on the first of this month, and to is the last day at 23:59:00.
        /// DaysInMonth gives that last day, for instance 29 for February in a leap year.
        /// </summary>
        public static QueryTimePeriod CurrentMonth
        {
            get
            {
                var dateTime = DateTime.Now;

                return new QueryTimePeriod()
                {
                    from = new DateTime(dateTime.Year, dateTime.Month, 1).ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture),
                    to = new DateTime(dateTime.Year, dateTime.Month, DateTime.DaysInMonth(dateTime.Year, dateTime.Month), 23, 59, 0).ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture)
                };
            }
        }

        /// <summary>
        /// Same shape for the previous month, but ending at 23:59:59; AddMonths(-1) run in January
        /// steps back into December of the prior year.
        /// </summary>
        public static QueryTimePeriod LastMonth
        {
            get
            {
                var dateTime = DateTime.Now.AddMonths(-1);
                return new QueryTimePeriod()
                {
                    from = new DateTime(dateTime.Year, dateTime.Month, 1).ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture),
                    to = new DateTime(dateTime.Year, dateTime.Month, DateTime.DaysInMonth(dateTime.Year, dateTime.Month), 23, 59, 59).ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture)
                };
            }
        }

        /// <summary>
        /// To is midnight on the first of the current month, so the window ends where this month
        /// begins. From is eleven months before that, and AddMonths carries the year back when
        /// needed.
        /// </summary>
        public static QueryTimePeriod Annual
        {
            get
            {
                var dateTime = DateTime.Now;
                var currentCycle = new DateTime(dateTime.Year, dateTime.Month, 1);
                var startCycle = currentCycle.AddMonths(-11);
                return new QueryTimePeriod()
                {
                    to = currentCycle.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture),
                    from = startCycle.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture)
                };
            }
        }
    }
}
