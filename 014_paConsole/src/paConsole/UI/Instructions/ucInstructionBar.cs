/*
 * Builds and maintains an action sidebar of clickable link labels, grouped into expandable
 * category panels, and shows or hides them as the row selection elsewhere in the console changes.
 * Init wires the control to the UI manager, the instruction factory and the shared repository,
 * then builds a hidden-tab pair: an action tab filled from interactive operations, and an empty
 * placeholder tab. Selection events pick the tab and recompute which labels are visible and
 * enabled, and rebuild the recommended-actions panel from the current selection. Factory events
 * add, remove or update script-action labels, and _sbaActionMenuItems maps each instruction or
 * operation id to its label across all of these paths. Clicking a label runs the home toolbar's
 * actions operation; if an action is not yet installed, that operation is parked in
 * _toolBarOperationData and replayed when the repository reports an added item.
 */
using DevComponents.DotNetBar;
using log4net;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Interactive;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.Instructions.SBA;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Store;
using CalnoRix.ZalriVio.Store.Domain;
using CalnoRix.General;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using paConsole.UI.Dialogs;
using paConsole.UI.Operations;

namespace paConsole.UI.Instructions
{
	/// <summary>
	/// User control whose content is built entirely at run time by Init; until Init runs, the
	/// fields below other than the tooltip are null and the event handlers must not fire.
	/// </summary>
	public class ucInstructionBar : UserControl
	{
		// PRIVATE AREA - Fields

		#region private const & readonly fields
		// Controls name
		private const string ExpandablePanelName = "expandablePanel1";
		/// <summary>
		/// Name given to the container panel in InitializeContainerPanel; RemoveSBAFromUI and
		/// AddSBAToUI look the panel up by this name under the action tab page.
		/// </summary>
		private const string ActionsPanelName = "panelX";
		/// <summary>
		/// Name of the action tab page created in InitializeActionTab.
		/// </summary>
		private const string TabControlPanelName = "superTabControlPanel";
		/// <summary>
		/// Category panels are named this prefix plus the category text, e.g.
		/// "subExpandablePanel_Script Actions", so they can be found again by category alone.
		/// </summary>
		private const string SubPanelPrefix = "subExpandablePanel_";

		/// <summary>
		/// Category whose panel GetExternalInteractiveOperation searches for script-action labels.
		/// </summary>
		private const string ScriptCategory = "Script Actions";

		/// <summary>
		/// Compared with the instruction's AtomicEntity in the SBA added, removed and updated
		/// handlers to decide on a second add or remove call.
		/// </summary>
		private const long AtomicProcessEntity = 256L;

		// Layout
		private const int PanelTitleHeight = 36;
		#endregion private const & readonly fields

		private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().
			DeclaringType);

		/// <summary>
		/// Source of the actions UI manager and of the engine whose shared repository is watched;
		/// set once in Init.
		/// </summary>
		private ZalriVioUIManager _uiManager;

		/// <summary>
		/// Raises the selection events that drive tab choice and label visibility.
		/// </summary>
		private ActionsUIManager _actionsUIManager;

		/// <summary>
		/// Host view whose home toolbar operations are invoked when a label is clicked.
		/// </summary>
		private ucMainView _ucMainView;

		/// <summary>
		/// Tab holding the action panels; created in Init before InitializeActionTab, which
		/// attaches its page to it.
		/// </summary>
		private SuperTabItem _tabItemActionButtons;

		/// <summary>
		/// Id-to-label map shared by AddSBAToUI, RemoveSBAFromUI, CreateCategoryTreeControl and the
		/// image-disposal handler; an id appears at most once because Dictionary.Add rejects
		/// duplicates.
		/// </summary>
		private Dictionary<string, LinkLabel> _sbaActionMenuItems;

		/// <summary>
		/// Placeholder tab shown when no rows are selected or when choosing the action tab fails.
		/// </summary>
		private SuperTabItem _emptyTabSelectedPC;

		/// <summary>
		/// All operations gathered across entity types during Init, with duplicate ids dropped;
		/// feeds the category tree.
		/// </summary>
		private InteractiveOperationCollection _Operations;

		/// <summary>
		/// Container panel of the action tab, holding the recommended, general and category panels;
		/// assigned at the end of InitializeActionTab and read on every selection change.
		/// </summary>
		private PanelEx _consoleInstructionsContainer;

		/// <summary>
		/// Looks up SBA versions and their allowed entities when classifying and clicking actions.
		/// </summary>
		private EngineViewDataProvider _engineViewDataProvider;

		/// <summary>
		/// Operations available for the current selection, keyed by id; null until the first
		/// SelectedCellReplaced event, and rebuilt from scratch on each one by
		/// SetActionBarVisibility.
		/// </summary>
		private Dictionary<string, InteractiveOperation> _interactiveOperations;

		/// <summary>
		/// Provides the not-installed prompt, the SBA dialog and per-operation images and tooltips.
		/// </summary>
		private CommonSBAOperations _commonSBAOperations;

		/// <summary>
		/// Using during call SBA dialog. It's contains all information about last pressed
		/// and not allowed to run button
		/// so after successfully SBA execution we can reRun it again.
		/// </summary>
		private ToolBarOperationData<eToolBarHomeOperations> _toolBarOperationData;

		/// <summary>
		/// One tooltip component shared by every label; GetControlActions sets each label's text on
		/// it.
		/// </summary>
		private ToolTip _toolTip;

		#region Constructors

		public ucInstructionBar()
		{
			#region Controls

			this.InitializeComponent();
			// Tabs are hidden by the designer code, so the visible page changes only when code
			// sets SelectedTab.
			superTabControl1.TabStrip.AutoSelectAttachedControl = false;
			_toolTip = new ToolTip();

			#endregion Controls
		}

		#endregion Constructors

		#region Public Methods

		/// <summary>
		/// Must be called once before the control is used: it creates the shared state, builds both
		/// tabs and only then subscribes to the factory and repository events, so their handlers
		/// always find the action panels in place.
		/// </summary>
		public void Init(ZalriVioUIManager uiManager, ucMainView ucMainView)
		{
			_ucMainView = ucMainView;
			_uiManager = uiManager;
			// Both selection events are subscribed before the tabs exist; they depend on
			// _consoleInstructionsContainer, which InitializeActionTab sets a few lines below.
			_actionsUIManager = uiManager.ActionsUIManager;
			this._actionsUIManager.SelectedRowsChanged +=
				new EventHandler<paSelectedRowsChangedEventArgs>(this.actionsUIManager_SelectedRowsChanged);
			this._actionsUIManager.SelectedCellReplaced
				+= new EventHandler<paSelectedRowsChangedEventArgs>(_actionsUIManager_SelectedCellReplaced);
			// The tab item must exist before InitializeActionTab, which attaches its page to this
			// object.
			_tabItemActionButtons = new SuperTabItem();
			_sbaActionMenuItems = new Dictionary<string, LinkLabel>();
			_Operations = new InteractiveOperationCollection();
			_engineViewDataProvider = new EngineViewDataProvider();
			_commonSBAOperations = new CommonSBAOperations();
			// Layout is suspended while dozens of panels and labels are added; ResumeLayout(false)
			// afterwards restores layout without forcing an immediate pass.
			superTabControl1.SuspendLayout();
			SuspendLayout();
			InitializeActionTab();
			// Created after the action tab, so it becomes the second tab in the control.
			_emptyTabSelectedPC = CreateEmptyTab();
			superTabControl1.ResumeLayout(false);
			ResumeLayout(false);

			// The three SBA events keep the script-action labels in step with instructions added,
			// removed or changed after start-up.
			InstructionFactory.CreateFactory().SBAInstructionAdded += ucInstructionBar_SBAInstructionAdded;
			InstructionFactory.CreateFactory().SBAInstructionRemoved += ucInstructionBar_SBAInstructionRemoved;
			InstructionFactory.CreateFactory().SBAInstructionUpdated += ucInstructionBar_SBAInstructionUpdated;

			(InstructionFactory.CreateFactory().ImageProvider as InstructionImageProvider).BeforeImageDisposed +=
				ucInstructionBar_Disposed;

			// Lets a parked toolbar operation be replayed once the repository reports a newly
			// added item.
			_uiManager.Engine.ZalriVioStore.SharedRepository.RepositoryChanged +=
				SharedRepository_RepositoryChanged;
		}

		/// <summary>
		/// Fires when the selected cell is replaced; this is the only path that rebuilds
		/// _interactiveOperations and refreshes label visibility.
		/// </summary>
		private void _actionsUIManager_SelectedCellReplaced(object sender,
			paSelectedRowsChangedEventArgs e)
		{
			// When the helper returns true the handler stops here, so the body runs only on the
			// call for which it returns false; every event handler in this control starts with
			// this guard.
			if (sxGeneralHelper.QueueSafeInvoke(this, sender, e))
			{
				return;
			}
			SetActionBarVisibility(e);
		}

		/// <summary>
		/// Completes the install flow started in executeInstructionClickHandler_Click.
		/// </summary>
		private void SharedRepository_RepositoryChanged(object sender, SBARepositoryEventsArgs e)
		{
			if (sxGeneralHelper.QueueSafeInvoke(this, sender, e))
			{
				return;
			}
			// Only an added item replays the parked operation; other change types leave it
			// waiting, and without a parked operation nothing happens.
			if (_toolBarOperationData != null && e.ChangeType == ListChangedType.ItemAdded)
			{
				// Close the management dialog first, then run the original click's operation, then
				// clear the field so a later repository change does not run it a second time.
				_commonSBAOperations.CloseSBAManagementDialog();
				_toolBarOperationData.Invoke();
				_toolBarOperationData = null;
			}
		}

		/// <summary>
		/// Handles the image provider's before-dispose event: the label for that instruction drops
		/// its image so it no longer refers to the image being disposed.
		/// </summary>
		private void ucInstructionBar_Disposed(object sender, BeforeImagewDisposedEventArgs e)
		{
			// Same guard as the other handlers: the body runs only when the helper returns false.
			if (sxGeneralHelper.QueueSafeInvoke(this, sender, e))
			{
				return;
			}

			try
			{
				superTabControl1.SuspendLayout();
				SuspendLayout();

				LinkLabel menuItem;
				// Ids without a label, such as ones already removed, are ignored.
				if (_sbaActionMenuItems.TryGetValue(e.InstructionId, out menuItem))
				{
					menuItem.Image = null;
				}
			}
			catch (Exception ex)
			{
				// Errors are logged and swallowed; the finally block always resumes layout.
				Log.ErrorFormat("Error occurred Before Image Disposed.\r\n{0}",
					sxEventLog.GetExceptionDescription((ex), true));
			}
			finally
			{
				superTabControl1.ResumeLayout(false);
				this.ResumeLayout(false);
			}
		}

		/// <summary>
		/// Refreshes a changed instruction by removing its label and adding a new one built from
		/// the current info, so title, category, tag and image are taken afresh.
		/// </summary>
		private void ucInstructionBar_SBAInstructionUpdated(object sender,
			SBAInstructionEventArgs e)
		{
			if (sxGeneralHelper.QueueSafeInvoke(this, sender, e))
			{
				return;
			}

			try
			{
				// The loop runs once per recognised entity type; when none are recognised it never
				// runs and the label is left as it was.
				var entityType = GetAllowedEntityTypes(e.Info.AllowedEntityTypes);
				try
				{
					foreach (var item in entityType)
					{
						// Remove must come before add: AddSBAToUI skips any id already in
						// _sbaActionMenuItems, so without removing first the old label would stay.
						RemoveSBAFromUI(e);

						// Add new created SBA
						AddSBAToUI(e);

						// A repeated remove-then-add for the same id ends with one fresh label,
						// since each method checks the map first.
						if (e.Info.AtomicEntity == AtomicProcessEntity && e.Info.IsSBA
							&& e.Info.ExecutionContext != SBASecurityContext.None)
						{
							// Delete information about old SBA
							RemoveSBAFromUI(e);

							// Add new created SBA
							AddSBAToUI(e);
						}
					}
				}
				catch (Exception ex)
				{
					// Errors from the remove and add calls are caught here; the outer catch only
					// sees failures from reading e.Info and building the type list.
					Log.ErrorFormat("Error occurred while SBA Instruction Added.\r\n{0}",
						sxEventLog.GetExceptionDescription((ex), true));
				}
			}
			catch (Exception ex)
			{
				Log.ErrorFormat("Error occurred while SBA Update.\r\n{0}",
					sxEventLog.GetExceptionDescription((ex), true));
			}
		}

		/// <summary>
		/// Removes the label of a deleted instruction, but only when at least one of its allowed
		/// entity types is recognised by GetAllowedEntityTypes.
		/// </summary>
		private void ucInstructionBar_SBAInstructionRemoved(object sender,
			SBAInstructionEventArgs e)
		{
			if (sxGeneralHelper.QueueSafeInvoke(this, sender, e))
			{
				return;
			}

			try
			{
				// For an instruction whose types include none of the six recognised ones, the list
				// is empty and no removal happens.
				var entityType = GetAllowedEntityTypes(e.Info.AllowedEntityTypes);
				foreach (var item in entityType)
				{
					// Delete information about deleted SBA
					RemoveSBAFromUI(e);

					if (e.Info.AtomicEntity == AtomicProcessEntity && e.Info.IsSBA
						&& e.Info.ExecutionContext != SBASecurityContext.None)
					{
						// Delete information about deleted SBA
						RemoveSBAFromUI(e);
					}
				}
			}
			catch (Exception ex)
			{
				Log.ErrorFormat("Error occurred while SBA Instruction Removed.\r\n{0}",
					sxEventLog.GetExceptionDescription((ex), true));
			}
		}

		/// <summary>
		/// Reverses AddSBAToUI: finds the label by id, takes it out of its category panel, shrinks
		/// the panel by the label's height and drops the panel once it holds no labels. Exceptions
		/// are logged and swallowed.
		/// </summary>
		private void RemoveSBAFromUI(SBAInstructionEventArgs e)
		{
			try
			{
				LinkLabel menuItem;

				// Ids with no label are a no-op.
				if (_sbaActionMenuItems.TryGetValue(e.Info.ID, out menuItem))
				{
					superTabControl1.SuspendLayout();
					SuspendLayout();

					var tabControl = _tabItemActionButtons.AttachedControl as SuperTabControlPanel;

					if (tabControl != null)
					{
						var panel = tabControl.Controls[ActionsPanelName] as PanelEx;

						if (panel != null)
						{
							// Only direct children of the container panel are searched, matching
							// where AddSBAToUI puts category panels.
							var exPanel = panel.Controls.Find(SubPanelPrefix + (e.Info.Category), false);

							ExpandablePanel subPanel = null;
							// With no category panel for this category the map entry is still
							// dropped, so a later add can create the label again.
							if (exPanel.Length <= 0)
							{
								_sbaActionMenuItems.Remove(e.Info.ID);
								return;
							}

							// If the named control is not an ExpandablePanel, neither the label
							// nor the map entry is removed.
							subPanel = panel.Controls[SubPanelPrefix + (e.Info.Category)] as ExpandablePanel;

							if (subPanel != null)
							{
								// AddSBAToUI grew the panel by the label's 30px height, so
								// shrinking by the same amount returns it to the earlier size,
								// e.g. from 70 back to 40.
								subPanel.Controls.Remove(menuItem);
								// Remove 30px height
								subPanel.Size = new Size(subPanel.Size.Width,
									subPanel.Size.Height - menuItem.Height);
								// If subpanel don't contain menuItems
								if (subPanel.Controls.Count <= 1)
								{
									// remove subpanel
									panel.Controls.Remove(subPanel);
								}

								// Cleared only after a successful removal, so a failure partway
								// leaves the id mapped.
								_sbaActionMenuItems.Remove(e.Info.ID);
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				Log.ErrorFormat("Unexpected error occurred during try to remove SBA Instruction.\r\n{0}",
					sxEventLog.GetExceptionDescription((ex), true));
			}
			finally
			{
				superTabControl1.ResumeLayout(false);
				this.ResumeLayout(false);
			}
		}

		/// <summary>
		/// Adds a label for a new instruction under its category panel; like the other SBA handlers
		/// it does nothing unless one of the instruction's allowed types is recognised.
		/// </summary>
		private void ucInstructionBar_SBAInstructionAdded(object sender,
			SBAInstructionEventArgs e)
		{
			if (sxGeneralHelper.QueueSafeInvoke(this, sender, e))
			{
				return;
			}

			try
			{
				var entityType = GetAllowedEntityTypes(e.Info.AllowedEntityTypes);
				foreach (var item in entityType)
				{
					// AddSBAToUI ignores ids already mapped, so repeated passes through this loop
					// still leave exactly one label per id.
					AddSBAToUI(e);

					if (e.Info.AtomicEntity == AtomicProcessEntity && e.Info.IsSBA
						&& e.Info.ExecutionContext != SBASecurityContext.None)
					{
						AddSBAToUI(e);
					}
				}
			}
			catch (Exception ex)
			{
				Log.ErrorFormat("Error occurred while SBA Instruction Added.\r\n{0}",
					sxEventLog.GetExceptionDescription((ex), true));
			}
		}

		/// <summary>
		/// Adds one label for the instruction, creating its category panel on first use. There is
		/// no catch here: exceptions reach the calling handler's catch, while the finally still
		/// resumes layout.
		/// </summary>
		private void AddSBAToUI(SBAInstructionEventArgs e)
		{
			try
			{
				LinkLabel menuItem;

				// An id already in the map is a no-op, which keeps one label per instruction.
				if (!_sbaActionMenuItems.TryGetValue(e.Info.ID, out menuItem))
				{
					superTabControl1.SuspendLayout();
					SuspendLayout();

					var tabControl = _tabItemActionButtons.AttachedControl as SuperTabControlPanel;

					if (tabControl != null)
					{
						var panel = tabControl.Controls[ActionsPanelName] as PanelEx;

						if (panel != null)
						{
							// A category panel is created the first time a category is seen, and
							// reused by name after that.
							var exPanel = panel.Controls.Find(SubPanelPrefix + (e.Info.Category), false);

							ExpandablePanel subPanel = null;
							if (exPanel.Length <= 0)
							{
								subPanel = new ExpandablePanel();
								subPanel.Dock = DockStyle.Top;
								subPanel.CanvasColor = SystemColors.Control;
								subPanel.ColorSchemeStyle = eDotNetBarStyle.StyleManagerControlled;
								subPanel.ExpandOnTitleClick = true;
								subPanel.Location = new Point(6, PanelTitleHeight);
								subPanel.Name = SubPanelPrefix + (e.Info.Category);
								// A new category panel starts 12px narrower than the container and
								// 40px high; each label then adds 30px.
								subPanel.Size = new Size((panel.Size.Width - 12), 40);
								subPanel.Style.Alignment = StringAlignment.Center;
								subPanel.Style.BackColor1.Color = Color.White;
								subPanel.Style.BackColor2.Color = Color.White;
								subPanel.Style.Border = eBorderType.SingleLine;
								subPanel.Style.BorderColor.ColorSchemePart =
									eColorSchemePart.BarDockedBorder;
								subPanel.Style.ForeColor.ColorSchemePart =
									eColorSchemePart.ItemText;
								subPanel.Style.GradientAngle = 90;
								subPanel.TabIndex = 3;
								subPanel.TitleStyle.Alignment = StringAlignment.Near;
								subPanel.TitleStyle.BackColor1.Color = Color.White;
								subPanel.TitleStyle.BackColor2.Color = Color.White;
								subPanel.TitleStyle.Border = eBorderType.RaisedInner;
								subPanel.TitleStyle.BorderColor.ColorSchemePart =
									eColorSchemePart.PanelBorder;
								subPanel.TitleStyle.ForeColor.ColorSchemePart =
									eColorSchemePart.PanelText;
								subPanel.TitleStyle.GradientAngle = 90;
								subPanel.TitleText = e.Info.Category;

								panel.Controls.Add(subPanel);
								// Bringing the panel and then its title to the front keeps the
								// title above the docked labels.
								subPanel.BringToFront();
								subPanel.TitlePanel.BringToFront();
							}
							else
							{
								subPanel = panel.Controls[SubPanelPrefix + (e.Info.Category)] as
									ExpandablePanel;
							}

							if (subPanel != null)
							{
								// Uses SortedLinkLabel so GetExternalInteractiveOperation, which
								// only picks up this type, can later move the label into the
								// recommended lists.
								menuItem = new SortedLinkLabel();
								menuItem.Enabled = true;
								menuItem.Name = "menuItem_" + (e.Info.Title);
								menuItem.Size = new Size(200, 22);
								menuItem.Location = new Point(6, PanelTitleHeight);
								menuItem.Text = e.Info.Title;
								menuItem.TextAlign = ContentAlignment.MiddleLeft;
								menuItem.LinkColor = Color.FromArgb(51, 72, 91);
								menuItem.ActiveLinkColor = Color.FromArgb(0, 0, 255);
								menuItem.Visible = true;
								menuItem.ImageAlign = ContentAlignment.MiddleLeft;
								// SBA definition
								menuItem.Tag = e.Info;
								menuItem.Padding = new Padding(20, 0, 0, 0);
								menuItem.LinkBehavior = LinkBehavior.HoverUnderline;
								menuItem.Image = InstructionFactory.CreateFactory().ImageProvider.
									GetAnyImage(0, e.Info.ID);
								menuItem.Click += new EventHandler(
									executeInstructionClickHandler_Click);
								// Height is forced to 30 after the initial 22px size; the panel
								// grows by this final height, e.g. 40 to 70 for the first label
								// and 70 to 100 for the second.
								menuItem.Height = 30;
								menuItem.BackColor = Color.Transparent;
								subPanel.Controls.Add(menuItem);
								menuItem.Dock = DockStyle.Top;
								menuItem.BringToFront();
								subPanel.Size = new Size(subPanel.Size.Width,
									subPanel.Size.Height + (menuItem.Height));
								// Added to the map only after the label is placed, so a failure
								// before this point leaves the id unmapped and a later add can
								// retry.
								_sbaActionMenuItems.Add(e.Info.ID, menuItem);
							}
						}
					}
				}
			}
			finally
			{
				superTabControl1.ResumeLayout(false);
				this.ResumeLayout(false);
			}
		}

		#endregion Public Methods

		#region Private Methods

		/// <summary>
		/// Sorts the script-action labels for the current selection into recommended and offline
		/// lists for the recommended panel, and refills the script panel in a fixed bucket order.
		/// Both out lists are always created, and stay empty when nothing is selected or no script
		/// panel exists.
		/// </summary>
		private void PrepareInteractiveOperations(paSelectedRowsChangedEventArgs e,
			out List<SortedLinkLabel> pcMachineActions, out List<SortedLinkLabel> offlactions)
		{
			pcMachineActions = new List<SortedLinkLabel>();
			offlactions = new List<SortedLinkLabel>();
			// nothing was selected - do not proceed
			if ((e.SelectedRows.Count < 1) ||
				(!GetExternalInteractiveOperation(e, out var controlCollection,
					out var sortedDictionary)))
			{
				return;
			}

			// Labels are split four ways besides the recommended ones: enabled or disabled (not
			// yet downloaded), and by whether the SBA's execution context equals the selected
			// entity type or it merely may be invoked from it.
			var enabledPcActions = new List<SortedLinkLabel>();
			var enabledOtherActions = new List<SortedLinkLabel>();
			var disabledPcActions = new List<SortedLinkLabel>();
			var disabledOtherActions = new List<SortedLinkLabel>();
			// Non-null only for a single-row selection with potential actions; with several rows
			// no action counts as recommended.
			var recommendedActionList = GetRecommendedActions(e);
			// The first selected row alone decides the entity type used for matching.
			var selectedEntityType =
				ZalriVioSchema.EntityTypeToAssociatedEntityType(
					e.SelectedRows.First().CachedRecord.EntityType);
			foreach (var menuItem in sortedDictionary)
			{
				var versionId = menuItem.Key;
				var version = _engineViewDataProvider.GetSBAVersionById(versionId);

				// Labels whose version is missing or may not be used are not added back below, so
				// they leave the script panel, since GetExternalInteractiveOperation already
				// removed them.
				if (version != null && version.MayBeUsed)
				{
					// A version not yet downloaded is placed in the disabled or offline list
					// instead of an enabled one.
					var isPendingForDownload = version.IsDownloaded == false;
					var downloadCount =
						version.SBADescriptor?.ShareDescriptor != null
						? version.SBADescriptor.ShareDescriptor.DownloadCount
						: 0;

					menuItem.Value.DownloadCount = downloadCount;

					// Recommended ids go only to the two returned lists and skip the entity
					// checks; e.g. a single-row selection with a potential action for version "v1"
					// puts v1's label in pcMachineActions if downloaded, otherwise in offlactions.
					if (recommendedActionList != null
						&& recommendedActionList.Contains(versionId))
					{
						if (isPendingForDownload)
							offlactions.Add(menuItem.Value);
						else
							pcMachineActions.Add(menuItem.Value);
					}
					else
					{
						EntityTypeSet allowedEntities;
						eEntityType executionContext;
						if (_engineViewDataProvider.GetAllowedEntities(version.SBADescriptor,
							out allowedEntities, out executionContext))
						{
							// Exact match of execution context goes to the PC lists; otherwise the
							// label is kept only if the selected type is allowed or can invoke
							// that context. Labels failing both checks, or whose allowed entities
							// cannot be read, are dropped.
							if (executionContext == selectedEntityType)
							{
								if (isPendingForDownload)
									disabledPcActions.Add(menuItem.Value);
								else
									enabledPcActions.Add(menuItem.Value);
							}
							else if (allowedEntities.Contains(selectedEntityType)
								||
								_engineViewDataProvider.CheckIfEntityCanInvoke(selectedEntityType,
									executionContext))
							{
								if (isPendingForDownload)
									disabledOtherActions.Add(menuItem.Value);
								else
									enabledOtherActions.Add(menuItem.Value);
							}
						}
					}
				}
			}

			// Each list is sorted on its own, relying on SortedLinkLabel's ordering, before being
			// appended.
			disabledOtherActions.Sort();
			disabledPcActions.Sort();

			offlactions.Sort();
			enabledOtherActions.Sort();
			enabledPcActions.Sort();
			pcMachineActions.Sort();

			// Labels are appended bucket by bucket in this order: disabled-other, disabled-PC,
			// offline, enabled-other, enabled-PC, recommended. The recommended and offline labels
			// return to the script panel as well as being handed back for the recommended panel.
			controlCollection.AddRange(disabledOtherActions.ToArray());
			controlCollection.AddRange(disabledPcActions.ToArray());

			controlCollection.AddRange(offlactions.ToArray());
			controlCollection.AddRange(enabledOtherActions.ToArray());

			controlCollection.AddRange(enabledPcActions.ToArray());
			controlCollection.AddRange(pcMachineActions.ToArray());
		}

		/// <summary>
		/// Returns a lazily evaluated sequence of the SBA ids targeted by the selection's potential
		/// actions, or null unless exactly one row is selected.
		/// </summary>
		private IEnumerable<string> GetRecommendedActions(paSelectedRowsChangedEventArgs e)
		{
			if (e.SelectedRows.Count == 1 && e.PotentialActions != null)
			{
				var recommendedActionList = e.PotentialActions.Select(a => a.To.SBAId);
				return recommendedActionList;
			}

			return null;
		}

		/// <summary>
		/// Detaches from the Script Actions panel every SortedLinkLabel whose SBA id is among the
		/// current _interactiveOperations, returning them keyed by id together with the panel's
		/// control collection so the caller can put them back. Returns false when that panel is
		/// missing, in which case nothing is moved.
		/// </summary>
		private bool GetExternalInteractiveOperation(paSelectedRowsChangedEventArgs e,
			out ControlCollection controlCollection,
			out Dictionary<string, SortedLinkLabel> pcMachineActions)
		{
			controlCollection = null;
			pcMachineActions = new Dictionary<string, SortedLinkLabel>();

			// Reads _consoleInstructionsContainer and _interactiveOperations, so Init and
			// SetActionBarVisibility's map rebuild must both run first.
			var expandablePanel = this._consoleInstructionsContainer.Controls[
				SubPanelPrefix + ScriptCategory] as
				ExpandablePanel;
			if (expandablePanel == null) return false;

			controlCollection = expandablePanel.Controls;

			if (controlCollection == null) return false;

			// The collection is copied to an array because labels are removed from it while
			// looping.
			var controls = new Control[controlCollection.Count];
			controlCollection.CopyTo(controls, 0);
			foreach (Control control in controls)
			{
				var menuItem = control as SortedLinkLabel;
				if (menuItem == null) continue;

				var instrInfo = menuItem.Tag as InstructionInfo;

				// The id comes from an InstructionInfo tag, or from an InteractiveOperation tag's
				// id, and only when the tag is an SBA; any other tag yields an empty id and the
				// label stays in place.
				var iD = instrInfo != null ? (instrInfo.IsSBA ? instrInfo.ID : String.Empty) :
					((menuItem.Tag) as InteractiveOperation != null &&
					 ((InteractiveOperation)menuItem.Tag).IsSBA
						 ? ((InteractiveOperation)menuItem.Tag).oOperationId.ToString()
						 : String.Empty);
				if (iD.IsNullOrEmpty() || !_interactiveOperations.ContainsKey(iD))
				{
					continue;
				}

				// Dictionary.Add throws if two labels share an id; the exception reaches
				// SetActionBarVisibility's catch.
				pcMachineActions.Add(iD, menuItem);
				controlCollection.Remove(control);
			}

			return true;
		}

		/// <summary>
		/// Casts each raw value to eEntityType and keeps only the six types in the switch, in input
		/// order and with duplicates kept. For example [Machine, Process, Machine, Hosts] yields
		/// three entries, so the SBA handlers loop three times.
		/// </summary>
		private static List<eEntityType> GetAllowedEntityTypes(IEnumerable<ulong> allowedEntityTypes)
		{
			var entityTypes = new List<eEntityType>();
			foreach (var value in allowedEntityTypes)
			{
				var entityType = (eEntityType)value;
				switch (entityType)
				{
					case eEntityType.Folder:
					case eEntityType.Machine:
					case eEntityType.Session:
					case eEntityType.Process:
					case eEntityType.Account:
					case eEntityType.ProcessGroup:
						entityTypes.Add(entityType);
						break;
				}
			}

			return entityTypes;
		}

		/// <summary>
		/// Builds the placeholder tab with a centered grey "No objects selected" label, adds it to
		/// superTabControl1 and returns it for SelectActionTab.
		/// </summary>
		private SuperTabItem CreateEmptyTab()
		{
			var tabItem = new SuperTabItem();
			var tabPanel = new SuperTabControlPanel();
			var panel = new PanelEx();
			var lblText = new LabelX();

			tabItem.AttachedControl = tabPanel;
			tabItem.GlobalItem = false;
			tabItem.Name = "emptyTab";
			tabItem.Text = "emptyTab";
			superTabControl1.Controls.Add(tabPanel);
			superTabControl1.Tabs.Add(tabItem);

			tabPanel.Controls.Add(panel);
			tabPanel.Dock = DockStyle.Fill;
			tabPanel.Location = new Point(0, 25);
			tabPanel.Name = "emptySuperTabControlPanel";
			tabPanel.Size = new Size(602, 407);
			tabPanel.TabIndex = 0;
			tabPanel.TabItem = tabItem;

			panel.CanvasColor = SystemColors.Control;
			panel.ColorSchemeStyle = eDotNetBarStyle.StyleManagerControlled;
			panel.Dock = DockStyle.Fill;
			panel.Location = new Point(0, 0);
			panel.Name = "computersConsolePanel";
			panel.Size = new Size(200, 75);
			panel.Style.Alignment = StringAlignment.Center;
			panel.Style.BackColor1.Color = Color.White;
			panel.Style.BackColor2.Color = Color.White;
			panel.Style.Border = eBorderType.SingleLine;
			panel.Style.BorderColor.ColorSchemePart = eColorSchemePart.PanelBorder;
			panel.Style.ForeColor.ColorSchemePart = eColorSchemePart.PanelText;
			panel.Style.GradientAngle = 90;
			panel.TabIndex = 0;
			panel.Text = string.Empty;

			lblText.BackColor = Color.Transparent;
			lblText.BackgroundStyle.CornerType = eCornerType.Square;
			lblText.Dock = DockStyle.Fill;
			lblText.Font = new Font("Microsoft Sans Serif", 14.25F, FontStyle.Regular,
				GraphicsUnit.Point, ((byte)(0)));
			lblText.Location = new Point(694, 0);
			lblText.Name = "lblText";
			lblText.PaddingBottom = 3;
			lblText.PaddingLeft = 3;
			lblText.PaddingRight = 3;
			lblText.PaddingTop = 3;
			lblText.Size = new Size(149, 556);
			lblText.TabIndex = 20;
			lblText.Text = "No objects selected";
			lblText.WordWrap = false;
			lblText.ForeColor = SystemColors.ControlDark;
			lblText.TextAlignment = StringAlignment.Center;
			panel.Controls.Add(lblText);

			return tabItem;
		}

		/* Creates tab with action buttons. */

		private void InitializeActionTab()
		{
			var tabPanel = new SuperTabControlPanel();
			var containerPanel = new PanelEx();
			var generalPanel = new ExpandablePanel();
			var recommendedPanel = new ExpandablePanel();
			// Order matters: AddRange puts the recommended panel at index 0 and the general panel
			// at index 1.
			var sectionPanels = new ExpandablePanel[] { recommendedPanel, generalPanel };

			_tabItemActionButtons.AttachedControl = tabPanel;
			_tabItemActionButtons.GlobalItem = false;
			superTabControl1.Controls.Add(tabPanel);
			superTabControl1.Tabs.Add(_tabItemActionButtons);

			tabPanel.Controls.Add(containerPanel);
			tabPanel.Dock = DockStyle.Fill;
			tabPanel.Location = new Point(0, 25);
			tabPanel.Name = TabControlPanelName;
			tabPanel.Size = new Size(602, 407);
			tabPanel.TabIndex = 0;
			tabPanel.TabItem = _tabItemActionButtons;
			tabPanel.AutoScroll = true;

			InitializeContainerPanel(containerPanel, sectionPanels);
			InitializeSectionPanel(containerPanel, recommendedPanel,
				CalnoRix.ZalriVio.Instructions.InstructionCollection.RecommendedActionsCategory);
			InitializeSectionPanel(containerPanel, generalPanel, "General");
			// Category panels are added to the same container after the two section panels.
			FillActionPanels(containerPanel, generalPanel);

			// Each pass moves the panel at index i to the front, which reverses the order: [A, B,
			// C] becomes [A, B, C], then [B, A, C], then [C, B, A]. The count is read once, and
			// the panel at each index is moved exactly once.
			for (int count = containerPanel.Controls.Count, i = 0; i < count; i++)
			{
				var sectionPanel = containerPanel.Controls[i] as ExpandablePanel;
				if (sectionPanel != null)
				{
					sectionPanel.BringToFront();
					// Keeps each title in front of the labels docked inside its panel.
					sectionPanel.TitlePanel.BringToFront();
				}
			}

			// Set last, so the container is published only once it is fully built.
			_consoleInstructionsContainer = containerPanel;
		}

		/// <summary>
		/// Styles the container and adds the section panels; its name must equal ActionsPanelName,
		/// because the SBA add and remove paths look it up by that name.
		/// </summary>
		private void InitializeContainerPanel(PanelEx containerPanel, ExpandablePanel[] sectionPanels)
		{
			containerPanel.AutoScroll = true;
			containerPanel.CanvasColor = SystemColors.Control;
			containerPanel.ColorSchemeStyle = eDotNetBarStyle.StyleManagerControlled;
			containerPanel.Controls.AddRange(sectionPanels);
			containerPanel.Dock = DockStyle.Fill;
			containerPanel.Location = new Point(0, 0);
			containerPanel.Name = ActionsPanelName;
			containerPanel.Size = new Size(200, 75);
			containerPanel.Style.Alignment = StringAlignment.Center;
			containerPanel.Style.BackColor1.Color = Color.White;
			containerPanel.Style.BackColor2.Color = Color.White;
			containerPanel.Style.Border = eBorderType.SingleLine;
			containerPanel.Style.BorderColor.ColorSchemePart = eColorSchemePart.PanelBorder;
			containerPanel.Style.ForeColor.ColorSchemePart = eColorSchemePart.PanelText;
			containerPanel.Style.GradientAngle = 90;
			containerPanel.TabIndex = 0;
			containerPanel.Text = string.Empty;
		}

		/// <summary>
		/// Styles a section panel and sets its title; SetActionBarVisibility finds the recommended
		/// panel by comparing this title with RecommendedActionsCategory.
		/// </summary>
		private void InitializeSectionPanel(PanelEx containerPanel, ExpandablePanel sectionPanel,
			string title)
		{
			sectionPanel.CanvasColor = SystemColors.Control;
			sectionPanel.ColorSchemeStyle = eDotNetBarStyle.StyleManagerControlled;
			sectionPanel.Dock = DockStyle.Top;
			sectionPanel.ExpandOnTitleClick = true;
			sectionPanel.Location = new Point(3, 3);
			// Both section panels get the same name, so they are told apart by title, not by name.
			sectionPanel.Name = ExpandablePanelName;
			// Width comes from the container's current width less 12px, with a starting height of
			// 40.
			sectionPanel.Size = new Size((containerPanel.Size.Width - 12), 40);
			sectionPanel.Style.Alignment = StringAlignment.Center;
			sectionPanel.Style.BackColor1.Color = Color.White;
			sectionPanel.Style.BackColor2.Color = Color.White;
			sectionPanel.Style.Border = eBorderType.SingleLine;
			sectionPanel.Style.BorderColor.ColorSchemePart = eColorSchemePart.BarDockedBorder;
			sectionPanel.Style.ForeColor.ColorSchemePart = eColorSchemePart.ItemText;
			sectionPanel.Style.GradientAngle = 90;
			sectionPanel.TabIndex = 3;
			sectionPanel.TitleStyle.Alignment = StringAlignment.Near;
			sectionPanel.TitleStyle.BackColor1.Color = Color.White;
			sectionPanel.TitleStyle.BackColor2.Color = Color.White;
			sectionPanel.TitleStyle.Border = eBorderType.RaisedInner;
			sectionPanel.TitleStyle.BorderColor.ColorSchemePart = eColorSchemePart.PanelBorder;
			sectionPanel.TitleStyle.ForeColor.ColorSchemePart = eColorSchemePart.PanelText;
			sectionPanel.TitleStyle.GradientAngle = 90;
			sectionPanel.TitleText = title;
		}

		/// <summary>
		/// Only switches tabs; visibility and enabled state are refreshed by the
		/// SelectedCellReplaced handler.
		/// </summary>
		private void actionsUIManager_SelectedRowsChanged(object sender,
			paSelectedRowsChangedEventArgs e)
		{
			if (sxGeneralHelper.QueueSafeInvoke(this, sender, e))
			{
				return;
			}

			SelectActionTab(e);
		}

		/// <summary>
		/// No selected rows shows the placeholder tab, otherwise the action tab; any error falls
		/// back to the placeholder and is logged.
		/// </summary>
		private void SelectActionTab(paSelectedRowsChangedEventArgs e)
		{
			try
			{
				if (e.SelectedRows.Count <= 0)
				{
					superTabControl1.SelectedTab = _emptyTabSelectedPC;
					return;
				}

				superTabControl1.SelectedTab = _tabItemActionButtons;
			}
			catch (Exception ex)
			{
				superTabControl1.SelectedTab = _emptyTabSelectedPC;
				Log.ErrorFormat("Unexpected error occurred while setting action bar.{0}",
					sxEventLog.GetExceptionDescription((ex), true));
			}
		}

		/// <summary>
		/// Builds a state entry for every LinkLabel in a panel, marking it applied when its
		/// operation or instruction id is in _interactiveOperations. Each applied label adds its
		/// height to groupHeigh and one to instructionCount; e.g. starting from 36 with two applied
		/// 30px labels gives 96 and a count of 2.
		/// </summary>
		private List<GetControlElement> GetControlActions(ControlCollection controls,
			ref int groupHeigh, out int instructionCount)
		{
			instructionCount = 0;
			var actionWithStateList = new List<GetControlElement>();
			foreach (var control in controls)
			{
				var action = control as LinkLabel;
				if (action == null) continue;

				var element = new GetControlElement();
				element.control = action;

				// Labels from the category tree carry an InteractiveOperation; labels from
				// AddSBAToUI carry an InstructionInfo.
				var iOperation = action.Tag as InteractiveOperation;

				// potential action
				if (iOperation != null &&
					_interactiveOperations.ContainsKey(iOperation.oOperationId as string))
				{
					groupHeigh += action.Height;
					element.isApplied = true;
					instructionCount++;
					element.is_enabled =
						_interactiveOperations[iOperation.oOperationId as string].bEnabled;
				}
				else
				{
					var instruction = action.Tag as InstructionInfo;

					// action with instruction
					if (instruction != null &&
						_interactiveOperations.TryGetValue(instruction.ID, out iOperation))
					{
						groupHeigh += action.Height;
						element.isApplied = true;
						instructionCount++;
						element.is_enabled = _interactiveOperations[instruction.ID].bEnabled;
					}
					else
					{
						element.isApplied = false;
					}
				}

				// Update icon
				if (iOperation != null)
				{
					Image image;
					String toolTip;

					_commonSBAOperations.GetImageAndToolTip(iOperation, out image, out toolTip);

					action.Image = image;
					// An empty tooltip leaves any earlier tooltip on the label unchanged.
					if (!toolTip.IsNullOrEmpty()) _toolTip.SetToolTip(action, toolTip);
				}

				actionWithStateList.Add(element);
			}

			return actionWithStateList;
		}

		/// <summary>
		/// Refreshes the whole action tab for a new selection: rebuilds the available-operation
		/// map, regroups the script labels, fills the recommended panel, and sizes, shows or hides
		/// each other section. Errors are traced and the panels are left as they were at that
		/// moment.
		/// </summary>
		private void SetActionBarVisibility(paSelectedRowsChangedEventArgs e)
		{
			try
			{
				var actions = e.AvailableOperations;
				// A new map each time, so operations from the previous selection never count as
				// available.
				_interactiveOperations = new Dictionary<string, InteractiveOperation>();
				foreach (InteractiveOperation iOp in actions)
				{
					// Keyed by the id as a string; a later operation with the same id replaces the
					// earlier one.
					this._interactiveOperations[iOp.oOperationId as string] = iOp;
				}

				List<SortedLinkLabel> pcMachineActions, offlactions;
				// Must follow the map rebuild, because it reads _interactiveOperations through
				// GetExternalInteractiveOperation.
				this.PrepareInteractiveOperations(e, out pcMachineActions, out offlactions);

				foreach (var control in this._consoleInstructionsContainer.Controls)
				{
					var panel = control as ExpandablePanel;
					if (panel == null) continue;
					// The recommended section is matched by its title text and rebuilt from the
					// lists just prepared instead of being sized like the others.
					if (panel.TitleText.CompareTo(CalnoRix.ZalriVio.Instructions
							.InstructionCollection.RecommendedActionsCategory) == 0)
					{
						UpdateRecommendedActionsPanel(panel, pcMachineActions, offlactions);
						continue;
					}

					// Height starts at the 36px title and grows by each applied label's height.
					var height = PanelTitleHeight;
					int count;
					var actionWithStateList =
						GetControlActions(panel.Controls, ref height, out count);

					// A section with no applied labels is hidden altogether; otherwise it is
					// resized to fit, labels are shown or hidden one by one, and the title is sent
					// to the back.
					if (count > 0)
					{
						panel.Visible = true;
						panel.Height = height;
						foreach (var la in actionWithStateList) la.SetActionLabelState();
						panel.TitlePanel.SendToBack();
					}
					else
					{
						panel.Visible = false;
					}
				}
			}
			catch (Exception ec)
			{
				sxTrace.WriteEvent(TraceEventType.Error, "Error during set Machine Actions Visibility. {0}", sxDebug.GetRecursiveException(ec));
			}
		}

		/// <summary>
		/// Clears the labels added to the recommended panel on the previous selection, resets it to
		/// title height and adds copies of the given labels. The panel stays visible only if either
		/// list had any.
		/// </summary>
		private void UpdateRecommendedActionsPanel(ExpandablePanel panel,
			List<SortedLinkLabel> pcMachineActions, List<SortedLinkLabel> offlactions)
		{
			var labelsToRemove = new List<Control>();

			foreach (var control in panel.Controls)
			{
				// Removals are collected first because the collection cannot change while it is
				// being enumerated.
				if (control is SortedLinkLabel) labelsToRemove.Add(control as Control);
			}

			foreach (var label in labelsToRemove) panel.Controls.Remove(label);

			// Reset to 36px; each copy added below adds 30px, so two recommended and one offline
			// label give 126px.
			panel.Height = PanelTitleHeight;
			var recommendedActionCount = CreateActionButtons(panel, pcMachineActions);
			var offlineActionCount = CreateActionButtons(panel, offlactions);
			if (recommendedActionCount || offlineActionCount)
			{
				panel.Visible = true;
			}
			else
			{
				panel.Visible = false;
			}
		}

		/// <summary>
		/// Adds a copy of each action to the panel, walking the list from last to first; returns
		/// whether the list had any items, with null counting as empty.
		/// </summary>
		private bool CreateActionButtons(ExpandablePanel panel, List<SortedLinkLabel> actions)
		{
			if (actions != null && actions.Count > 0)
			{
				for (var i = actions.Count - 1; i >= 0; i--)
				{
					AddActionButton(actions[i], panel);
				}

				return true;
			}

			return false;
		}

		/// <summary>
		/// Adds a sortable copy to the panel, carrying over enabled state, text, tag and image; the
		/// original label stays in the script panel.
		/// </summary>
		private void AddActionButton(SortedLinkLabel actionButton, ExpandablePanel containerPanel)
		{
			var actionLabel = this.AddLabel(true, actionButton.Enabled, "menuItem_recommended_"
				+ (actionButton.Name), actionButton.Text, actionButton.Tag,
				containerPanel);
			actionLabel.Image = actionButton.Image;
		}

		/// <summary>
		/// Creates a docked label, 30px high with 20px left padding, wired to the shared click
		/// handler, and grows actionPanel by that height. isSortable chooses SortedLinkLabel over a
		/// plain LinkLabel; only the sortable kind is picked up by GetExternalInteractiveOperation
		/// and the recommended-panel cleanup.
		/// </summary>
		private LinkLabel AddLabel(bool isSortable, bool isEnabled, string controlName,
			string controlText, object controlTag, ExpandablePanel actionPanel)
		{
			LinkLabel menuItem = null;
			if (isSortable)
			{
				menuItem = new SortedLinkLabel();
			}
			else
			{
				menuItem = new LinkLabel();
			}

			menuItem.Enabled = isEnabled;
			menuItem.Name = controlName;
			menuItem.Size = new Size(200, 22);
			menuItem.Location = new Point(6, PanelTitleHeight);
			menuItem.Text = controlText;
			menuItem.TextAlign = ContentAlignment.MiddleLeft;
			menuItem.ForeColor = Color.DarkBlue;
			menuItem.LinkColor = Color.FromArgb(51, 72, 91);
			menuItem.ActiveLinkColor = Color.RoyalBlue;
			menuItem.Visible = true;
			menuItem.ImageAlign = ContentAlignment.MiddleLeft;
			menuItem.Tag = controlTag;
			menuItem.Padding = new Padding(20, 0, 0, 0);
			menuItem.LinkBehavior = LinkBehavior.HoverUnderline;
			menuItem.Click += executeInstructionClickHandler_Click;
			menuItem.Height = 30;
			menuItem.BackColor = Color.Transparent;
			actionPanel.Controls.Add(menuItem);
			menuItem.Dock = DockStyle.Top;
			menuItem.BringToFront();
			actionPanel.Size = new Size(actionPanel.Size.Width,
				actionPanel.Size.Height + (menuItem.Height));
			return menuItem;
		}

		/// <summary>
		/// Gathers operations for every listed entity type, groups them with a category tree and
		/// builds one control per root node. Root leaves go into the general panel and categories
		/// become new panels in the container. Returns false after tracing any exception.
		/// </summary>
		private bool FillActionPanels(PanelEx containerPanel, ExpandablePanel parentExpPanel)
		{
			try
			{
				var categoryTree = new CategoryTree<InteractiveOperation>(new OperationTreeBuilter());

				// Must run before Fill, which reads _Operations.
				FillOperations();

				categoryTree.Fill(_Operations);

				// Starts below the general panel and is moved down by each leaf label created.
				var lastTop =
					parentExpPanel.Size.Height + (parentExpPanel.Location.Y);
				foreach (var root in categoryTree.Nodes)
				{
					CreateCategoryTreeControl(root, containerPanel,
						parentExpPanel, ref lastTop);
				}

				return true;
			}
			catch (Exception ec)
			{
				sxTrace.WriteEvent(TraceEventType.Error,
					"Unexpected error occurred during build dynamic actions buttons.\r\n" +
					sxDebug.GetRecursiveException(ec));
			}

			return false;
		}

		/// <summary>
		/// Queries the available operations for each entity type in a fixed order and merges them
		/// into _Operations; an operation found for several types is added only once, the first
		/// time.
		/// </summary>
		private void FillOperations()
		{
			FillOperations(this.GetInteractiveOperations(eEntityType.Folder, false));
			FillOperations(this.GetInteractiveOperations(eEntityType.Machine, false));
			FillOperations(this.GetInteractiveOperations(eEntityType.MachineExtention, false));
			FillOperations(this.GetInteractiveOperations(eEntityType.Session, false));
			FillOperations(this.GetInteractiveOperations(eEntityType.Process, false));
			FillOperations(this.GetInteractiveOperations(eEntityType.Account, false));
			FillOperations(this.GetInteractiveOperations(eEntityType.ProcessGroup, false));
			FillOperations(this.GetInteractiveOperations(eEntityType.XDPublishedApplications,
				false));
			FillOperations(this.GetInteractiveOperations(eEntityType.XDVDA, false));
			FillOperations(this.GetInteractiveOperations(eEntityType.XDRFolder, false));
			FillOperations(this.GetInteractiveOperations(eEntityType.XDBroker, false));
			FillOperations(this.GetInteractiveOperations(eEntityType.AWSComputer, false));
			FillOperations(this.GetInteractiveOperations(eEntityType.LoadBalancer, false));
			FillOperations(this.GetInteractiveOperations(eEntityType.LBService, false));
			FillOperations(this.GetInteractiveOperations(eEntityType.LBServiceGroup, false));
			FillOperations(this.GetInteractiveOperations(eEntityType.HDXSession, false));
			FillOperations(this.GetInteractiveOperations(eEntityType.Gateway, false));
			FillOperations(this.GetInteractiveOperations(eEntityType.Hosts, false));
		}

		/// <summary>
		/// Skips any operation whose id already matches one in _Operations, so earlier entity types
		/// win.
		/// </summary>
		private void FillOperations(InteractiveOperationCollection operations)
		{
			foreach (var oper in operations)
			{
				if (_Operations.FirstOrDefault(op => op.oOperationId == oper.oOperationId) == null)
					_Operations.Add(oper);
			}
		}

		/**Creates an action button from a CategoryTree node. This function will build recursively the whole
         * tree including "sub nodes" inside "nodes".
         * 
         * <param name="treeNode">Category Tree Node</param>
         * <param name="containerPanel">PanelEx object where the section panels are added.</param>
         * <param name="parentExpPanel">ExpandablePanel that receives the action labels.</param>
         * <param name="lastTop">lastTop</param>*/

		private void CreateCategoryTreeControl(CategoryNode<InteractiveOperation> treeNode,
			PanelEx containerPanel, ExpandablePanel parentExpPanel, ref int lastTop)
		{
			// Nodes captioned with the recommended category are skipped together with their
			// children, because that panel is rebuilt per selection.
			var actionCategory =
				CalnoRix.ZalriVio.Instructions
							  .InstructionCollection.RecommendedActionsCategory;

			if (treeNode.Caption.CompareTo(actionCategory) == 0)
				return;

			// A node with data becomes a label in the current panel; a node without data but with
			// children becomes a new panel in the container that receives its children. Nodes with
			// neither are ignored.
			if (treeNode.Data != null)
			{
				// SBA operations get a SortedLinkLabel, others a plain LinkLabel; the label starts
				// enabled or disabled from the operation's own flag.
				var menuItem = AddLabel(treeNode.Data.IsSBA, treeNode.Data.bEnabled,
					"menuItem_" + (treeNode.Caption), treeNode.Caption, treeNode.Data,
					parentExpPanel);
				lastTop = parentExpPanel.Size.Height + (parentExpPanel.Location.Y);
				try
				{
					// A duplicate or null id makes Add throw; the error is only traced, and the
					// label stays in the panel without a map entry.
					this._sbaActionMenuItems.Add(treeNode.Data.oOperationId as string, menuItem);
				}
				catch (Exception e)
				{
					Trace.Write(e.Message);
				}
			}
			else if (treeNode.Nodes.Count > 0)
			{
				// Nested categories are all added directly to the container, not inside their
				// parent's panel, so the hierarchy appears flattened into sibling panels.
				var expablSection = new ExpandablePanel();
				expablSection.Dock = DockStyle.Top;
				expablSection.CanvasColor = SystemColors.Control;
				expablSection.ColorSchemeStyle = eDotNetBarStyle.StyleManagerControlled;
				expablSection.ExpandOnTitleClick = true;
				expablSection.Location = new Point(6, lastTop);
				expablSection.Name = SubPanelPrefix + (treeNode.Caption);
				expablSection.Size = new Size((containerPanel.Size.Width - 12), 40);
				expablSection.Style.Alignment = StringAlignment.Center;
				expablSection.Style.BackColor1.Color = Color.White;
				expablSection.Style.BackColor2.Color = Color.White;
				expablSection.Style.Border = eBorderType.SingleLine;
				expablSection.Style.BorderColor.ColorSchemePart =
					eColorSchemePart.BarDockedBorder;
				expablSection.Style.ForeColor.ColorSchemePart = eColorSchemePart.ItemText;
				expablSection.Style.GradientAngle = 90;
				expablSection.TabIndex = 3;
				expablSection.TitleStyle.Alignment = StringAlignment.Near;
				expablSection.TitleStyle.BackColor1.Color = Color.White;
				expablSection.TitleStyle.BackColor2.Color = Color.White;
				expablSection.TitleStyle.Border = eBorderType.RaisedInner;
				expablSection.TitleStyle.BorderColor.ColorSchemePart =
					eColorSchemePart.PanelBorder;
				expablSection.TitleStyle.ForeColor.ColorSchemePart = eColorSchemePart.PanelText;
				expablSection.TitleStyle.GradientAngle = 90;
				expablSection.TitleText = treeNode.Caption;

				containerPanel.Controls.Add(expablSection);

				foreach (var subNode in treeNode.Nodes)
				{
					CreateCategoryTreeControl(subNode, containerPanel, expablSection,
						ref lastTop);
				}
			}
		}

		/// <summary>
		/// Returns the factory's available operations for a single entity type, passing the type's
		/// name in both text arguments; the getOfflineActions flag is not passed on.
		/// </summary>
		public InteractiveOperationCollection GetInteractiveOperations(eEntityType type,
			bool getOfflineActions)
		{
			var operations =
				InteractiveOperationFactory.GetAvailableOperation(EntityTypeSet.For(type),
					type.ToString(), type.ToString());

			return operations;
		}

		/// <summary>
		/// Shared click handler for every label. It turns the tag into an InteractiveOperation,
		/// building one from an InstructionInfo when needed, and stores it on the home toolbar's
		/// actions operation. That operation then runs, unless the action is an uninstalled SBA.
		/// </summary>
		private void executeInstructionClickHandler_Click(object sender, EventArgs e)
		{
			var sbaLinkLabel = sender as LinkLabel;
			if (sbaLinkLabel == null)
				return;

			var operation = sbaLinkLabel.Tag as InteractiveOperation;
			var toolBarHomeOperations =
				_ucMainView.ToolBarOperations.HomeOperations[eToolBarHomeOperations.ActionsClick];
			// Labels from AddSBAToUI carry an InstructionInfo; an SBA operation is built from it
			// with its ID used both as operation id and image key, always enabled.
			if (operation == null)
			{
				var instruction = sbaLinkLabel.Tag as InstructionInfo;
				if (instruction == null)
					return;

				operation = new InteractiveOperation();
				operation.iOperationType = InstructionType.SBA;
				operation.oOperationId = instruction.ID;
				operation.sTitle = instruction.Title;
				operation.sDescription = instruction.Description;
				operation.Category = instruction.Category;
				operation.ImageKey = instruction.ID;
				operation.bEnabled = true;
			}

			toolBarHomeOperations.Tag = operation;
			if (operation.IsSBA)
			{
				var versionId = operation.oOperationId.ToString();
				var sbaVersion = _engineViewDataProvider.GetSBAVersionById(versionId);

				// An SBA whose version is missing or may not be used skips the install check and
				// is invoked directly.
				if (sbaVersion != null && sbaVersion.MayBeUsed)
				{
					var rep = sbaVersion.SBADescriptor;
					if (rep != null && !_uiManager.Engine.VirtualExpertManager.IsExpertActionInstalled(sbaVersion, rep))
					{
						// When the user agrees to install, the operation is parked for
						// SharedRepository_RepositoryChanged to replay and the SBA dialog opens.
						// Either way the method returns here without invoking now, and a later
						// click replaces any parked operation.
						if (_commonSBAOperations.ShowNotInstallMessageBox(operation.sTitle))
						{
							_toolBarOperationData = toolBarHomeOperations;
							_commonSBAOperations.OpenSBADialog(operation.sTitle, versionId);
						}

						return;
					}
				}
			}

			toolBarHomeOperations.Invoke();
		}

		#endregion Private Methods

		#region Component Designer generated code

		/// <summary>
		/// Disposes the designer component container, if one was created, before the base dispose.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Creates the single tab control that fills the user control; tabs are hidden so only code
		/// switches pages.
		/// </summary>
		private void InitializeComponent()
		{
			this.superTabControl1 = new DevComponents.DotNetBar.SuperTabControl();
			((System.ComponentModel.ISupportInitialize)(this.superTabControl1)).BeginInit();
			this.SuspendLayout();
			// 
			// superTabControl1
			// 
			this.superTabControl1.ControlBox.CloseBox.Name = "";
			this.superTabControl1.ControlBox.MenuBox.Name = "";
			this.superTabControl1.ControlBox.Name = "";
			this.superTabControl1.ControlBox.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
				this.superTabControl1.ControlBox.MenuBox,
				this.superTabControl1.ControlBox.CloseBox});
			this.superTabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.superTabControl1.Location = new System.Drawing.Point(0, 0);
			this.superTabControl1.Name = "superTabControl1";
			this.superTabControl1.ReorderTabsEnabled = true;
			this.superTabControl1.SelectedTabFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
			this.superTabControl1.SelectedTabIndex = 0;
			this.superTabControl1.Size = new System.Drawing.Size(602, 432);
			this.superTabControl1.TabFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.superTabControl1.TabIndex = 0;
			this.superTabControl1.TabsVisible = false;
			this.superTabControl1.Text = "superTabControl1";
			// 
			// ucInstructionBar
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.superTabControl1);
			this.Name = "ucInstructionBar";
			this.Size = new System.Drawing.Size(602, 432);
			((System.ComponentModel.ISupportInitialize)(this.superTabControl1)).EndInit();
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Designer-managed component container; stays null unless the designer adds components to
		/// it.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		private DevComponents.DotNetBar.SuperTabControl superTabControl1;

		#endregion Component Designer generated code

		#region Additional classes 

		/// <summary>
		/// Per-label result of GetControlActions, applied after the section's height is set.
		/// </summary>
		private struct GetControlElement
		{
			public bool isApplied;

			public bool is_enabled;

			public Control control;

			/// <summary>
			/// Applied labels are shown and take the operation's enabled flag; any other label is
			/// hidden.
			/// </summary>
			public void SetActionLabelState()
			{
				if (isApplied)
				{
					control.Visible = true;
					control.Enabled = is_enabled;
				}
				else
				{
					control.Visible = false;
				}
			}
		}

		#endregion Additional classes
	}
}
