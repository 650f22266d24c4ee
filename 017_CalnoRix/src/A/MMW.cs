/*
 * Holds an identifier and a list of package descriptors as plain get/set properties. Neither is
 * validated, and the list stays null until assigned.
 */
using CalnoRix.ZalriVio.Client.HistoricalReporting;
using System;
using System.Collections.Generic;

namespace A
{
    internal class MMW
    {
        private Guid id;

        /// <summary>
        /// The property returns this list itself, so callers that change it change this object's
        /// state.
        /// </summary>
        private List<ZalriVioPackageDescriptor> packages;

        public Guid ID
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }

        public List<ZalriVioPackageDescriptor> Packages
        {
            get
            {
                return packages;
            }
            set
            {
                packages = value;
            }
        }
    }
}
