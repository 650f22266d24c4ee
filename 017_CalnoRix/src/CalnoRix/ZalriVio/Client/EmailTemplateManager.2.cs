/*
 * Provides thin private wrappers that pass email template writes straight to Z and await them, one
 * for each kind of write: add or update, add, update, and replacing the whole set.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ZalriVio.ConfigurationModels.Models.Templates;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Model;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Store;
using CalnoRix.ZalriVio.Transformations.Strategies;

namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// This class has the Email Templates.
    /// </summary>
    public partial class EmailTemplateManager
        {
        /// <summary>
        /// Adds or updates an email template
        /// </summary>
        private async Task AddOrUpdateTemplate(TemplateModel template)
        {
            // Passes false as the second argument, as UpdateTemplate and ReplaceTemplates also do;
            // only AddTemplate lets the caller choose it.
            await Z.AddOrUpdate(template, false);
        }

        private async Task AddTemplate(TemplateModel template, bool silent)
        {
            await Z.Add(template, silent);
        }

        private async Task UpdateTemplate(TemplateModel template)
        {
            await Z.Update(template, false);
        }

        private async Task ReplaceTemplates(Dictionary<TemplateKey, TemplateModel> templates)
        {
            // Sends only the dictionary values and drops the TemplateKey keys.
            await Z.ReplaceCurrentStateWith(templates.Values, false);
        }
    }
}
