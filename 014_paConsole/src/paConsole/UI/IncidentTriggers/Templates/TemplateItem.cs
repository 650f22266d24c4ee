/*
 * Wraps a template model as a list row and derives its name and its row, type, remove and edit
 * images from the model on every read, so nothing is cached.
 */
using System.ComponentModel;
using System.Drawing;
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Models.Templates;


namespace paConsole.UI.IncidentTriggers.Templates
{
    public class TemplateItem
    {
        private TemplateModel _templateModel;
        public TemplateItem(TemplateModel templateModel)
        {
            TemplateModel = templateModel;
        }

        /// <summary>
        /// Name and every image property read through this model, so it must be non-null before
        /// they are read; assigning a new model changes what they return from then on.
        /// </summary>
        public TemplateModel TemplateModel
        {
            get => _templateModel;
            set => _templateModel = value;
        }


        public event PropertyChangedEventHandler PropertyChanged;

        private void RaisePropertyChanged(string propertyName)
        {
            // The null-conditional call makes raising the event with no subscribers do nothing.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public string Name => TemplateModel.Name;

        public Image Img
        {
            get
            {
                if (TemplateModel.IsDefault)
                {
                    return paConsole.UI.Properties.Resources.ZalriVioTemplateIcon;
                }
                return paConsole.UI.Properties.Resources.Local;
            }
        }

        public Image Type
        {
            get
            {
                // Only WebHook gets the web hook image; every other format, General included,
                // shows the mail image.
                if (TemplateModel.FormatType == TemplateFormatType.WebHook)
                {
                    return paConsole.UI.Properties.Resources.Webhook;
                }
                return paConsole.UI.Properties.Resources.Mail;
            }
        }
        

        public Image RemoveImg
        {
            get
            {
                // Default templates get disabled-looking remove and edit images, here and in
                // EditImg.
                if (TemplateModel.IsDefault)
                {
                    return paConsole.UI.Properties.Resources.Delete_Disable;
                }
                return paConsole.UI.Properties.Resources.Delete;
            }
        }


        public Image EditImg
        {
            get
            {
                if (TemplateModel.IsDefault)
                {
                    return paConsole.UI.Properties.Resources.edit_disable;
                }
                return paConsole.UI.Properties.Resources.Rename_16;
            }
        }
    }
}
