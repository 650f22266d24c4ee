/*
 * Turns scheduled-trigger settings (week-of-month flags, weekdays, month flags and day-of-month
 * flags) into comma-separated text for display. Each method appends one token per set flag or list
 * item in a fixed order, then trims trailing commas. As a result the output never ends with a
 * comma, and empty input gives an empty string. The month and day-of-month methods return the
 * single word All for one specific value instead of listing items.
 */
using ZalriVio.Common.Enums;
using System;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.Incidents.ScheduledTriggers
{
    public static class UIScheduledTriggersTriggerHelper
    {
        /// <summary>
        /// Checks flags from First to Last whatever order they were combined in, so First|Third
        /// gives 1,3 and Second|Last gives 2,Last; a value with none of these bits gives an empty
        /// string.
        /// </summary>
        public static string WeeksFlagsToString(eWeeksFlags settingsWeeks)
        {
            var result = string.Empty;
            // Each test is a bitwise AND, so one value can set several flags, and each set flag
            // adds its own token.
            if ((settingsWeeks & eWeeksFlags.First) != 0)
            {
                result += "1,";
            }
            if ((settingsWeeks & eWeeksFlags.Second) != 0)
            {
                result += "2,";
            }
            if ((settingsWeeks & eWeeksFlags.Third) != 0)
            {
                result += "3,";
            }
            if ((settingsWeeks & eWeeksFlags.Fourth) != 0)
            {
                result += "4,";
            }
            if ((settingsWeeks & eWeeksFlags.Last) != 0)
            {
                // Last is appended without a comma because it is always the final token.
                result += "Last";
            }
            // This trim is needed when Last is not set: 1,3, becomes 1,3.
            result = result.TrimEnd(',');
            return result;
        }

        /// <summary>
        /// Keeps the list's order and repeats duplicates; a null list throws when enumerated.
        /// </summary>
        public static string InitWeeklyDays(List<DayOfWeek> settingsWeeklyDays, bool printNames = false)
        {
            string allWeeklyDays = string.Empty;
            foreach (var item in settingsWeeklyDays)
            {
                if (printNames)
                {
                    // Appends enum names, so Monday then Friday gives Monday,Friday.
                    allWeeklyDays += item + ",";
                }
                else
                {
                    // Numbers days from Sunday as 1 to Saturday as 7, so Monday and Friday give
                    // 2,6.
                    switch (item)
                    {
                        case DayOfWeek.Sunday:
                            allWeeklyDays += "1,";
                            break;
                        case DayOfWeek.Monday:
                            allWeeklyDays += "2,";
                            break;
                        case DayOfWeek.Tuesday:
                            allWeeklyDays += "3,";
                            break;
                        case DayOfWeek.Wednesday:
                            allWeeklyDays += "4,";
                            break;
                        case DayOfWeek.Thursday:
                            allWeeklyDays += "5,";
                            break;
                        case DayOfWeek.Friday:
                            allWeeklyDays += "6,";
                            break;
                        case DayOfWeek.Saturday:
                            allWeeklyDays += "7,";
                            break;

                        // A value outside the seven named days adds nothing and leaves no gap in
                        // the text.
                        default:
                            break;
                    }
                }
            }
            // Only trailing commas are removed, so 2,6, becomes 2,6.
            allWeeklyDays = allWeeklyDays.TrimEnd(',');
            return allWeeklyDays;
        }

        /// <summary>
        /// Lists months in calendar order as numbers 1 to 12, so January|March gives 1,3.
        /// </summary>
        public static string MonthsFlagsToString(eMonthsFlags settingsMonths)
        {
            string result = string.Empty;

            // Only this exact value gives All; any other combination, including one with further
            // bits set, is listed month by month.
            if (settingsMonths == (eMonthsFlags)4095)
            {
                result += "All";
            }
            else
            {
                if ((settingsMonths & eMonthsFlags.January) != 0)
                {
                    result += "1,";
                }
                if ((settingsMonths & eMonthsFlags.February) != 0)
                {
                    result += "2,";
                }
                if ((settingsMonths & eMonthsFlags.March) != 0)
                {
                    result += "3,";
                }
                if ((settingsMonths & eMonthsFlags.April) != 0)
                {
                    result += "4,";
                }
                if ((settingsMonths & eMonthsFlags.May) != 0)
                {
                    result += "5,";
                }
                if ((settingsMonths & eMonthsFlags.June) != 0)
                {
                    result += "6,";
                }
                if ((settingsMonths & eMonthsFlags.July) != 0)
                {
                    result += "7,";
                }
                if ((settingsMonths & eMonthsFlags.August) != 0)
                {
                    result += "8,";
                }
                if ((settingsMonths & eMonthsFlags.September) != 0)
                {
                    result += "9,";
                }
                if ((settingsMonths & eMonthsFlags.October) != 0)
                {
                    result += "10,";
                }
                if ((settingsMonths & eMonthsFlags.November) != 0)
                {
                    result += "11,";
                }
                if ((settingsMonths & eMonthsFlags.December) != 0)
                {
                    // December is the last token, so it gets no comma.
                    result += "12";
                }

            }


            // A trailing comma is left whenever December is unset, so 1,3, becomes 1,3 here.
            result = result.TrimEnd(',');
            return result;
        }

        /// <summary>
        /// Lists days of the month 1 to 31 and then Last, so One|Fifteen|Last gives 1,15,Last.
        /// </summary>
        public static string MonthlyDaysFlagsToString(eDateInternalFlags monthlyDays)
        {
            string result = string.Empty;
            // Casting -1 gives a value with every bit set; only that exact value prints All.
            if (monthlyDays == unchecked((eDateInternalFlags)(-1)))
            {
                result += "All";
            }
            else
            {
                // Only the named flags are tested, so any other set bits add nothing.
                if ((monthlyDays & eDateInternalFlags.One) != 0)
                {
                    result += "1,";
                }
                if ((monthlyDays & eDateInternalFlags.Two) != 0)
                {
                    result += "2,";
                }
                if ((monthlyDays & eDateInternalFlags.Three) != 0)
                {
                    result += "3,";
                }
                if ((monthlyDays & eDateInternalFlags.Four) != 0)
                {
                    result += "4,";
                }
                if ((monthlyDays & eDateInternalFlags.Five) != 0)
                {
                    result += "5,";
                }
                if ((monthlyDays & eDateInternalFlags.Six) != 0)
                {
                    result += "6,";
                }
                if ((monthlyDays & eDateInternalFlags.Seven) != 0)
                {
                    result += "7,";
                }
                if ((monthlyDays & eDateInternalFlags.Eight) != 0)
                {
                    result += "8,";
                }
                if ((monthlyDays & eDateInternalFlags.Nine) != 0)
                {
                    result += "9,";
                }
                if ((monthlyDays & eDateInternalFlags.Ten) != 0)
                {
                    result += "10,";
                }
                if ((monthlyDays & eDateInternalFlags.Eleven) != 0)
                {
                    result += "11,";
                }
                if ((monthlyDays & eDateInternalFlags.Twelve) != 0)
                {
                    result += "12,";
                }
                if ((monthlyDays & eDateInternalFlags.Thirteen) != 0)
                {
                    result += "13,";
                }
                if ((monthlyDays & eDateInternalFlags.Fourteen) != 0)
                {
                    result += "14,";
                }
                if ((monthlyDays & eDateInternalFlags.Fifteen) != 0)
                {
                    result += "15,";
                }
                if ((monthlyDays & eDateInternalFlags.Sixteen) != 0)
                {
                    result += "16,";
                }
                if ((monthlyDays & eDateInternalFlags.Seventeen) != 0)
                {
                    result += "17,";
                }
                if ((monthlyDays & eDateInternalFlags.Eighteen) != 0)
                {
                    result += "18,";
                }
                if ((monthlyDays & eDateInternalFlags.Nineteen) != 0)
                {
                    result += "19,";
                }
                if ((monthlyDays & eDateInternalFlags.Twenty) != 0)
                {
                    result += "20,";
                }
                if ((monthlyDays & eDateInternalFlags.TwentyOne) != 0)
                {
                    result += "21,";
                }
                if ((monthlyDays & eDateInternalFlags.TwentyTwo) != 0)
                {
                    result += "22,";
                }
                if ((monthlyDays & eDateInternalFlags.TwentyThree) != 0)
                {
                    result += "23,";
                }
                if ((monthlyDays & eDateInternalFlags.TwentyFour) != 0)
                {
                    result += "24,";
                }
                if ((monthlyDays & eDateInternalFlags.TwentyFive) != 0)
                {
                    result += "25,";
                }
                if ((monthlyDays & eDateInternalFlags.TwentySix) != 0)
                {
                    result += "26,";
                }
                if ((monthlyDays & eDateInternalFlags.TwentySeven) != 0)
                {
                    result += "27,";
                }
                if ((monthlyDays & eDateInternalFlags.TwentyEight) != 0)
                {
                    result += "28,";
                }
                if ((monthlyDays & eDateInternalFlags.TwentyNine) != 0)
                {
                    result += "29,";
                }
                if ((monthlyDays & eDateInternalFlags.Thirty) != 0)
                {
                    result += "30,";
                }
                if ((monthlyDays & eDateInternalFlags.ThirtyOne) != 0)
                {
                    // Unlike December in MonthsFlagsToString, 31 carries a comma, which the final
                    // TrimEnd removes when Last is unset.
                    result += "31,";
                }
                if ((monthlyDays & eDateInternalFlags.Last) != 0)
                {
                    result += "Last";
                }


            }

            result = result.TrimEnd(',');
            return result;
        }

    }
}
