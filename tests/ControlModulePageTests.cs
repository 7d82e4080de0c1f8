/*
 * Drives the ScaleCM, FlowMeterCM and OperatorActionsCM pages as a user would, against the
 * ConnectedFixture's terminal. It checks what reaches the terminal's table 5, Form1's static
 * change flags and the ControlModuleTable list. Helpers open a page with Show, type or pick
 * through Ui, and press buttons inside Ui.Run. Ui.Run returns a list of what popped up, so an
 * empty list means the action raised no message. Records are seeded through DatabaseRow.Save(5)
 * and read back straight from the terminal's table. Static state such as the flags,
 * BaseForm.master and terminal keys is reset or restored by each test that relies on it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Qi_PC_Tool.Tests
{
    /// <summary>
    /// The control module pages and the BaseForm / SmartControls rules they run on, driven as a
    /// user does against the terminal stand-in. Each test uses its own IDs.
    /// </summary>
    public class ControlModulePageTests : IClassFixture<ConnectedFixture>
    {
        private readonly ConnectedFixture fixture;

        public ControlModulePageTests(ConnectedFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void EachPageCreatesARecordThatTheListShowsAndThePageReopens()
        {
            // The flags are static and keep their values between pages. They are cleared before
            // each save so every assertion reflects that one page. A scale sets CM_or_EM_Changed,
            // a flow meter sets DYNAMIC_WEIGHING_Changed, and both set EquipmentTableChanged.
            ClearFlags();
            ScaleCM scale = Open(new ScaleCM());
            NewRecord(scale, "101", "Scale one");
            Pick(scale, "FineFeedSourceComboBox", Language.getString(3360));
            Pick(scale, "SelectorOutputComboBox", "0.2.3");
            Pick(scale, "FastFeedTypeComboBox", Language.getString(235));
            Pick(scale, "FastFeedOutputComboBox", "0.1.2");
            Assert.Empty(Click(scale, "buttonSave"));
            Assert.True(Form1.EquipmentTableChanged && Form1.CM_or_EM_Changed && !Form1.DYNAMIC_WEIGHING_Changed);

            ClearFlags();
            FlowMeterCM meter = Open(new FlowMeterCM());
            NewRecord(meter, "102", "Meter one");
            Pick(meter, "FastFeedTypeComboBox", Language.getString(798));
            Pick(meter, "FastFeedOutputComboBox", "0.3.1");
            Pick(meter, "ManualWeighInputComboBox", "0.4.4");
            Assert.Empty(Click(meter, "buttonSave"));
            Assert.True(Form1.EquipmentTableChanged && Form1.DYNAMIC_WEIGHING_Changed && !Form1.CM_or_EM_Changed);

            ClearFlags();
            OperatorActionsCM actions = Open(new OperatorActionsCM());
            // The description holds quotes and a comma, to show it is stored and listed back
            // unchanged.
            NewRecord(actions, "103", "Add \"A\", \"B\"");
            Pick(actions, "HandAddAckInputComboBox", "0.5.1");
            Assert.Empty(Click(actions, "buttonSave"));
            Assert.True(Form1.EquipmentTableChanged && Form1.CM_or_EM_Changed);
            Close(scale, meter, actions);

            // Building a ControlModuleTable fills dataTable1 from the terminal. The window is
            // disposed at once and Common.FormStack cleared, because only the table is read and
            // the list must not stay on the stack.
            ControlModuleTable table = new ControlModuleTable();
            DataTable list = Ui.Field<DataTable>(table, "dataTable1");
            table.Dispose();
            Common.FormStack.Clear();
            // Each list row holds the Number as a short, the description and a type text, then one
            // column per page field. Fields a page did not fill are empty strings, so the three
            // records fill different columns.
            Assert.Equal(new object[] { (short)101, "Scale one", Language.getString(603), Language.getString(235), "0.1.2", Language.getString(3360), "", "0.2.3", "", "" }, ListRow(list, 101));
            Assert.Equal(new object[] { (short)102, "Meter one", Language.getString(3158), Language.getString(798), "0.3.1", "", "", "", "0.4.4", "" }, ListRow(list, 102));
            Assert.Equal(new object[] { (short)103, "Add \"A\", \"B\"", Language.getString(3781), "", "", "", "", "", "", "0.5.1" }, ListRow(list, 103));

            // Reopening by ID loads the stored values. The scale's fine feed output was never
            // picked, so its box shows Language.getString(23).
            scale = Open(new ScaleCM("101"));
            Assert.Equal(new[] { "Scale one", Language.getString(3360), Language.getString(23), "0.2.3", Language.getString(235), "0.1.2" },
                Texts(scale, "DescriptionTextBox", "FineFeedSourceComboBox", "FineFeedOutputComboBox", "SelectorOutputComboBox", "FastFeedTypeComboBox", "FastFeedOutputComboBox"));
            meter = Open(new FlowMeterCM("102"));
            Assert.Equal(new[] { "Meter one", Language.getString(798), "0.3.1", "0.4.4" },
                Texts(meter, "DescriptionTextBox", "FastFeedTypeComboBox", "FastFeedOutputComboBox", "ManualWeighInputComboBox"));
            actions = Open(new OperatorActionsCM("103"));
            Assert.Equal(new[] { "Add \"A\", \"B\"", "0.5.1" }, Texts(actions, "DescriptionTextBox", "HandAddAckInputComboBox"));
            // Save is enabled on a reopened existing record even before any edit.
            Assert.True(Ui.Find<Button>(actions, "buttonSave").Enabled);
            Close(scale, meter, actions);
        }

        [Fact]
        public void SavingAnEditWritesOnlyTheEditedSlotAndDeleteRemovesTheRecord()
        {
            // Seeds data2, data4, data8 and data10, then snapshots the terminal row before the
            // page edits it.
            Seed("111", "SCALE_CONTROL", "Mixer", "data2", "kept", "data4", "0.1.1", "data8", "0.2.2", "data10", "Independent");
            object[] before = StandInRow("111").ItemArray;
            ScaleCM page = Open(new ScaleCM("111"));
            Pick(page, "FastFeedOutputComboBox", "0.3.3");
            ClearFlags();
            Assert.Empty(Click(page, "buttonSave"));
            object[] after = StandInRow("111").ItemArray;
            DataColumnCollection columns = fixture.Terminal.Table(5).Columns;
            // A column-by-column comparison shows that Save rewrote only Data8, the column behind
            // FastFeedOutputComboBox, and left every other slot as seeded.
            Assert.Equal(new[] { "Data8" }, Enumerable.Range(0, before.Length).Where(i => !before[i].Equals(after[i])).Select(i => columns[i].ColumnName));
            Assert.Equal("0.3.3", after[columns.IndexOf("Data8")]);
            Assert.True(Form1.EquipmentTableChanged && Form1.CM_or_EM_Changed);

            // Delete removes the terminal row and also drops 111 from the page's own ID drop-down.
            Assert.Empty(Click(page, "buttonDelete"));
            Assert.Null(StandInRow("111"));
            Assert.DoesNotContain("111", Ui.Find<MainIDComboBox>(page, "MainIDComboBox").Items.Cast<string>());
            Close(page);
        }

        [Fact]
        public void MainIdRejectsOutOfRangeAndClashingIdsAndLoadsAnExistingOne()
        {
            // 205 exists as a FLOW_METER record, so the scale page refuses it. 206 is a scale
            // record and loads.
            Seed("205", "FLOW_METER", "Meter");
            Seed("206", "SCALE_CONTROL", "Scale", "data10", "Concurrent");
            ScaleCM page = Open(new ScaleCM());
            MainIDComboBox id = Ui.Find<MainIDComboBox>(page, "MainIDComboBox");
            ValueComboBox fastFeed = Ui.Find<ValueComboBox>(page, "FastFeedTypeComboBox");
            Button save = Ui.Find<Button>(page, "buttonSave");

            // A fast feed type is picked first so the refusal can be seen resetting the page: the
            // box returns to index 0 and changesMade to 0.
            Pick(page, "FastFeedTypeComboBox", Language.getString(235));
            // 1000 is above the allowed range and gives one message built from
            // Language.getString(1378) and the range 1 - 999.
            Assert.Equal(new[] { Language.getString(1378) + " 1 - 999" }, Ui.Run(() => Ui.Type(id, "1000")));
            Assert.Equal(0, fastFeed.SelectedIndex);
            Assert.Equal(0, page.changesMade);
            // An ID held by a record of another type gives one message, leaves mainChoice empty
            // and keeps Save disabled.
            Assert.Equal(new[] { Language.getString(1458) }, Ui.Run(() => Ui.Type(id, "205")));
            Assert.Equal("", page.mainChoice);
            Assert.False(save.Enabled);

            // The trailing space is accepted and trimmed from mainChoice, and the stored
            // description and fast feed type appear in their boxes.
            Assert.Empty(Ui.Run(() => Ui.Type(id, "206 ")));
            Assert.Equal("206", page.mainChoice);
            Assert.Equal(new[] { "Scale", Language.getString(798) }, Texts(page, "DescriptionTextBox", "FastFeedTypeComboBox"));
            Assert.True(save.Enabled);
            Close(page);
        }

        [Fact]
        public void SaveNeedsMasterAndANewIdNeedsAChangedField()
        {
            // 215 is seeded here for the no-master half of the test below.
            Seed("215", "OPERATOR_ACTION", "Hand add", "data6", "0.1.1");
            OperatorActionsCM page = Open(new OperatorActionsCM());
            Button save = Ui.Find<Button>(page, "buttonSave");
            // A new ID with no field changed leaves Save disabled. The first field picked enables
            // it.
            NewRecord(page, "216", "");
            Assert.False(save.Enabled);
            Pick(page, "HandAddAckInputComboBox", "0.2.2");
            Assert.True(save.Enabled);
            Close(page);

            // BaseForm.master is static, so it is set false only inside this try and set back to
            // true in finally for the other tests.
            BaseForm.master = false;
            try
            {
                page = Open(new OperatorActionsCM("215"));
                // Without master an edit can still be made, but Delete is disabled and Save leaves
                // Data6 at the seeded 0.1.1.
                Pick(page, "HandAddAckInputComboBox", "0.3.3");
                Assert.False(Ui.Find<Button>(page, "buttonDelete").Enabled);
                Click(page, "buttonSave");
                Assert.Equal("0.1.1", StandInRow("215")["Data6"]);
                Close(page);
            }
            finally
            {
                BaseForm.master = true;
            }
        }

        [Fact]
        public void TextRangeAndOutputBoxRules()
        {
            ScaleCM page = Open(new ScaleCM());
            NewRecord(page, "226", "");
            SmartTextBox number = Ui.Find<SmartTextBox>(page, "DescriptionTextBox");
            // The description box is made numeric here. With range 0 to 5 and 2 decimals, the
            // message shows the range as 0.00 - 5.00. Out-of-range and non-numeric input give that
            // message, and three decimals gives Language.getString(1379) instead.
            number.Set_NUMERIC_RANGE(0, 5, 2);
            string range = Language.getString(1378) + " 0.00 - 5.00";
            Assert.Equal(new[] { range }, Ui.Run(() => Ui.Type(number, "6")));
            Assert.Equal(new[] { range }, Ui.Run(() => Ui.Type(number, "abc")));
            Assert.Equal(new[] { Language.getString(1379) }, Ui.Run(() => Ui.Type(number, "1.234")));
            Assert.Empty(Ui.Run(() => Ui.Type(number, "2.5")));
            // With 0 decimals even 3. counts as too many decimals. A plain 3 is typed afterwards
            // so the box is left valid.
            number.Set_NUMERIC_RANGE(0, 5, 0);
            Assert.Equal(new[] { Language.getString(1379) }, Ui.Run(() => Ui.Type(number, "3.")));
            Ui.Type(number, "3");

            OutputComboBox output = Ui.Find<OutputComboBox>(page, "FastFeedOutputComboBox");
            // GetDisplayString passes an address such as 0.4.2 through unchanged, shows
            // Language.getString(23) for an empty value, and gives an empty string for SCLBRD.
            Assert.Equal(new[] { "0.4.2", Language.getString(23), "" }, new[] { output.GetDisplayString("0.4.2"), output.GetDisplayString(""), output.GetDisplayString("SCLBRD") });
            Close(page);
        }

        [Fact]
        public void MainWindowOpensThePageAndTheListThatOpensPrintsAndCloses()
        {
            Seed("231", "SCALE_CONTROL", "Listed");
            Seed("232", "OPERATOR_ACTION", "Listed too");
            // Set to 0 for this test only and back to 1 in finally, since the fixture's terminal
            // is shared.
            fixture.Terminal["nc0124"] = "0";
            Form1 form = Ui.MainWindow();
            try
            {
                Ui.Connect(form);
                Assert.Contains("ScaleCM", Ui.Run(() => Ui.Field<MenuItem>(form, "menuItem_CM_Scale").PerformClick()));

                ControlModuleTable list = null;
                string opened = null;
                Exception failure = null;
                int pages = 0;
                // The callback sees each window as it opens. ScaleCM records its ID and returns
                // false, a DialogForm returns true, and other non-list windows return false. For
                // the list, the work is queued with BeginInvoke so it runs inside the list's own
                // message loop.
                List<string> seen = Ui.Run(() => Ui.Field<MenuItem>(form, "menuItem_View_CML").PerformClick(), window =>
                {
                    if (window is ScaleCM)
                    {
                        opened = Ui.Find<MainIDComboBox>(window, "MainIDComboBox").Text;
                        return false;
                    }
                    if (!(window is ControlModuleTable))
                        return window.GetType().Name == "DialogForm";
                    // The list's own dialogs open from its message loop, where they are answered.
                    list = (ControlModuleTable)window;
                    list.BeginInvoke((MethodInvoker)delegate
                    {
                        try
                        {
                            DataView rows = Ui.Field<DataTable>(list, "dataTable1").DefaultView;
                            // Single fails unless exactly one view row has Number 231, so a
                            // missing or duplicated seed shows up here.
                            PageTestSupport.ClickRow(list, Enumerable.Range(0, rows.Count).Single(i => (short)rows[i]["Number"] == 231));
                            // An exception thrown inside the queued delegate would not reach the
                            // test, so it is kept in failure and asserted afterwards.
                            pages = PageTestSupport.Print(list);
                        }
                        catch (Exception e)
                        {
                            failure = e;
                        }
                        // Escape is pressed even after a failure, so the list is closed either
                        // way.
                        PageTestSupport.PressEscape(list);
                    });
                    return true;
                });
                Assert.Null(failure);
                // Windows appear in this order: the list, the page opened from the clicked row,
                // then a DialogForm.
                Assert.Equal(new[] { "ControlModuleTable", "ScaleCM", "DialogForm" }, seen);
                Assert.Equal("231", opened);
                Assert.Equal(1, pages);
                Assert.False(list.Visible);
            }
            finally
            {
                fixture.Terminal["nc0124"] = "1";
                PageTestSupport.CloseMainWindow(form);
            }
        }

        /// <summary>
        /// Returns the page typed as it was passed, so a test can open it and keep a typed
        /// reference in one step.
        /// </summary>
        private static T Open<T>(T page) where T : BaseForm
        {
            page.Show();
            return page;
        }

        private static void Close(params BaseForm[] pages)
        {
            foreach (BaseForm page in pages)
            {
                // Each page is closed and disposed, so a page reopened later in the same test is a
                // new instance.
                page.Close();
                page.Dispose();
            }
        }

        private static void ClearFlags()
        {
            Form1.EquipmentTableChanged = false;
            Form1.CM_or_EM_Changed = false;
            Form1.DYNAMIC_WEIGHING_Changed = false;
        }

        /// <summary>Types a new ID and a description.</summary>
        private static void NewRecord(BaseForm page, string id, string description)
        {
            // Typing the ID must raise no message. An empty description is left untyped, so that
            // box records no change.
            Assert.Empty(Ui.Run(() => Ui.Type(Ui.Find<MainIDComboBox>(page, "MainIDComboBox"), id)));
            if (description != "")
                Ui.Type(Ui.Find<SmartTextBox>(page, "DescriptionTextBox"), description);
        }

        /// <summary>Chooses the item with the given text in a page's drop-down.</summary>
        private static void Pick(BaseForm page, string name, string text)
        {
            // IndexOf gives -1 when the text is not in the box, and that value is passed to Choose
            // as it is.
            ComboBox box = Ui.Find<ComboBox>(page, name);
            Ui.Choose(box, box.Items.IndexOf(text));
        }

        private static List<string> Click(BaseForm page, string button)
        {
            return Ui.Run(() => Ui.Find<Button>(page, button).PerformClick());
        }

        private static string[] Texts(BaseForm page, params string[] names)
        {
            return names.Select(name => Ui.Find<Control>(page, name).Text).ToArray();
        }

        private static object[] ListRow(DataTable list, int number)
        {
            // Single fails unless exactly one list row has the number.
            return list.Select("Number = " + number).Single().ItemArray;
        }

        /// <summary>Stores a table 5 record through DatabaseRow; slots are name, value pairs.</summary>
        private static void Seed(string id, string type, string description, params string[] slots)
        {
            DatabaseRow row = new DatabaseRow();
            row.shortID = id;
            row.description = description;
            row[DatabaseRow.StandardColumn.data1] = type;
            // Slots come in name-value pairs. For example "data2", "kept", "data4", "0.1.1" sets
            // data2 to kept and data4 to 0.1.1. Each name is parsed as a StandardColumn member
            // name.
            for (int i = 0; i < slots.Length; i += 2)
                row[(DatabaseRow.StandardColumn)Enum.Parse(typeof(DatabaseRow.StandardColumn), slots[i])] = slots[i + 1];
            // Save(5) stores the record into table 5 directly, without opening a page.
            row.Save(5);
        }

        private DataRow StandInRow(string id)
        {
            // Returns null when no row has the short ID, which the delete assertion relies on. The
            // ID is quoted inside the filter text.
            return fixture.Terminal.Table(5).Select("shortID = '" + id + "'").SingleOrDefault();
        }
    }
}
