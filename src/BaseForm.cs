using System;
using System.Drawing;
using System.Windows.Forms;

namespace Qi_PC_Tool
{
    /// <summary>
    /// Base of every setup page: the ID box (MainIDComboBox) and description at the top, the
    /// page's fields in rows below, and the Save, Recall, Delete, Cancel and Help buttons. A page
    /// sets TableNumber, RecordType and RecordNumberMax, adds its fields with AddField, and
    /// overrides ResetPage, PopulatePage(row) and StorePage(row).
    /// </summary>
    public class BaseForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// True while this tool holds the terminal's master role (set by Form1); only then can a
        /// page save or delete.
        /// </summary>
        public static bool master = false;
        /// <summary>
        /// Number of bridge terminals and of slots on one bridge terminal.
        /// </summary>
        public const int BRIDGE_TERMINALS = 20;
        public const int BRIDGE_SLOTS = 12;

        public int TableNumber;
        public string RecordType = "";
        /// <summary>
        /// Highest ID a new record may take; -1 skips the range check.
        /// </summary>
        public int RecordNumberMax = -1;
        public bool mouseOverCancelButton = false;
        public bool bridgeTerminalNumberChanged = false;
        public string assemblySlotChoices = "";
        public string assemblySlotValues = "";

        protected string helpBookmark = "Home";
        protected MainIDComboBox MainIDComboBox;
        protected SmartTextBox DescriptionTextBox;
        protected BridgeTerminalComboBox BridgeTerminalComboBox;
        protected BridgeSlotComboBox BridgeSlotComboBox;
        protected Button buttonSave;
        protected Button buttonRecall;
        protected Button buttonDelete;
        protected Button buttonCancel;
        protected Button buttonHelp;

        private string m_mainChoice = "";
        private int m_changesMade = 0;
        private bool saveEnabled = false;
        private int nextFieldTop = 16;

        public BaseForm()
        {
            this.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.ShowInTaskbar = false;

            buttonSave = AddButton("buttonSave", "Save", 0);
            buttonRecall = AddButton("buttonRecall", "Recall", 1);
            buttonDelete = AddButton("buttonDelete", "Delete", 2);
            buttonCancel = AddButton("buttonCancel", "Cancel", 3);
            buttonHelp = AddButton("buttonHelp", Language.getString(1533), 4);
            buttonSave.Click += new EventHandler(buttonSave_Click);
            buttonRecall.Click += new EventHandler(buttonRecall_Click);
            buttonDelete.Click += new EventHandler(buttonDelete_Click);
            buttonCancel.Click += new EventHandler(buttonCancel_Click);
            buttonHelp.Click += new EventHandler(buttonHelp_Click);
            buttonCancel.MouseEnter += new EventHandler(buttonCancel_MouseEnter);
            buttonCancel.MouseLeave += new EventHandler(buttonCancel_MouseLeave);
            this.CancelButton = buttonCancel;

            MainIDComboBox = AddField(3840, new MainIDComboBox());
            MainIDComboBox.Name = "MainIDComboBox";
            DescriptionTextBox = AddField(499, new SmartTextBox());
            DescriptionTextBox.Name = "DescriptionTextBox";
            DescriptionTextBox.Set_ALPHA_STRING(20);
            UpdateButtons();

            this.Closing += new System.ComponentModel.CancelEventHandler(BaseForm_Closing);
            Common.PushForm(this);
        }

        /// <summary>
        /// The ID chosen in MainIDComboBox once it passed its checks, "" before that.
        /// </summary>
        public string mainChoice
        {
            get { return m_mainChoice; }
            set { m_mainChoice = value; UpdateButtons(); }
        }

        /// <summary>
        /// Unsaved changes on the page; the controls add one for each change.
        /// </summary>
        public int changesMade
        {
            get { return m_changesMade; }
            set { m_changesMade = value; UpdateButtons(); }
        }

        public bool DefaultRecallEnabled
        {
            set { buttonRecall.Enabled = value; }
        }

        /// <summary>
        /// True once a stored record is loaded: it can then be saved and deleted. A new ID becomes
        /// savable when a field changes.
        /// </summary>
        public bool DefaultSaveEnabled
        {
            get { return saveEnabled; }
            set { saveEnabled = value; UpdateButtons(); }
        }

        private void UpdateButtons()
        {
            if (buttonSave == null)
                return;
            buttonSave.Enabled = master && mainChoice != "" && (saveEnabled || changesMade > 0);
            buttonDelete.Enabled = master && mainChoice != "" && saveEnabled;
        }

        public string GetSelectionError()
        {
            return Language.getString(3822);
        }

        /// <summary>Sets the page's fields to the defaults of a new record.</summary>
        public virtual void ResetPage()
        {
            DescriptionTextBox.Text = "";
            assemblySlotChoices = "";
            assemblySlotValues = "";
            bridgeTerminalNumberChanged = false;
            if (BridgeTerminalComboBox != null)
            {
                BridgeTerminalComboBox.SelectedIndex = 0;
                BridgeSlotComboBox.SetChoicesAndValues("", "");
            }
        }

        /// <summary>Loads the stored record of mainChoice into the page's fields.</summary>
        public virtual void PopulatePage()
        {
            DatabaseRow row = LoadRecord(MainIDComboBox.Text);
            DescriptionTextBox.Text = row.description;
            PopulatePage(row);
            if (BridgeTerminalComboBox != null)
            {
                row = LoadRow(4, MainIDComboBox.Text, "PLC_BRIDGE_SLOT");
                BridgeTerminalComboBox.SelectedIndex = Math.Max(0, BridgeTerminalComboBox.GetIndex(row[DatabaseRow.StandardColumn.data2]));
                populateAssemblySlotValuesAndChoices(BridgeTerminalComboBox.SelectedValue, MainIDComboBox.Text);
                BridgeSlotComboBox.SetChoicesAndValues(assemblySlotChoices, assemblySlotValues);
                if (BridgeSlotComboBox.Items.Count > 0)
                    BridgeSlotComboBox.SelectedIndex = Math.Max(0, BridgeSlotComboBox.GetIndex(row[DatabaseRow.StandardColumn.data3]));
            }
        }

        /// <summary>Sets the page's fields from the stored record row.</summary>
        protected virtual void PopulatePage(DatabaseRow row)
        {
        }

        /// <summary>
        /// Copies the page's fields into row; false (after a message) keeps the page from saving.
        /// </summary>
        protected virtual bool StorePage(DatabaseRow row)
        {
            return true;
        }

        /// <summary>The stored record of this page's type with the given ID (end when none).</summary>
        protected DatabaseRow LoadRecord(string id)
        {
            return LoadRow(TableNumber, id, RecordType);
        }

        /// <summary>
        /// The row of the table with the given shortID and type (data1), end when none: the
        /// terminal sends every row of the shortID, and the others are stepped over.
        /// </summary>
        protected static DatabaseRow LoadRow(int table, string id, string type)
        {
            DatabaseRow row = new DatabaseRow(table, id);
            while (!row.end && row[DatabaseRow.StandardColumn.data1] != type)
                row.getNextRow();
            return row;
        }

        /// <summary>
        /// Adds a captioned field in the next row of the page and returns it.
        /// </summary>
        protected T AddField<T>(int stringNumber, T control) where T : Control
        {
            Label label = new Label();
            label.Location = new Point(16, nextFieldTop);
            label.Size = new Size(200, 24);
            label.TextAlign = ContentAlignment.MiddleLeft;
            label.Text = Language.getString(stringNumber);
            control.Location = new Point(224, nextFieldTop);
            control.Size = new Size(240, 24);
            control.TabIndex = nextFieldTop;
            this.Controls.Add(label);
            this.Controls.Add(control);
            nextFieldTop += 32;
            return control;
        }

        /// <summary>
        /// Adds the bridge terminal and slot boxes of an equipment module page; they are saved as
        /// the module's PLC_BRIDGE_SLOT row of table 4.
        /// </summary>
        protected void AddBridgeFields()
        {
            string choices = "23", values = "";
            for (int terminal = 1; terminal <= BRIDGE_TERMINALS; terminal++)
            {
                choices += "," + terminal.ToString();
                values += "," + terminal.ToString();
            }
            BridgeTerminalComboBox = AddField(3369, new BridgeTerminalComboBox());
            BridgeTerminalComboBox.Name = "BridgeTerminalComboBox";
            BridgeTerminalComboBox.SetChoicesAndValues(choices, values);
            BridgeSlotComboBox = AddField(3370, new BridgeSlotComboBox());
            BridgeSlotComboBox.Name = "BridgeSlotComboBox";
        }

        /// <summary>
        /// Fills assemblySlotChoices and assemblySlotValues with the slots of the bridge terminal
        /// that no other equipment module's PLC_BRIDGE_SLOT row holds. The slot numbers double as
        /// their string numbers. No terminal gives no slots.
        /// </summary>
        public void populateAssemblySlotValuesAndChoices(string terminal, string mainID)
        {
            assemblySlotChoices = "";
            assemblySlotValues = "";
            if (terminal == "")
                return;
            bool[] taken = new bool[BRIDGE_SLOTS + 1];
            DatabaseRow row = new DatabaseRow();
            row.GetFirstRow(4, "data1 = 'PLC_BRIDGE_SLOT'", "");
            while (!row.end)
            {
                int slot;
                if (row[DatabaseRow.StandardColumn.data2] == terminal && row.shortID != mainID
                    && int.TryParse(row[DatabaseRow.StandardColumn.data3], out slot) && slot >= 1 && slot <= BRIDGE_SLOTS)
                    taken[slot] = true;
                row.getNextRow();
            }
            for (int slot = 1; slot <= BRIDGE_SLOTS; slot++)
            {
                if (!taken[slot])
                {
                    assemblySlotChoices += slot.ToString() + ",";
                    assemblySlotValues += slot.ToString() + ",";
                }
            }
            assemblySlotChoices = assemblySlotChoices.TrimEnd(',');
            assemblySlotValues = assemblySlotValues.TrimEnd(',');
        }

        /// <summary>
        /// Ends the page's construction: sizes it, fills the ID list and, when id is given,
        /// selects and loads that record.
        /// </summary>
        protected void InitializePage(string id)
        {
            int top = nextFieldTop + 16;
            foreach (Button button in new Button[] { buttonSave, buttonRecall, buttonDelete, buttonCancel, buttonHelp })
                button.Top = top;
            this.ClientSize = new Size(480, top + 40);
            MainIDComboBox.LoadIDList();
            ResetPage();
            DefaultRecallEnabled = false;
            SelectID(id);
        }

        private void SelectID(string id)
        {
            if (id == "")
                return;
            MainIDComboBox.Text = id;
            MainIDComboBox.MainIDComboBox_Leave(MainIDComboBox, EventArgs.Empty);
        }

        private Button AddButton(string name, string text, int position)
        {
            Button button = new Button();
            button.Name = name;
            button.Text = text;
            button.Location = new Point(16 + position * 92, 0);
            button.Size = new Size(84, 26);
            button.TabIndex = 1000 + position;
            this.Controls.Add(button);
            return button;
        }

        /// <summary>Sets the main window's change flags after a save or delete.</summary>
        private void SetTableChanged()
        {
            Form1.AnyTableChanged = true;
            if (TableNumber == 6)
            {
                Form1.MaterialPathTableChanged = true;
                return;
            }
            Form1.EquipmentTableChanged = true;
            if (RecordType == "FLOW_METER")
                Form1.DYNAMIC_WEIGHING_Changed = true;
            else
                Form1.CM_or_EM_Changed = true;
        }

        private void buttonSave_Click(object sender, EventArgs e)
        {
            if (!master || mainChoice == "")
                return;
            string id = mainChoice;
            DatabaseRow row = LoadRecord(id);
            if (row.end)
            {
                row = new DatabaseRow();
                row.shortID = id;
                row[DatabaseRow.StandardColumn.data1] = RecordType;
            }
            row.description = DescriptionTextBox.Text;
            if (!StorePage(row))
                return;
            row.Save(TableNumber);
            if (BridgeTerminalComboBox != null)
                SaveBridgeRow(id);
            SetTableChanged();
            MainIDComboBox.Reset();
            SelectID(id);
        }

        /// <summary>
        /// Writes the bridge terminal and slot as the module's PLC_BRIDGE_SLOT row, or deletes
        /// that row when no terminal or no free slot is chosen. As when the slot box is entered,
        /// the slot is one free on the terminal: the shown one while it is free, else the first.
        /// </summary>
        private void SaveBridgeRow(string id)
        {
            DatabaseRow bridge = LoadRow(4, id, "PLC_BRIDGE_SLOT");
            string terminal = BridgeTerminalComboBox.SelectedValue;
            populateAssemblySlotValuesAndChoices(terminal, id);
            string[] freeSlots = assemblySlotValues.Split(',');
            string slot = BridgeSlotComboBox.SelectedIndex == -1 ? "" : BridgeSlotComboBox.SelectedValue;
            if (Array.IndexOf(freeSlots, slot) == -1)
                slot = freeSlots[0];
            if (terminal == "" || slot == "")
            {
                if (!bridge.end)
                    DatabaseRow.delete_EntryID(4, bridge.index);
                return;
            }
            if (bridge.end)
            {
                bridge = new DatabaseRow();
                bridge.shortID = id;
                bridge[DatabaseRow.StandardColumn.data1] = "PLC_BRIDGE_SLOT";
            }
            bridge[DatabaseRow.StandardColumn.data2] = terminal;
            bridge[DatabaseRow.StandardColumn.data3] = slot;
            bridge.Save(4);
        }

        private void buttonRecall_Click(object sender, EventArgs e)
        {
            ResetPage();
            if (DefaultSaveEnabled)
                PopulatePage();
            changesMade = 0;
        }

        private void buttonDelete_Click(object sender, EventArgs e)
        {
            if (!master || !DefaultSaveEnabled)
                return;
            if (BridgeTerminalComboBox != null)
            {
                // The module shares its shortID with other rows of table 4, so its own row and its
                // bridge row are deleted by entry ID.
                DatabaseRow.delete_EntryID(4, LoadRecord(mainChoice).index);
                DatabaseRow bridge = LoadRow(4, mainChoice, "PLC_BRIDGE_SLOT");
                if (!bridge.end)
                    DatabaseRow.delete_EntryID(4, bridge.index);
            }
            else
            {
                DatabaseRow.delete(TableNumber, mainChoice);
            }
            SetTableChanged();
            MainIDComboBox.Reset();
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void buttonHelp_Click(object sender, EventArgs e)
        {
            Common.getHelp(helpBookmark);
        }

        private void buttonCancel_MouseEnter(object sender, EventArgs e)
        {
            mouseOverCancelButton = true;
        }

        private void buttonCancel_MouseLeave(object sender, EventArgs e)
        {
            mouseOverCancelButton = false;
        }

        private void BaseForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            Common.PopForm(sender);
        }
    }
}
