/*
 * Exercises the Material Path page by typing and choosing in its boxes, then checks the result in
 * table 6 of the connected terminal, in the Material Path List and in reopened pages. xUnit builds
 * a new instance for each test, so the constructor empties tables 4 and 6 before every test and
 * adds equipment modules 1 and 2 as the only choices. AddPath writes a path row straight into
 * table 6, with the source in Data4, the destination in Data3 and the feed type in Data2. ListRows
 * reads the list's rows as the user sees them.
 */
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using static Qi_PC_Tool.Tests.PageTestSupport;

namespace Qi_PC_Tool.Tests
{
    /// <summary>
    /// The Material Path page driven as a user does, seen in the terminal's table 6 and the
    /// Material Path List. Equipment modules 1 (scale unit) and 2 (flow meter) are its choices.
    /// </summary>
    public class MaterialPathPageTests : IClassFixture<ConnectedFixture>
    {
        private readonly ConnectedFixture fixture;

        public MaterialPathPageTests(ConnectedFixture fixture)
        {
            this.fixture = fixture;
            fixture.Terminal.Table(4).Rows.Clear();
            fixture.Terminal.Table(6).Rows.Clear();
            AddRow(fixture.Terminal, 4, "1", "SCALE_UNIT");
            AddRow(fixture.Terminal, 4, "2", "FLOW_METER");
        }

        [Fact]
        public void CreatedPathsShowInTheListWithInventoryAndTheFlowMeterFeedTexts()
        {
            MaterialPath page = Open(new MaterialPath());
            Ui.Type(Ui.Find<MainIDComboBox>(page, "MainIDComboBox"), "1");
            Ui.Type(Ui.Find<SmartTextBox>(page, "DescriptionTextBox"), "Path 1");
            Ui.Type(Ui.Find<RefIDComboBox>(page, "SourceComboBox"), "1");
            // Destination index 0 is the entry the list later shows as "3833:0", the same entry
            // reopened pages show with the value OUT_OF_CLUSTER.
            Ui.Choose(Ui.Find<RefIDComboBox>(page, "DestinationComboBox"), 0);
            Ui.Choose(Ui.Find<ValueComboBox>(page, "FeedTypeComboBox"), 2);
            // Cleared first, so the next assertion proves that saving is what sets it.
            Form1.MaterialPathTableChanged = false;
            Assert.Empty(Save(page));
            Assert.True(Form1.MaterialPathTableChanged);
            page.Close();

            page = Open(new MaterialPath());
            Ui.Type(Ui.Find<MainIDComboBox>(page, "MainIDComboBox"), "2");
            Ui.Type(Ui.Find<SmartTextBox>(page, "DescriptionTextBox"), "Path 2");
            Ui.Type(Ui.Find<RefIDComboBox>(page, "SourceComboBox"), "2");
            Ui.Type(Ui.Find<RefIDComboBox>(page, "DestinationComboBox"), "1");
            ValueComboBox feedType = Ui.Find<ValueComboBox>(page, "FeedTypeComboBox");
            // With the flow meter as source, the feed type box offers exactly three entries.
            // Choosing index 1 saves the entry that the reopened page shows as "3855:0".
            Assert.Equal(new[] { "3854:0", "3855:0", "3856:0" }, feedType.Items.Cast<string>());
            Ui.Choose(feedType, 1);
            Assert.Empty(Save(page));
            page.Close();
            page = Open(new MaterialPath("2"));
            Assert.Equal("3855:0", Ui.Find<ValueComboBox>(page, "FeedTypeComboBox").Text);
            page.Close();

            MaterialPathTable list = new MaterialPathTable();
            // Each list row is ID, description, source, then the destination and feed type as
            // displayed. Path 1 shows the out-of-cluster entry and path 2 shows destination module
            // 1.
            Assert.Equal(new[] { "1|Path 1|1|3833:0|3390:0", "2|Path 2|2|1|3855:0" }, ListRows(list));
            list.Dispose();
            Common.PopForm(list);
        }

        [Fact]
        public void ReopenedPathShowsItsValuesAndSavesAnEdit()
        {
            // The returned DataRow is the terminal's own row, so the assertion at the end sees
            // what the page saved into it.
            DataRow path = AddPath("5", "1", "OUT_OF_CLUSTER", "4");
            MaterialPath page = Open(new MaterialPath("5"));
            RefIDComboBox destination = Ui.Find<RefIDComboBox>(page, "DestinationComboBox");
            ValueComboBox feedType = Ui.Find<ValueComboBox>(page, "FeedTypeComboBox");
            Assert.Equal(new[] { "1", "OUT_OF_CLUSTER", "4" }, new[] { Ui.Find<RefIDComboBox>(page, "SourceComboBox").SelectedValue, destination.SelectedValue, feedType.SelectedValue });

            // Reloading the destination box gives three entries: the out-of-cluster entry and the
            // two equipment modules. Index 2 stores "2" as the destination.
            destination.LoadIDList(4, "SCALE_UNIT,STORAGE_SCALE,FLOW_METER", false, "3833:0", "OUT_OF_CLUSTER");
            Assert.Equal(3, destination.Items.Count);
            Ui.Choose(destination, 2);
            Ui.Choose(feedType, 7);
            Assert.Empty(Save(page));
            page.Close();
            // The source is untouched by the edit, while the destination and feed type take the
            // new choices.
            Assert.Equal(new[] { "1", "2", "7" }, new[] { (string)path["Data4"], (string)path["Data3"], (string)path["Data2"] });
        }

        [Fact]
        public void SourceLeftEmptyIsRefusedOnLeaveAndOnSave()
        {
            MaterialPath page = Open(new MaterialPath());
            Ui.Type(Ui.Find<MainIDComboBox>(page, "MainIDComboBox"), "3");
            Ui.Type(Ui.Find<SmartTextBox>(page, "DescriptionTextBox"), "Path 3");
            // Emptying the source is refused once when the box is left and again on Save, and
            // nothing reaches table 6.
            Assert.Equal(new[] { "727:0" }, Ui.Run(() => Ui.Type(Ui.Find<RefIDComboBox>(page, "SourceComboBox"), "")));
            Assert.Equal(new[] { "727:0" }, Save(page));
            page.Close();
            Assert.Equal(0, fixture.Terminal.Table(6).Rows.Count);
        }

        [Fact]
        public void MainWindowOpensThePageAndTheListWhichOpensReloadsAndPrints()
        {
            AddPath("1", "1", "2", "0");
            AddPath("2", "2", "1", "0");
            // This terminal value is set for this test only and set back to "1" in finally.
            fixture.Terminal["nc0124"] = "0";
            Form1 form = Ui.MainWindow();
            try
            {
                Ui.Connect(form);
                Assert.Contains("MaterialPath", Ui.Run(() => Ui.Field<MenuItem>(form, "menuItem_MP_MP").PerformClick()));

                MaterialPathTable list = null;
                string[] before = null, after = null, emptied = null;
                string opened = null;
                int pages = 0;
                Assert.Equal(new[] { "MaterialPathTable" }, Ui.Run(() => Ui.Field<MenuItem>(form, "menuItem_View_MPL").PerformClick(), window =>
                {
                    list = (MaterialPathTable)window;
                    before = ListRows(list);
                    // Windows opened from the list are answered here; the list itself is left alone.
                    Ui.Run(() => ClickRow(list, 0), dialog =>
                    {
                        if (dialog is MaterialPath)
                        {
                            Ui.Choose(Ui.Find<ValueComboBox>(dialog, "FeedTypeComboBox"), 1);
                            Assert.Empty(Save((MaterialPath)dialog));
                        }
                        return dialog == list;
                    });
                    after = ListRows(list);
                    // After the refill a click on the second row opens the second path.
                    Ui.Run(() => ClickRow(list, 1), dialog =>
                    {
                        if (dialog is MaterialPath)
                            opened = Ui.Find<MainIDComboBox>(dialog, "MainIDComboBox").Text;
                        return dialog == list;
                    });
                    // The printout of the two-row list fits on one page.
                    pages = Print(list);
                    // Deleting both paths from the list empties it; Tab in the clicked cell's box
                    // then has no cell to move to.
                    foreach (int row in new[] { 1, 0 })
                        Ui.Run(() => ClickRow(list, row), dialog =>
                        {
                            if (dialog is MaterialPath)
                                Ui.Find<Button>(dialog, "buttonDelete").PerformClick();
                            return dialog == list;
                        });
                    emptied = ListRows(list);
                    PressKey(list, Keys.Tab);
                    PressEscape(list);
                    return true;
                }));
                Assert.Empty(emptied);
                // Choosing feed type index 1 for path 1 changes its displayed text after the list
                // refills, and the second row still opens path 2.
                Assert.Equal(new[] { "1||1|2|3388:0", "2||2|1|208:0" }, before);
                Assert.Equal(new[] { "1||1|2|3389:0", "2||2|1|208:0" }, after);
                Assert.Equal("2", opened);
                Assert.Equal(1, pages);
                // Escape hides the list once its rows are deleted and Tab has found no cell to
                // move to.
                Assert.False(list.Visible);
            }
            finally
            {
                fixture.Terminal["nc0124"] = "1";
                CloseMainWindow(form);
            }
        }

        /// <summary>
        /// Shows the page and returns it, so a test can construct and open a page in one
        /// expression.
        /// </summary>
        private static MaterialPath Open(MaterialPath page)
        {
            page.Show();
            return page;
        }

        private DataRow AddPath(string id, string source, string destination, string feedType)
        {
            DataRow path = AddRow(fixture.Terminal, 6, id, "QI_SETUP");
            path["Data4"] = source;
            path["Data3"] = destination;
            path["Data2"] = feedType;
            return path;
        }

        private static string[] ListRows(MaterialPathTable list)
        {
            // Reads the table's default view, so rows come in the view's order. Each row's cells
            // are joined with '|' into one string, as in "1|Path 1|1|3833:0|3390:0".
            return Ui.Field<DataTable>(list, "dataTable1").DefaultView.Cast<DataRowView>().Select(row => string.Join("|", row.Row.ItemArray)).ToArray();
        }
    }
}
