using System;
using System.Collections.Generic;

namespace paConsole.UI.IncidentsViewer.Controls
{
    /// <summary>
    /// The group-by selection the group-by panel sends to the incidents view through the GroupBy
    /// toolbar operation's Tag: the incidents view type it applies to and the selected columns.
    /// </summary>
    public class ChangeGroupFilterRequest
    {
        public Int32 IncidentViewType { get; set; }

        public List<string> GroupByColumns { get; set; }
    }
}
