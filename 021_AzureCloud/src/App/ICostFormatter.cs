/*
 * Turns a Cost into text lines and accepts data items one at a time.
 */
using System.Collections.Generic;
using AzureCloud.API.Models;
using AzureCloud.API.Models.Costs;

namespace App
{
    internal interface ICostFormatter
    {
        IEnumerable<string> GetCostLines(Cost cost);
        void AddDataItem(AzureBaseDataItem dataItem);
    }
}
