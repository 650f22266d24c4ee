/*
 * Lets the user add or edit a message template. The caller calls Init, shows the dialog and, on an
 * OK result, reads the entry through GetNewTemplate. Init fills the type combo box, whose
 * selection change loads the template into the general or the web hook editor, keeps that editor
 * in _templateEditor and switches the tab control, whose tabs are hidden, to its panel. OK closes
 * the dialog only after the name and the active editor pass validation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Models.Templates;
using DevComponents.DotNetBar.Metro;

namespace paConsole.UI.IncidentTriggers.Templates
{
    public partial class EditTemplateDialog : MetroForm
    {
        private const string EMPTY_FIELD_ERROR_MESSAGE = "The field cannot be left empty";
        private const string EXISTING_NAME_ERROR_MESSAGE = "The template's name already exists";


        private ITemplateEditor _templateEditor;
        private TemplateModel _currentTemplate;
        private ICollection<string> _existingTemplateNames;


        /// <summary>
        /// Maps each format type to its combo box text; the box holds only these values, so the
        /// reverse lookup in GetSelectedTemplateFormatType always finds a match.
        /// </summary>
        private readonly IReadOnlyDictionary<TemplateFormatType, string> _existingTemplateTypes = new Dictionary<TemplateFormatType, string>
        {
            { TemplateFormatType.General, "General" },
            { TemplateFormatType.WebHook, "RESTful API" }
        };


        private bool _isEdit;


        public EditTemplateDialog()
        {
            InitializeComponent();
        }

        #region Events

        private void OnCancel(object sender, EventArgs e)
        {
            Close();
        }

        private void OnOk(object sender, EventArgs e)
        {
            // On failure the dialog stays open, with the error icon beside the name box.
            if (IsValidData() == false)
            {
                return;
            }

            DialogResult = DialogResult.OK;
            Close();
        }

        private void TemplateTypeComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Runs whenever Init refills the combo box, so the chosen editor is loaded with the
            // current template; any type other than WebHook goes to the general editor.
            var templateType = GetSelectedTemplateFormatType();
            if (templateType == TemplateFormatType.WebHook)
            {
                ucEditWebHookTemplate.Init(_currentTemplate, _isEdit);
                _templateEditor = ucEditWebHookTemplate;
                editTemplateSuperTabControl.SelectedTab = webHookTabItem;
            }
            else 
            {
                ucEditGeneralTemplate.Init(_currentTemplate);
                _templateEditor = ucEditGeneralTemplate;
                editTemplateSuperTabControl.SelectedTab = emailSuperTabItem;
            }
        }
        #endregion



        #region Public methods

        public void Init(TemplateModel template, ICollection<string> existingTemplateNames, bool isEdit, bool enableTemplateTypeSelector)
        {
            // With a null template nothing is set and no editor is chosen, so validation checks
            // only the name, and the type read back is General.
            if (template == null)
            {
                return;
            }
            _isEdit = isEdit;
            _currentTemplate = template;
            _existingTemplateNames = existingTemplateNames;

            if (_isEdit)
            {
                Text = "Edit Template";
                tbName.Text = template.Name;
                TemplateTypeComboBox.Enabled = false;
            }
            else
            {
                Text = "Add Template";
                TemplateTypeComboBox.Enabled = enableTemplateTypeSelector;
            }
            // Must run after the fields are set, because selecting an item fires
            // TemplateTypeComboBox_SelectedIndexChanged, which reads _currentTemplate and _isEdit.
            FillTemplateTypeList(template.FormatType);
        }

        public TemplateModel GetNewTemplate()
        {
            // Each call makes a fresh GUID id, so two calls give two distinct ids; subject and
            // body are null when no editor was chosen.
            return new TemplateModel(
                Guid.NewGuid().ToString(), 
                TemplateType.Stress, 
                GetSelectedTemplateFormatType(),
                tbName.Text, 
                _templateEditor?.Subject, 
                _templateEditor?.Body, 
                false, 
                string.Empty);
        }
        #endregion


        #region  Private methods

        private void FillTemplateTypeList(TemplateFormatType selectedFormatType)
        {
            // Clearing the items also clears the selection, so the check below finds nothing
            // selected, selects the given format type and fires the selection handler.
            TemplateTypeComboBox.Items.Clear();
            TemplateTypeComboBox.Items.AddRange(_existingTemplateTypes.Values.Cast<object>().ToArray());
            if (TemplateTypeComboBox.SelectedItem == null)
            {
                TemplateTypeComboBox.SelectedItem = _existingTemplateTypes[selectedFormatType];
            }
        }

        private bool IsValidData()
        {
            if (string.IsNullOrWhiteSpace(tbName.Text))
            {
                HandleError(EMPTY_FIELD_ERROR_MESSAGE);
                return false;
            }

            if (_currentTemplate != null)
            {
                // An unchanged name passes, so an edit without a rename is accepted: with current
                // name "A" and existing names "A" and "B", typing "B" fails while "A" passes.
                if (tbName.Text != _currentTemplate.Name && _existingTemplateNames.Contains(tbName.Text))
                {
                    HandleError(EXISTING_NAME_ERROR_MESSAGE);
                    return false;
                }
            }

            // With no editor chosen, the name checks alone decide; otherwise the editor's own
            // parameter checks must pass too.
            return _templateEditor == null || _templateEditor.ValidateParameters();
        }

        private void HandleError(string errorMessage)
        {
            errorProvider1.SetIconAlignment(tbName, ErrorIconAlignment.MiddleLeft);
            errorProvider1.SetError(tbName, errorMessage);
        }

        private TemplateFormatType GetSelectedTemplateFormatType()
        {
            if (TemplateTypeComboBox.SelectedItem is string selectedText)
            {
                return _existingTemplateTypes.First(formatTypeKeyValue => formatTypeKeyValue.Value == selectedText).Key;
            }

            return TemplateFormatType.General;
        }
        #endregion
    }
}
