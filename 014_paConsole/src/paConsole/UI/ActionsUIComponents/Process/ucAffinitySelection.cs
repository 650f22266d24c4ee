/*
 * Shows one check box per processor under an "All" box and turns the checked boxes into a
 * processor affinity bit mask for the action's "affinity" property. InitFormPropertyBag reads the
 * process name, processor count and old mask from the property bag and passes them to Init, which
 * builds the boxes. The two CheckedChanged handlers keep "All" and the processor boxes in step,
 * sharing supressAllEventHandler so a change made by one handler does not re-enter the other. Each
 * processor box's Tag holds its index, while cbxAll's Tag is -1 so the scans skip it.
 */
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using CalnoRix.ZalriVio.Instructions;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace paConsole.UI.ActionsUIComponents.Process
{
    public partial class ucAffinitySelection : UserControl, IActionUIComponent
    {
        /// <summary>
        /// Set while code changes boxes, so the CheckedChanged events this raises return at once
        /// instead of writing back.
        /// </summary>
        private bool supressAllEventHandler;
        private System.Drawing.Image _image;

        public ucAffinitySelection()
        {
            InitializeComponent();
        }

        public void Init(int processorCount, string processName, long affinity)
        {
            this.SuspendLayout();
            this.lblProcessName.Text += processName;
            // Before this line the Tag is null, which Convert.ToInt32 reads as 0, the index of CPU
            // 0, so Init must run before any scan over the panel.
            this.cbxAll.Tag = -1;
            this.cbxAll.Padding = new Padding(6, 6, 6, 6);
            for (int index = 0; index < processorCount; index++)
            {
                AddCheckBox(index,affinity);
            }
            // A box left unchecked raised no event, so "All" is set here from every processor box.
            supressAllEventHandler = true;
            // With no processor boxes CheckAllProcessors returns true, so the count check keeps
            // "All" unchecked.
            cbxAll.Checked = processorCount > 0 && CheckAllProcessors();
            supressAllEventHandler = false;
            // Docked controls are laid out by z-order, so moving each box with BringToFront sets
            // the order in which the Top-docked boxes stack.
            foreach (var c in this.panelEx1.Controls)
            {
                if (c is CheckBoxX)
                    (c as CheckBoxX).BringToFront();
            }

            this.ResumeLayout(false);
        }

        int ParseAffinityString(string affinityString)
        {
            if (string.IsNullOrEmpty(affinityString))
            {
                return 1;
            }
            int affinity = 0;
            string[] affinityArr = affinityString.Split(',');
            List<int> processorList = new List<int>();
            foreach (string processor in affinityArr)
            {
                int p = 0;
                if (int.TryParse(processor, out p) == false)
                {
                    return -1;
                }
                processorList.Add(Convert.ToInt32(processor));
            }
            foreach (int processor1 in processorList)
            {
                affinity = affinity | (int)processor1;
            }
            return affinity;
        }

        /// <summary>
        /// Sets bit i for every checked box whose Tag is i and skips the "All" box; CPU 0 and CPU 2
        /// checked give 1 | 4 = 5, and no box checked gives 0.
        /// </summary>
        public int GetAffinitySelection()
        {
            int exFactor = 1;
            List<int> affinityList = new List<int>();
            foreach (var c in this.panelEx1.Controls)
            {

                if (c is CheckBoxX)
                {
                    CheckBoxX cbx = c as CheckBoxX;
                    if (cbx.Checked == true)
                    {
                        int v = Convert.ToInt32(cbx.Tag);
                        if (v >= 0)
                            affinityList.Add((exFactor << v));
                    }
                }
            }
            int affinity = 0;
            foreach (int num in affinityList)
            {
                affinity = affinity | (int)num;
            }
            return affinity;
        }

        /// <summary>
        /// The mask argument sets the starting state: -1 checks every box, otherwise bit i is
        /// tested.
        /// </summary>
        private void AddCheckBox(int i,long currentTickCount)
        {
            CheckBoxX cbx = new CheckBoxX();
            cbx.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            cbx.BackgroundStyle.Padding = 6;
            cbx.Dock = DockStyle.Top;
            cbx.FocusCuesEnabled = false;
            cbx.Location = new System.Drawing.Point(0, (i + 1) * 27);
            cbx.Name = "cbx(" + (i).ToString() + ")";
            cbx.Size = new System.Drawing.Size(302, 23);
            cbx.Style = DevComponents.DotNetBar.eDotNetBarStyle.Metro;
            cbx.TabIndex = 0;
            cbx.Tag = i;
            cbx.Text = "CPU " + (i).ToString();
            cbx.CheckedChanged += new System.EventHandler(this.cbx_CheckedChanged);
            // For mask 5 (binary 101), box 0 gets 1 and is checked, box 1 gets 0 and stays
            // unchecked, box 2 gets 1 and is checked.
            if (currentTickCount != -1)
                currentTickCount = (currentTickCount >> i & 1);
            cbx.Checked = ((currentTickCount == -1 || currentTickCount == 1) ? true : false);

            this.panelEx1.Controls.Add(cbx);
        }

        /// <summary>
        /// Unchecking any processor box clears "All" without a scan; checking one sets "All" only
        /// if no processor box is left unchecked. The flag keeps the change to cbxAll from running
        /// cbxAll_CheckedChanged, which would reset every box.
        /// </summary>
        private void cbx_CheckedChanged(object sender, EventArgs e)
        {
            if (supressAllEventHandler)
                return;
            try
            {
                supressAllEventHandler = true;
                if ((sender as CheckBoxX).Checked == false)
                {
                    cbxAll.Checked = false;
                    return;
                }
                bool selectedAllChecked = this.CheckAllProcessors();
                cbxAll.Checked = selectedAllChecked;
            }
            finally
            {
                supressAllEventHandler = false;
            }
        }

        private bool CheckAllProcessors()
        {
            foreach (var c in this.panelEx1.Controls)
            {
                if (c is CheckBoxX)
                {
                    CheckBoxX cbx = c as CheckBoxX;
                    if (Convert.ToInt32(cbx.Tag) < 0)
                        continue;
                    if (cbx.Checked == false)
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns true at the first checked processor box and otherwise throws instead of
        /// returning false, so ValidateProperties reports an empty selection only through the
        /// exception and its message.
        /// </summary>
        private bool ValidateSelection()
        {
            foreach (var c in this.panelEx1.Controls)
            {
                if (c is CheckBoxX)
                {
                    CheckBoxX cbx = c as CheckBoxX;
                    if (Convert.ToInt32(cbx.Tag) < 0)
                        continue;
                    if (cbx.Checked == true)
                        return true;
                }
            }
            throw new Exception("Please select at least one processor");
        }

        /// <summary>
        /// Copies the "All" state onto every processor box; with the flag set, their own handlers
        /// return at once and do not flip "All" back.
        /// </summary>
        private void cbxAll_CheckedChanged(object sender, EventArgs e)
        {
            if (supressAllEventHandler)
                return;
            try
            {
                supressAllEventHandler = true;
                foreach (var c in this.panelEx1.Controls)
                {
                    if (c is CheckBoxX)
                    {
                        CheckBoxX cbx = c as CheckBoxX;
                        if (Convert.ToInt32(cbx.Tag) >= 0)
                        {
                            cbx.Checked = cbxAll.Checked;
                        }

                    }
                }

                return;
            }
            finally
            {
                supressAllEventHandler = false;
            }
        }

        /// <summary>
        /// When the provider has no image for the fixed key, Image keeps its current value.
        /// </summary>
        private void _InitBuiltInActioComponentImage()
        {
            IInstructionImageProvider imageProvider = InstructionFactory.CreateFactory().ImageProvider;

            if (imageProvider.HasImage("CD690425-9572-4B20-B246-173DB1239913"))
            {
                Image = imageProvider.GetInstructionImage("CD690425-9572-4B20-B246-173DB1239913");
            }
        }

        public System.Drawing.Image Image
        {
            get { return _image; }
            set { _image = value; }
        }

        public void SetProperties(ActionConfig oActionConfig)
        {
            oActionConfig.SetProperty("affinity", this.GetAffinitySelection());
        }

        public bool ValidateProperties(ActionConfig oActionConfig)
        {
            return this.ValidateSelection();
        }

        /// <summary>
        /// Missing entries keep these defaults: count 0 builds no processor boxes, and old affinity
        /// -1 checks every box that is built.
        /// </summary>
        public void InitFormPropertyBag(InitActionUIArgs args)
        {
            _InitBuiltInActioComponentImage();

            int processorCount = 0;
            string processName = string.Empty;
            long oldAffinity = -1;
            ActionProperty actionPropertyValue;
            if (args.PropertyBag.TryGetValue("processname", out actionPropertyValue))
            {
                processName = Convert.ToString(actionPropertyValue.GetValue());
            }
            if (args.PropertyBag.TryGetValue("processorscount", out actionPropertyValue))
            {
                processorCount = Convert.ToInt32(actionPropertyValue.GetValue());
            }
            if (args.PropertyBag.TryGetValue("oldaffinity", out actionPropertyValue))
            {
                oldAffinity = Convert.ToInt64(actionPropertyValue.GetValue());
            }
            this.Init(processorCount,processName,oldAffinity);
        }
    }
}
