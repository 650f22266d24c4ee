/*
 * Holds a text filter and a numeric range for the incidents grid, and compares or copies those
 * three values.
 */
namespace CalnoRix.ZalriVio.Incidents.Contracts.Info
{
    public class IncidentsGridFilter
    {
        public static int TicksInSlider = 336;
        public string Filter { get; set; }
        public int FromRange { get; set; }
        public int ToRange { get; set; }

        /// <summary>
        /// bReturn records whether any value differs, and the method returns its negation. Filter
        /// is compared ignoring case, and two nulls count as equal. "Open" 0..10 against "OPEN"
        /// 0..10 gives true, while any difference in either range gives false.
        /// </summary>
        public bool IsEqual(IncidentsGridFilter othetGridFilter)
        {
            bool bReturn = false;
            bool changed = true;

            if (string.Compare(Filter, othetGridFilter.Filter, true) != 0)
            {
                bReturn |= changed;
            }

            if (FromRange != othetGridFilter.FromRange)
            {
                bReturn |= changed;
            }

            if (ToRange != othetGridFilter.ToRange)
            {
                bReturn |= changed;
            }

            return !bReturn;
        }

        /// <summary>
        /// Copies all three values into a new instance.
        /// </summary>
        public IncidentsGridFilter Clone()
        {
           return new IncidentsGridFilter()
            {
                Filter = this.Filter,
                FromRange = this.FromRange,
                ToRange = this.ToRange,

            };
        }
    }

}
