/*
 * Drives the ScaleEM, StorageScaleEM and FlowMeterEM pages against the ConnectedFixture's
 * terminal. It checks the terminal's table 4, Form1's change flags, the EquipmentModuleTable list
 * and the main window's grid. The constructor resets both tables and adds SCALE_CONTROL records 11
 * to 14 to table 5, which the pages' control module boxes point at. Tests seed table 4 with AddRow
 * and Bridge, open a page by ID or empty, type and choose through Ui, and save. They then read the
 * terminal's rows directly; Create fills and saves a whole new page.
 */
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using static Qi_PC_Tool.Tests.PageTestSupport;

namespace Qi_PC_Tool.Tests
{
    /// <summary>
    /// The equipment module pages (ScaleEM, StorageScaleEM, FlowMeterEM) driven as a user does,
    /// seen in the terminal's table 4, the Equipment Module List and the main window's grid.
    /// </summary>
    public class EquipmentModulePageTests : IClassFixture<ConnectedFixture>
    {
        private readonly ConnectedFixture fixture;

        public EquipmentModulePageTests(ConnectedFixture fixture)
        {
            this.fixture = fixture;
            // xUnit builds a new instance of the class for every test, so this reset runs before
            // each one and no test sees another's rows.
            fixture.Terminal.Table(4).Rows.Clear();
            fixture.Terminal.Table(5).Rows.Clear();
            // Control modules 11 to 14 exist so the RefIDComboBoxes accept them. An ID not in
            // table 5, such as 99, is refused.
            foreach (string cm in new[] { "11", "12", "13", "14" })
                AddRow(fixture.Terminal, 5, cm, "SCALE_CONTROL");
        }

        [Fact]
        public void EachTypeCreatedOnItsPageShowsInTheListAndTheGridAndSetsTheChangeFlags()
        {
            // ScaleEM fills four control module boxes and uses bridge terminal 3. The storage
            // scale fills two boxes on terminal 4, and the flow meter two boxes on terminal 5.
            // Only the flow meter sets DYNAMIC_WEIGHING_Changed instead of CM_or_EM_Changed.
            Create(new ScaleEM(), "1", new[] { "AutoWeighInComboBox", "AutoWeighOutComboBox", "ManWeighInComboBox", "ManWeighOutComboBox" }, 3);
            Assert.True(Form1.EquipmentTableChanged && Form1.CM_or_EM_Changed && !Form1.DYNAMIC_WEIGHING_Changed);
            Create(new StorageScaleEM(), "2", new[] { "AutoWeighOutComboBox", "ManWeighOutComboBox" }, 4);
            Assert.True(Form1.EquipmentTableChanged && Form1.CM_or_EM_Changed && !Form1.DYNAMIC_WEIGHING_Changed);
            Create(new FlowMeterEM(), "3", new[] { "AutoWeighOutComboBox", "ManWeighOutComboBox" }, 5);
            Assert.True(Form1.EquipmentTableChanged && !Form1.CM_or_EM_Changed && Form1.DYNAMIC_WEIGHING_Changed);

            EquipmentModuleTable list = new EquipmentModuleTable();
            // Each list row joins ID, description, type text, device, node, the four control
            // module slots, bridge terminal and bridge slot. The two-box types leave the first and
            // third slots empty. For ID 1, Create typed device 71 and node 21.
            Assert.Equal(new[]
            {
                "1|EM 1|603:0|71|21|11|12|13|14|3|1",
                "2|EM 2|3367:0|72|22||11||12|4|1",
                "3|EM 3|3158:0|73|23||11||12|5|1"
            }, Ui.Field<DataTable>(list, "dataTable1").DefaultView.Cast<DataRowView>().Select(row => string.Join("|", row.Row.ItemArray)));
            list.Dispose();
            // Common.PopForm takes the disposed list off the form stack.
            Common.PopForm(list);

            Form1 form = Ui.MainWindow();
            try
            {
                Ui.Connect(form);
                // Grid columns 1 to 3 hold the modules in ID order. Rows 3 to 10 show the list's
                // last eight values, device first.
                Assert.Equal(new[] { "71", "21", "11", "12", "13", "14", "3", "1" }, Enumerable.Range(3, 8).Select(row => Cell(form, 1, row).Text));
                Assert.Equal(new[] { "72", "22", "", "11", "", "12", "4", "1" }, Enumerable.Range(3, 8).Select(row => Cell(form, 2, row).Text));
                Assert.Equal(new[] { "73", "23", "", "11", "", "12", "5", "1" }, Enumerable.Range(3, 8).Select(row => Cell(form, 3, row).Text));
                // Row 2 holds an image in each module's column.
                Assert.True(new[] { 1, 2, 3 }.All(column => Cell(form, column, 2).Image != null));
            }
            finally
            {
                CloseMainWindow(form);
            }
        }

        [Fact]
        public void ReopenedPageShowsTheStoredValuesAndSavesAnEdit()
        {
            // Seeds flow meter 5 with node 1, device 2 and control modules 11 and 12 in Data4 and
            // Data6, plus a bridge on terminal 2, slot 3.
            DataRow meter = AddRow(fixture.Terminal, 4, "5", "FLOW_METER");
            meter["description"] = "Meter";
            meter["Data2"] = "1";
            meter["Data3"] = "2";
            meter["Data4"] = "11";
            meter["Data6"] = "12";
            Bridge("5", "2", "3");

            FlowMeterEM page = new FlowMeterEM("5");
            page.Show();
            SmartTextBox node = Ui.Find<SmartTextBox>(page, "NodeTextBox");
            RefIDComboBox manualOut = Ui.Find<RefIDComboBox>(page, "ManWeighOutComboBox");
            BridgeTerminalComboBox terminal = Ui.Find<BridgeTerminalComboBox>(page, "BridgeTerminalComboBox");
            // The combo boxes are compared by SelectedValue, so the stored values are checked
            // rather than their display text.
            Assert.Equal(new[] { "Meter", "1", "2", "11", "12", "2", "3" }, new[]
            {
                Ui.Find<SmartTextBox>(page, "DescriptionTextBox").Text, node.Text, Ui.Find<SmartTextBox>(page, "DeviceTextBox").Text,
                Ui.Find<RefIDComboBox>(page, "AutoWeighOutComboBox").SelectedValue, manualOut.SelectedValue,
                terminal.SelectedValue, Ui.Find<BridgeSlotComboBox>(page, "BridgeSlotComboBox").SelectedValue
            });

            // Sets node 4, clears the manual weigh-out box with index -1 and sets the terminal box
            // to index 0. The save then writes Data2 = 4, empties Data6 and removes the bridge
            // row.
            Ui.Type(node, "4");
            Ui.Choose(manualOut, -1);
            Ui.Choose(terminal, 0);
            Assert.Empty(Save(page));
            page.Close();
            Assert.Equal(new[] { "4", "" }, new[] { (string)meter["Data2"], (string)meter["Data6"] });
            Assert.Empty(fixture.Terminal.Table(4).Select("Data1 = 'PLC_BRIDGE_SLOT'"));
        }

        [Fact]
        public void DeleteRemovesTheModuleAndItsBridgeRowButNotOtherRowsOfItsID()
        {
            // Module 6 has a storage scale row, a bridge row and a UNIT_STATISTICS row. Delete
            // removes the first two and keeps the third.
            AddRow(fixture.Terminal, 4, "6", "STORAGE_SCALE");
            AddRow(fixture.Terminal, 4, "6", "PLC_BRIDGE_SLOT")["Data2"] = "1";
            AddRow(fixture.Terminal, 4, "6", "UNIT_STATISTICS");
            Form1.EquipmentTableChanged = false;
            StorageScaleEM page = new StorageScaleEM("6");
            page.Show();
            Assert.Empty(Ui.Run(() => Ui.Find<Button>(page, "buttonDelete").PerformClick()));
            page.Close();
            Assert.Equal(new[] { "UNIT_STATISTICS" }, fixture.Terminal.Table(4).Rows.Cast<DataRow>().Select(row => (string)row["Data1"]));
            Assert.True(Form1.EquipmentTableChanged);
        }

        [Fact]
        public void BridgeSlotHeldByAnotherModuleOnTheSameTerminalIsNeitherOfferedNorSaved()
        {
            // Module 1 holds terminal 2, slot 1. Module 3 sits on terminal 3, slot 1. Module 2 has
            // only a bridge row, on terminal 3, slot 2.
            Bridge("1", "2", "1");
            AddRow(fixture.Terminal, 4, "3", "SCALE_UNIT");
            DataRow moved = Bridge("3", "3", "1");
            DataRow unsaved = Bridge("2", "3", "2");
            ScaleEM page = new ScaleEM("3");
            page.Show();
            MainIDComboBox id = Ui.Find<MainIDComboBox>(page, "MainIDComboBox");
            BridgeTerminalComboBox terminal = Ui.Find<BridgeTerminalComboBox>(page, "BridgeTerminalComboBox");
            BridgeSlotComboBox slot = Ui.Find<BridgeSlotComboBox>(page, "BridgeSlotComboBox");
            // Terminals changed and saved without entering the slot box take a free slot.
            Ui.Choose(terminal, 2);
            // Index 2 moves module 3 to terminal 2, where module 1 holds slot 1, so the save
            // writes slot 2 into module 3's bridge row.
            Assert.Empty(Save(page));
            Assert.Equal(new[] { "2", "2" }, new[] { (string)moved["Data2"], (string)moved["Data3"] });
            // Typing 2 loads module 2. On terminal 2, slots 1 and 2 are now taken, so it gets slot
            // 3, and its existing bridge row is updated rather than a second one added.
            Ui.Type(id, "2");
            Ui.Choose(terminal, 2);
            Assert.Empty(Save(page));
            Assert.Equal(new[] { "2", "3" }, new[] { (string)unsaved["Data2"], (string)unsaved["Data3"] });
            Assert.Single(fixture.Terminal.Table(4).Select("shortID = '2' AND Data1 = 'PLC_BRIDGE_SLOT'"));

            // For new ID 4 the slot list stays empty until a terminal is chosen. On terminal 2 it
            // then offers slots 4 to 12, because slots 1 to 3 are held.
            Ui.Type(id, "4");
            Ui.Enter(slot);
            Assert.Empty(slot.Items);
            Ui.Choose(terminal, 2);
            Ui.Enter(slot);
            Assert.Equal(Enumerable.Range(4, 9).Select(n => n + ":0"), slot.Items.Cast<string>());
            // A slot chosen, or saved after a change of terminal, stays when the box is entered again.
            Ui.Choose(slot, 1);
            // Index 1 is slot 5. It stays selected when the box is entered again, and also after
            // switching the terminal away and back and saving.
            Ui.Enter(slot);
            Assert.Equal("5", slot.SelectedValue);
            Ui.Choose(terminal, 3);
            Ui.Choose(terminal, 2);
            Assert.Empty(Save(page));
            Ui.Enter(slot);
            Assert.Equal("5", slot.SelectedValue);
            page.Close();
        }

        [Fact]
        public void UnlistedControlModuleIsRefusedOnLeaveAndOnSave()
        {
            // For new module 7, typing 99 into a control module box gives one message when the box
            // is left and the same message again on save, and nothing reaches table 4.
            ScaleEM page = new ScaleEM();
            page.Show();
            Ui.Type(Ui.Find<MainIDComboBox>(page, "MainIDComboBox"), "7");
            Assert.Equal(new[] { "727:0" }, Ui.Run(() => Ui.Type(Ui.Find<RefIDComboBox>(page, "ManWeighInComboBox"), "99")));
            Ui.Type(Ui.Find<SmartTextBox>(page, "NodeTextBox"), "1");
            Assert.Equal(new[] { "727:0" }, Save(page));
            page.Close();
            Assert.Equal(0, fixture.Terminal.Table(4).Rows.Count);
        }

        [Fact]
        public void MainWindowOpensThePageFromTheMenuAndTheListWhichPrints()
        {
            fixture.Terminal["nc0124"] = "0";
            Form1 form = Ui.MainWindow();
            try
            {
                Ui.Connect(form);
                Assert.Contains("ScaleEM", Ui.Run(() => Ui.Field<MenuItem>(form, "menuItem_EM_Scale").PerformClick()));
                // An empty list opens and closes; then a list of one module.
                Assert.Equal(new[] { "EquipmentModuleTable" }, Ui.Run(() => Ui.Field<MenuItem>(form, "menuItem_View_EML").PerformClick(), window =>
                {
                    // The constructor cleared table 4, so this list is empty. Escape closes it.
                    Assert.Empty(Ui.Field<DataTable>(window, "dataTable1").Rows);
                    PressEscape(window);
                    return true;
                }));
                // Adds SCALE_UNIT 4 so the second list has exactly one row.
                AddRow(fixture.Terminal, 4, "4", "SCALE_UNIT");

                EquipmentModuleTable list = null;
                string opened = null;
                int pages = 0;
                Assert.Equal(new[] { "EquipmentModuleTable" }, Ui.Run(() => Ui.Field<MenuItem>(form, "menuItem_View_EML").PerformClick(), window =>
                {
                    list = (EquipmentModuleTable)window;
                    // Windows opened from the list are answered here; the list itself is left alone.
                    Ui.Run(() => ClickRow(list, 0), dialog =>
                    {
                        // The page opened from row 0 is module 4. Its node is set to 9 and saved
                        // inside this callback, and the grid later shows the 9.
                        if (dialog is ScaleEM)
                        {
                            opened = Ui.Find<MainIDComboBox>(dialog, "MainIDComboBox").Text;
                            Ui.Type(Ui.Find<SmartTextBox>(dialog, "NodeTextBox"), "9");
                            Assert.Empty(Save((BaseForm)dialog));
                        }
                        return dialog == list;
                    });
                    // Print and Escape run after the nested Run returns, still inside the list's
                    // callback.
                    pages = Print(list);
                    PressEscape(list);
                    return true;
                }));
                Assert.Equal("4", opened);
                Assert.Equal(1, pages);
                Assert.False(list.Visible);
                // The grid shows the module as the page saved it from the list.
                Assert.Equal("9", Cell(form, 4, 4).Text);
            }
            finally
            {
                // Restored even on failure, because the fixture's terminal is shared by the class.
                fixture.Terminal["nc0124"] = "1";
                CloseMainWindow(form);
            }
        }

        /// <summary>
        /// Adds a PLC_BRIDGE_SLOT row with the terminal in Data2 and the slot in Data3, and returns
        /// it so a test can read what a later save wrote into it.
        /// </summary>
        private DataRow Bridge(string id, string terminal, string slot)
        {
            DataRow bridge = AddRow(fixture.Terminal, 4, id, "PLC_BRIDGE_SLOT");
            bridge["Data2"] = terminal;
            bridge["Data3"] = slot;
            return bridge;
        }

        /// <summary>
        /// Fills a new page as a user does (ID, description, node, device, control modules 11, 12,
        /// ... in the given boxes, bridge terminal and its first free slot) and saves it.
        /// </summary>
        private static void Create(BaseForm page, string id, string[] boxes, int bridgeTerminal)
        {
            // The flags are cleared just before Save so the caller's assertions reflect this save
            // only. For example, id 1 gives description EM 1, node 21, device 71 and, for ScaleEM,
            // control modules 11 to 14.
            page.Show();
            Ui.Type(Ui.Find<MainIDComboBox>(page, "MainIDComboBox"), id);
            Ui.Type(Ui.Find<SmartTextBox>(page, "DescriptionTextBox"), "EM " + id);
            Ui.Type(Ui.Find<SmartTextBox>(page, "NodeTextBox"), "2" + id);
            Ui.Type(Ui.Find<SmartTextBox>(page, "DeviceTextBox"), "7" + id);
            for (int i = 0; i < boxes.Length; i++)
                Ui.Type(Ui.Find<RefIDComboBox>(page, boxes[i]), (11 + i).ToString());
            Ui.Choose(Ui.Find<BridgeTerminalComboBox>(page, "BridgeTerminalComboBox"), bridgeTerminal);
            Ui.Choose(Ui.Find<BridgeSlotComboBox>(page, "BridgeSlotComboBox"), 0);
            Form1.CM_or_EM_Changed = Form1.DYNAMIC_WEIGHING_Changed = Form1.EquipmentTableChanged = false;
            Assert.Empty(Save(page));
            page.Close();
        }
    }
}
