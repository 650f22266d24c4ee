/*
 * Keeps a local dictionary of email templates keyed by template id and keeps it in step with a
 * templates component through that component's add, update and remove events, raising
 * ConfigurationUpdate after each one. InitTemplatesDictionary rebuilds the dictionary in three
 * steps. It copies the configured defaults under fixed ids, overlays every object the component
 * holds, and then gives mail and SNMP trigger actions that lack a template id either a default id
 * or a newly built customized template. The public add, update and remove methods do not touch the
 * dictionary; they forward to the component, whose events then update it. Unloading the public
 * configuration detaches all of these handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Models.Template;
using ZalriVio.ConfigurationModels.Models.Templates;
using log4net;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.CoreAdapter;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Incidents;
using CalnoRix.Configuration;




namespace CalnoRix.ZalriVio.Client
{
    public class EmailTemplateManager
    {
        #region Fields

        /// <summary>
        /// Held so the unload handler can detach itself from the same instance it subscribed to.
        /// </summary>
        private IPublicConfiguration m_PublicConfiguration;

        /// <summary>
        /// Merged view of defaults and component templates keyed by TemplateId;
        /// GetTemplatesDictionary returns this same instance, so callers see later changes.
        /// </summary>
        private Dictionary<string, TemplateModel> m_templates;
        /// <summary>
        /// Source of stored templates; its events are what keep m_templates current after
        /// initialization.
        /// </summary>
        private readonly ITemplatesComponent m_TemplatesComponent;

        /// <summary>
        ///     this member includes all the default email templates (every customer has this list)
        /// </summary>
        private List<DefaultTemplateModel> m_userDefaultTemplates;

        /// <summary>
        /// Backing store for ConfigurationUpdate; handlers are registered and removed through the
        /// WeakEvent rather than a plain delegate field.
        /// </summary>
        private WeakEvent m_configurationUpdate = new WeakEvent();

        private static readonly ILog ms_Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #endregion

        #region Properties

        /// <summary>
        ///     This is for descriplink(body), and email template list members on local machine (.config)
        /// </summary>
        public List<DefaultTemplateModel> DefaultsTemplates
        {
            get { return m_userDefaultTemplates; }
            set { m_userDefaultTemplates = value; }
        }

        /// <summary>
        ///     This is for email templates model (custom templates the user crearted)
        /// </summary>
        public Dictionary<string, TemplateModel> UserTemplates => m_TemplatesComponent.Objects.ToDictionary(template => template.TemplateId);

        /// <summary>
        /// Raised after each add, update or remove event from the component, but not by
        /// InitTemplatesDictionary.
        /// </summary>
        public event EventHandler ConfigurationUpdate
        {
            add { m_configurationUpdate.Register(value); }
            remove { m_configurationUpdate.Unregister(value); }
        }

        #endregion

        #region C'tor

        public EmailTemplateManager(IPublicConfiguration publicConfiguration, ITemplatesComponent templatesComponent)
        {
            m_PublicConfiguration = publicConfiguration;
            // Subscribed so the component handlers below can be detached when this configuration
            // unloads.
            m_PublicConfiguration.PublicConfigurationUnloaded += m_PublicConfiguration_PublicConfigurationUnloaded;

            // A null templatesComponent throws ArgumentNullException before any component events
            // are attached.
            m_TemplatesComponent = templatesComponent ?? throw new ArgumentNullException(nameof(templatesComponent));

            m_TemplatesComponent.ObjectAdded += m_itemsComponent_ObjectAdded;
            m_TemplatesComponent.ObjectUpdated += m_itemsComponent_ObjectUpdated;
            m_TemplatesComponent.ObjectRemoved += m_itemsComponent_ObjectRemoved;

            // old heritage from trigger, need this for the queryx params descriplink in body etc
            DefaultsTemplates = new List<DefaultTemplateModel>();

            // this is all the public and users custom models dictionary
            m_templates = new Dictionary<string, TemplateModel>();
        }

        #endregion

        #region Events Handlers

        void m_PublicConfiguration_PublicConfigurationUnloaded(object sender, ConfigurationEventArgs<PublicConfiguration> e)
        {
            try
            {
                // Detaches itself along with the three component handlers, so one unload stops all
                // further dictionary updates; any failure is logged instead of being thrown back
                // to the event raiser.
                m_PublicConfiguration.PublicConfigurationUnloaded -= m_PublicConfiguration_PublicConfigurationUnloaded;

                // Queue Subscriptions
                m_TemplatesComponent.ObjectAdded -= m_itemsComponent_ObjectAdded;
                m_TemplatesComponent.ObjectUpdated -= m_itemsComponent_ObjectUpdated;
                m_TemplatesComponent.ObjectRemoved -= m_itemsComponent_ObjectRemoved;

            }
            catch (Exception ex)
            {
                ms_Logger.Error("Error during ConfigurationUnloaded", ex);
            }
        }

        private void m_itemsComponent_ObjectAdded(object sender, ObjectAddedEventArgs<TemplateModel> e)
        {
            // AddForDictionary overwrites an entry with the same id, so a repeated add event
            // replaces rather than fails.
            var template = e.Object;
            AddForDictionary(template);
            OnConfigurationUpdate();
        }

        private void m_itemsComponent_ObjectUpdated(object sender, ObjectUpdatedEventArgs<TemplateModel> e)
        {
            // Stored under the new object's id, so an update for an id not yet in the dictionary
            // simply adds it.
            TemplateModel newTemplate = e.NewObject;
            AddForDictionary(newTemplate);
            OnConfigurationUpdate();
        }

        private void m_itemsComponent_ObjectRemoved(object sender, ObjectRemovedEventArgs<TemplateModel> e)
        {
            // A missing key is ignored by RemoveFromTemplatesDictionary, and listeners are
            // notified either way.
            var galrivanTemplate = e.Object;
            // Remove Key from m_templates
            bool res = RemoveFromTemplatesDictionary(galrivanTemplate.TemplateId);
            OnConfigurationUpdate();
        }

        private void OnConfigurationUpdate()
        {
            m_configurationUpdate.Invoke(this, EventArgs.Empty);
        }

        #endregion

        #region Public methods

        public async Task AddTemplate(TemplateModel template, bool syncMode = false)
        {
            // Only forwards to the component; m_templates changes when the component raises
            // ObjectAdded.
            await m_TemplatesComponent.Add(template,syncMode);
        }

        public async Task UpdateTemplates(Dictionary<string, TemplateModel> templates)
        {
            // Only the values are passed, so the dictionary keys play no part; the component's
            // current state is replaced by these templates.
            await m_TemplatesComponent.ReplaceCurrentStateWith(templates.Values, false);
        }

        public async Task UpdateTemplate(TemplateModel template)
        {
            await m_TemplatesComponent.Update(template);
        }

        // This method adds or updates the local dictionary
        private void AddForDictionary(TemplateModel template)
        {
            // A null template leaves the dictionary unchanged.
            if (template == null)
                return;

            // Both branches end with the template stored under its id, the same result as a single
            // indexer assignment.
            if (m_templates.TryGetValue(template.TemplateId, out _))
            {
                // template already exists so udpate it
                m_templates[template.TemplateId] = template;
            }
            else
            {
                // this new template add it
                m_templates.Add(template.TemplateId, template);
            }
        }

        public void RemoveTemplate(TemplateModel template)
        {
            // Removal is by id only; the local entry disappears when ObjectRemoved comes back from
            // the component.
            m_TemplatesComponent.Remove(template.TemplateId, true);
        }

        private bool RemoveFromTemplatesDictionary(string templateIdKey)
        {
            // Returns true only when the key was present and removed.
            if (m_templates.ContainsKey(templateIdKey))
            {
                bool res = m_templates.Remove(templateIdKey);
                return true;
            }
            return false;
        }

        public List<TemplateModel> GetSortedTemplates(TemplateFormatType formatType)
        {
            List<TemplateModel> userTemplates = new List<TemplateModel>();
            List<TemplateModel> defaultTemplates = new List<TemplateModel>();
            // Only templates of the requested format are kept, split into defaults and user
            // templates by IsDefault.
            foreach (var template in m_templates.Values.Where(templateX => templateX.FormatType == formatType))
            {
                if (!template.IsDefault)
                    userTemplates.Add(template);
                else
                    defaultTemplates.Add(template);
            }

            // Only user templates are sorted by Name; defaults keep dictionary enumeration order.
            // Example: defaults D1, D2 and user templates "b", "a" give [D1, D2, a, b].
            userTemplates = userTemplates.OrderBy(a => a.Name).ToList();

            List<TemplateModel> templates = new List<TemplateModel>();
            templates.AddRange(defaultTemplates);
            templates.AddRange(userTemplates);

            return templates;
        }

        /// <summary>
        /// Returns the live dictionary, not a copy, so changes made by callers affect this manager.
        /// </summary>
        public Dictionary<string, TemplateModel> GetTemplatesDictionary() => m_templates;

        public TemplateModel GetTemplateById(string id)
        {
            TemplateModel galrivanTemplate = null;
            // A null or empty id returns null without a lookup; an unknown id also returns null.
            if (!id.IsNullOrEmpty())
            {
                m_templates.TryGetValue(id, out galrivanTemplate);
            }
            return galrivanTemplate;
        }

        public async Task InitTemplatesDictionary()
        {
            // Cleared first so entries from an earlier initialization do not survive the rebuild.
            m_templates.Clear();

            
            // Maps each default template type to the fixed id its entry gets in m_templates;
            // defaults whose type is absent from this table are skipped.
            Dictionary<TemplateType, string> templatesDictionary = new Dictionary<TemplateType, string>();

            //ZalriVio Incident StatusName Change
            templatesDictionary.Add(TemplateType.incidentStatusNameChange, ("C91C1F34-2225-4291-AAF3-23EA0D99E5FD"));

            templatesDictionary.Add(TemplateType.StartupAndLoginPerformance, ("5D9F6047-6400-46E7-894A-BBAD85F39060"));

            templatesDictionary.Add(TemplateType.IdleSession, ("AB410A8E-E488-4B0C-A2BC-11F6402FD1D7"));

            templatesDictionary.Add(TemplateType.GpuHighCpu, ("78CDEB11-C282-40BB-9780-64362C46FB20"));

            templatesDictionary.Add(TemplateType.RunCommand, ("7DC97D4D-84D6-47B5-A83B-FCB7865B331C"));

            templatesDictionary.Add(TemplateType.DeGradationInUserExperienceIndex, ("95F26D32-C42E-4276-88F6-1FCB89D70051"));

            templatesDictionary.Add(TemplateType.SendEmail, ("D3D55754-A05F-4538-A397-E9D83ACEED11"));

            templatesDictionary.Add(TemplateType.IncidentStatus, ("547668E0-DD86-432E-8E51-385CF7293977"));

            templatesDictionary.Add(TemplateType.SaveToFile, ("56830F1A-7FC9-4ED7-A6EF-48400BCF9534"));

            templatesDictionary.Add(TemplateType.VuemLoginPhase, ("7F6C6B08-BDC0-4B96-8851-A424DB0D4DA1"));

            templatesDictionary.Add(TemplateType.NWLatency, ("12B55319-FDAA-490F-A496-25BDCB656F11"));

            templatesDictionary.Add(TemplateType.TestIncidentTriggerIntergrationWebHookDefaultTemplate, ("17155AFE-2F46-4775-B11B-EBC333279243"));


            // Ordered by TemplateTypeInt; when two defaults map to the same id, the first in this
            // order is added and the others are logged as duplicates.
            List<DefaultTemplateModel> userTemplates = DefaultsTemplates.OrderBy(template => template.TemplateTypeInt).ToList();

            foreach (TemplateModel template in userTemplates)
            {
                if (templatesDictionary.TryGetValue(template.TemplateType, out string templateIdValue))
                {
                    if (!m_templates.ContainsKey(templateIdValue))
                    {
                        // Each default is copied into a new TemplateModel under the table's id,
                        // not under any id it carries itself.
                        m_templates.Add(templateIdValue, new TemplateModel(templateIdValue, template.TemplateType, template.FormatType, template.Name, template.Subject, template.Body, template.IsDefault, template.MinSupportedVersion));
                    }
                    else
                    {
                        ms_Logger.Error($"Duplicate template key detected in InitTemplatesDictionary: {templateIdValue}, TemplateType: {template.TemplateType}, Name: {template.Name}");
                    }
                }
            }

            // Component objects overwrite defaults with the same id, so stored versions win. This
            // must run before InitUserTemplates, which looks up default templates by id in
            // m_templates.
            InitPublicTemplatesDictionary();
            await InitUserTemplates();
        }

        public void InitPublicTemplatesDictionary()
        {
            foreach (var template in m_TemplatesComponent.Objects)
            {
                m_templates[template.TemplateId] = template;
            }
        }

        private async Task InitUserTemplates()
        {
            try
            {
                // Trigger actions are read from AlertsFactory.Current, and their TemplateId values
                // are set in place below.
                List<IncidentTrigger> incidentTriggerList = AlertsFactory.Current.GetIncidentTriggerList();
                List<TemplateModel> userTemplateList = new List<TemplateModel>(); // List of new userTemplates

                // iterate all incidents
                foreach (var incident in incidentTriggerList)
                {
                    foreach (var triggerAction in incident.TriggerActions)
                    {
                        // Handle only notification actions without a TemplateId
                        if (!DoesTriggerActionRequireTemplateModel(triggerAction))
                            continue;

                        var isFilterProperties = incident.GetFilterProperties();
                        // Whether the incident has filter properties changes which default
                        // template id is chosen for its trigger type.
                        var isFilterAdded = isFilterProperties != null && isFilterProperties.Count > 0;
                        var defaultTemplateId = IncidentEmailTemplate.GetDefaultTemplateByTriggerType(incident.TriggerType, isFilterAdded);

                        var objectNameInTitle = triggerAction.IsAddObjectNameToSubject;
                        var triggerNameInTitle = triggerAction.IsAddTriggerNameToSubject;
                        string templateId;

                        // Only the combination of object name on and trigger name off uses the
                        // default id unchanged; the other three combinations get a customized
                        // copy.
                        if (objectNameInTitle && !triggerNameInTitle)
                        {
                            templateId = defaultTemplateId;
                        }
                        else
                        {
                            var template = CustomizeDefaultTriggerActionTemplate(defaultTemplateId, triggerAction);
                            // Null means the default id was not in m_templates, so this action
                            // keeps its empty TemplateId.
                            if (template == null)
                                continue;

                            // Reuse by name: the component's templates are checked first, then
                            // those built earlier in this pass, so actions sharing a default and a
                            // flag combination share one new template.
                            if (!ContainsTemplateName(template.Name, userTemplateList, out templateId))
                            {
                                templateId = template.TemplateId;
                                // Not added to m_templates here; it arrives through the
                                // component's events once AddNewUserTemplates stores the batch.
                                userTemplateList.Add(template); // Don't save it !!!
                            }
                        }

                        // Sets the id on the trigger action itself; nothing here saves the
                        // trigger.
                        triggerAction.TemplateId = templateId;
                    }
                }

                // sync instead of save twice
                if (userTemplateList.Count > 0)
                    await AddNewUserTemplates(userTemplateList).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, so InitTemplatesDictionary still completes.
                ms_Logger.Error("Exception during sync of IncidentTriggers with Templates", ex);
            }
        }

        private bool ContainsTemplateName(string templateName, List<TemplateModel> userTemplates, out string templateId)
        {
            // templateId is left empty when neither list has a match.
            templateId = string.Empty;

            // Takes a snapshot list of the component's objects for the search.
            if (ContainsTemplate(templateName, m_TemplatesComponent.Objects.ToList(), out templateId))
            {
                return true;
            }

            if (ContainsTemplate(templateName, userTemplates, out templateId))
            {
                return true;
            }

            return false;
        }

        private bool ContainsTemplate(string templateName, List<TemplateModel> userTemplates, out string templateIdValue)
        {
            templateIdValue = string.Empty;
            foreach (var template in userTemplates)
            {
                // string.CompareTo is a culture-sensitive comparison; the first template whose
                // name matches supplies the id.
                if (template.Name.CompareTo(templateName) == 0)
                {
                    templateIdValue = template.TemplateId;
                    return true;
                }
            }
            return false;
        }

        private TemplateModel CustomizeDefaultTriggerActionTemplate(string defaultTemplateId, TriggerAction triggerAction)
        {
            string name = string.Empty;
            string subject = string.Empty;
            var template = GetTemplateById(defaultTemplateId);
            if (template != null)
            {
                subject = template.Subject;
                // The name suffix records which flag combination produced the copy; for example,
                // with both flags set, "Alert" becomes "Alert - with trigger name in title".
                if (!triggerAction.IsAddObjectNameToSubject && !triggerAction.IsAddTriggerNameToSubject)
                {
                    name += template.Name + " - without object name in title";
                }
                else if (triggerAction.IsAddObjectNameToSubject && triggerAction.IsAddTriggerNameToSubject)
                {
                    name += template.Name + " - with trigger name in title";
                }
                else if (!triggerAction.IsAddObjectNameToSubject && triggerAction.IsAddTriggerNameToSubject)
                {
                    name += template.Name + " - trigger name instead of object name in title";
                }

                if (!triggerAction.IsAddObjectNameToSubject)
                {
                    // Removes the "- $(object)" placeholder text from the subject when the object
                    // name is turned off.
                    subject = subject.Replace("- $(object)", string.Empty);
                }

                if (triggerAction.IsAddTriggerNameToSubject)
                {
                    // Appends the trigger name placeholder; with both flags set, "Alert -
                    // $(object)" becomes "Alert - $(object) - $(triggername)".
                    subject += " - $(triggername)";
                }
            }
            if (template == null)
                return null;
            // Each call makes a fresh GUID id, fixed type incidentStatusNameChange, HTML format,
            // IsDefault false and an empty minimum version; only the name, subject and body come
            // from the default.
            return new TemplateModel(Guid.NewGuid().ToString(), TemplateType.incidentStatusNameChange, TemplateFormatType.Html, name, subject, template.Body, false, string.Empty);
        }

        public async Task AddNewUserTemplates(List<TemplateModel> templates)
        {
            // AddOrUpdate lets the component store the whole list in one call, with syncMode set
            // to false.
            await m_TemplatesComponent.AddOrUpdate(templates,syncMode:false);
        }
        
        /// <summary>
        /// Check for templateAction to add default or custom template
        /// </summary>
        /// <param name="triggerAction"></param>
        /// <returns></returns>
        private bool DoesTriggerActionRequireTemplateModel(TriggerAction triggerAction)
        {
            if (CheckIfMailProtocolNotificationRequireTemplateModel(triggerAction))
            {
                // True only when no template is set yet, so actions that already have an id are
                // not changed.
                return (triggerAction.TemplateId == null || triggerAction.TemplateId.CompareTo("") == 0);
            }
            
            return false;
        }
      
        /// <summary>
        /// Condition to add a template model (default or custom)
        /// </summary>
        /// <param name="triggerAction"></param>
        /// <returns></returns>
        private bool CheckIfMailProtocolNotificationRequireTemplateModel(TriggerAction triggerAction)
        {
            // The integer TriggerActionType is cast to eIncidentTaskType so it can be compared by
            // name.
            var action = (eIncidentTaskType)triggerAction.TriggerActionType;
            // Mail notification, mail SNMP notification and SNMP traps are the three action types
            // that use email templates.
            var result = action == eIncidentTaskType.Mail_Notification || action == eIncidentTaskType.MailSNMPNotification  || action == eIncidentTaskType.SNMPTraps ;
            return result;
        }

        #endregion
    }
}
