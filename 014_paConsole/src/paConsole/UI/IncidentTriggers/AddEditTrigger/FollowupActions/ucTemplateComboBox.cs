using System;
using System.Linq;
using System.Windows.Forms;
using CalnoRix.ZalriVio.Client;
using ZalriVio.Common.Enums;

namespace paConsole.UI.IncidentTriggers.AddEditTrigger.FollowupActions
{
    /// <summary>
    /// Picks a message template of one format for a follow-up action: the box lists the engine's
    /// templates of that format (the defaults first, then the user's by name) and keeps the
    /// selected template's id. A template id that is no longer there selects the first template.
    /// </summary>
    public class ucTemplateComboBox : UserControl
    {
        private ComboBox cbxTemplates;

        public ucTemplateComboBox()
        {
            cbxTemplates = new ComboBox();
            cbxTemplates.Dock = DockStyle.Fill;
            cbxTemplates.DropDownStyle = ComboBoxStyle.DropDownList;
            cbxTemplates.DisplayMember = "Name";
            cbxTemplates.ValueMember = "TemplateId";
            Controls.Add(cbxTemplates);
            Height = cbxTemplates.Height;
        }

        public void Init(paConsoleEngine engine, string templateId, TemplateFormatType formatType)
        {
            var templates = engine.EmailTemplateManager.GetSortedTemplates(formatType);
            cbxTemplates.DataSource = templates;
            int index = templates.FindIndex(t => t.TemplateId == templateId);
            cbxTemplates.SelectedIndex = index >= 0 ? index : (templates.Count > 0 ? 0 : -1);
        }

        /// <summary>
        /// The id of the selected template, or null when none is selected.
        /// </summary>
        public string SelectedTemplateId
        {
            get { return cbxTemplates.SelectedValue as string; }
        }
    }
}
