/*
 * Drives the main window through its menus, buttons and equipment grid, and checks what each
 * action shows, writes to files or sends to the terminal. Each test builds its own window and
 * closes it in finally. The shared TerminalFixture holds the terminal's tables and trigger list,
 * which the grid, disconnect and disposal tests clear before filling. The language, working folder
 * and PATH are process-wide, so the tests that change them put them back. OpenedHelp and AddRow
 * are helpers for the help and grid tests.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Qi_PC_Tool.Tests
{
    /// <summary>
    /// The main window's own jobs: start, address list, language, About and the grid's clicks.
    /// </summary>
    public class MainWindowTests : IClassFixture<TerminalFixture>
    {
        private readonly TerminalFixture fixture;

        public MainWindowTests(TerminalFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void StartShowsMenusAndTheEquipmentGridInTheCurrentLanguage()
        {
            Form1 form = Ui.MainWindow();
            try
            {
                Assert.Equal("3792:0", form.Text);
                Assert.Equal("3800:0", form.Menu.MenuItems[0].Text);
                Assert.Equal(7, form.Menu.MenuItems.Count);
                Panel grid = Ui.Find<Panel>(form, "panel1");
                // The grid panel holds 1980 buttons, and both a button and a label far out in it
                // exist right after start.
                Assert.Equal(1980, grid.Controls.OfType<Button>().Count());
                Assert.NotNull(Ui.Find<Button>(form, "button_198_10"));
                Assert.Equal("3363:0", Ui.Find<Label>(form, "label_198_1").Text);
                Assert.Equal("", Ui.Find<ComboBox>(form, "cbIP").Text);
                // The About item must produce exactly one entry, the About window, and nothing
                // else.
                Assert.Equal("About", Ui.Run(() => Ui.Field<MenuItem>(form, "menuItem_Help_About").PerformClick()).Single());
            }
            finally
            {
                Ui.Close(form);
            }
        }

        [Fact]
        public void AddressListIsValidatedAndKeptInTheSettingsFile()
        {
            Form1 form = Ui.MainWindow();
            // The address list persists in a file named after the executable with ".Settings"
            // appended.
            string settings = Application.ExecutablePath + ".Settings";
            ComboBox address = Ui.Find<ComboBox>(form, "cbIP");
            Button add = Ui.Find<Button>(form, "btnAddIP");
            Button delete = Ui.Find<Button>(form, "btnDeleteIP");
            try
            {
                // An address with three parts and one with a part above 255 are both refused with
                // the same single message, and nothing is written to the file.
                address.Text = "10.0.0";
                Assert.Equal(new[] { "1383:0" }, Ui.Run(() => add.PerformClick()));
                address.Text = "10.0.0.256";
                Assert.Equal(new[] { "1383:0" }, Ui.Run(() => add.PerformClick()));
                Assert.False(File.Exists(settings));

                address.Text = "10.0.0.7";
                Assert.Empty(Ui.Run(() => add.PerformClick()));
                address.Text = " 10.0.0.8 ";
                Assert.Empty(Ui.Run(() => add.PerformClick()));
                // Read here so the next step can prove that a refused duplicate leaves the file
                // byte for byte unchanged.
                string written = File.ReadAllText(settings);
                address.Text = "10.0.0.7";
                Assert.Equal(new[] { "3820:0" }, Ui.Run(() => add.PerformClick()));
                Assert.Equal(written, File.ReadAllText(settings));
                Assert.Equal(new object[] { "10.0.0.7", "10.0.0.8" }, address.Items.Cast<object>());

                address.Text = "10.0.0.9";
                // Deleting an address that is not in the list gives a message; deleting one that
                // is in the list is silent and removes it.
                Assert.Equal(new[] { "3821:0" }, Ui.Run(() => delete.PerformClick()));
                address.Text = "10.0.0.7";
                Assert.Empty(Ui.Run(() => delete.PerformClick()));
                Assert.Equal(new object[] { "10.0.0.8" }, address.Items.Cast<object>());
            }
            finally
            {
                Ui.Close(form);
            }
            // A fresh window must read the list back from the file, showing only the address left
            // after the delete.
            form = Ui.StartMainWindow();
            try
            {
                Assert.Equal(new object[] { "10.0.0.8" }, Ui.Find<ComboBox>(form, "cbIP").Items.Cast<object>());
            }
            finally
            {
                Ui.Close(form);
            }
        }

        [Fact]
        public void LanguageChosenFromTheMenuIsSavedAndStartsTheNextWindow()
        {
            Form1 form = Ui.MainWindow();
            try
            {
                // In English, Help opens the page without a language suffix, at the Home bookmark.
                Assert.Equal("help.htm#Home", OpenedHelp(form));
                Ui.Field<MenuItem>(form, "menuItem_Lang_German").PerformClick();
                // After the German menu item, help, the title and the labels switch to their
                // German results at once.
                Assert.Equal("help_German.htm#Home", OpenedHelp(form));
                Assert.Equal("3792:2", form.Text);
                Assert.Equal("3363:2", Ui.Find<Label>(form, "label_20_1").Text);
                Ui.Close(form);
                // The static language is reset to English, so the new window can only show German
                // if it read the saved choice.
                Language.currentLanguage = Language.lang.ENGLISH;

                form = Ui.StartMainWindow();
                Assert.Equal(Language.lang.GERMAN, Language.currentLanguage);
                Assert.True(Ui.Field<MenuItem>(form, "menuItem_Lang_German").Checked);
                Assert.False(Ui.Field<MenuItem>(form, "menuItem_Lang_English").Checked);
                Assert.Equal("3800:2", form.Menu.MenuItems[0].Text);
            }
            finally
            {
                Ui.Close(form);
                // Restored even on failure, because the language is static and other tests expect
                // English.
                Language.currentLanguage = Language.lang.ENGLISH;
            }
        }

        [Fact]
        public void GridOpensTheEquipmentPageFromTheNodeRowAndTheControlModuleFromRowEight()
        {
            // Tables 4 and 5 are emptied so the grid holds only the rows this test adds.
            fixture.Terminal.Table(4).Rows.Clear();
            fixture.Terminal.Table(5).Rows.Clear();
            Form1 form = Ui.MainWindow();
            try
            {
                Ui.Connect(form);
                AddRow(5, "2", "SCALE_CONTROL");
                AddRow(5, "15", "SCALE_CONTROL");
                // Unit 3 points at control module 2 through data2 and at module 15 through data13;
                // unlike the modules, the unit row is inserted only after these fields are set.
                DatabaseRow unit = AddRow(4, "3", "SCALE_UNIT");
                unit[DatabaseRow.StandardColumn.data2] = "2";
                unit[DatabaseRow.StandardColumn.data13] = "15";
                Assert.True(unit.InsertStandardRow(4));
                string folder = Environment.CurrentDirectory;
                // The grid is loaded from a working folder other than the program's. The old
                // folder is restored in finally, even if loading throws.
                Environment.CurrentDirectory = Path.GetTempPath();
                try
                {
                    form.Load_Grid_Data();
                }
                finally
                {
                    Environment.CurrentDirectory = folder;
                }

                // Column 3 is the unit's short ID. Row 4 shows the data2 module ID and row 8 the
                // data13 one, and each click opens a different page type.
                Button node = Ui.Find<Button>(form, "button_3_4");
                Button manualOut = Ui.Find<Button>(form, "button_3_8");
                Assert.Equal("2", node.Text);
                Assert.Equal("15", manualOut.Text);
                Assert.Equal(new[] { "ScaleEM" }, Ui.Run(() => node.PerformClick()));
                Assert.Equal(new[] { "ScaleCM" }, Ui.Run(() => manualOut.PerformClick()));
            }
            finally
            {
                Ui.Close(form);
            }
        }

        [Fact]
        public void DisconnectOffersToSynchronizeChangedTablesAndExitCloses()
        {
            // Emptied so the assertion below sees only the triggers this disconnect sends.
            fixture.Terminal.Triggers.Clear();
            Form1 form = Ui.MainWindow();
            try
            {
                Ui.Connect(form);
                // With this flag set, Disconnect shows one combined question, sends one trigger
                // and clears the flag again.
                Form1.CM_or_EM_Changed = true;
                Assert.Equal(new[] { "3814:0 3815:0\n3830:0 2196:0" }, Ui.Run(() => Ui.Find<Button>(form, "btnDisconnect").PerformClick()));
                Assert.Equal(new[] { "xg0101" }, fixture.Terminal.Triggers);
                Assert.False(Form1.CM_or_EM_Changed);
                Assert.Empty(Ui.Run(() => Ui.Field<MenuItem>(form, "menuItem_File_Exit").PerformClick()));
                // Exit closes the window without a message; pumping lets the close finish before
                // the disposed check.
                Ui.Pump(200);
                Assert.True(form.IsDisposed);
            }
            finally
            {
                Ui.Close(form);
            }
        }

        [Fact]
        public void ClosedListsAndPagesAreDisposedSoCollectingThemLeavesTheWindowWorking()
        {
            // The control module list will then hold only module 2, so row 0 is that module.
            fixture.Terminal.Table(5).Rows.Clear();
            Form1 form = Ui.MainWindow();
            List<Form> dialogs = new List<Form>();
            try
            {
                Ui.Connect(form);
                AddRow(5, "2", "SCALE_CONTROL");
                Ui.Run(() => Ui.Field<MenuItem>(form, "menuItem_View_CML").PerformClick(), list =>
                {
                    Ui.Run(() => PageTestSupport.ClickRow(list, 0), page =>
                    {
                        dialogs.Add(page);
                        return page == list;
                    });
                    PageTestSupport.PressEscape(list);
                    return true;
                });
                Ui.Run(() => Ui.Field<MenuItem>(form, "menuItem_MP_MP").PerformClick(), page =>
                {
                    dialogs.Add(page);
                    return false;
                });
                // The list, the module page opened from it, and the Material Path page must all be
                // recorded, in this order.
                Assert.Equal(new[] { "ControlModuleTable", "ScaleCM", "MaterialPath" }, dialogs.Select(dialog => dialog.GetType().Name));
                // Under Mono the finalizer of a form left undisposed may lay out a closed form.
                Assert.True(dialogs.All(dialog => dialog.IsDisposed));
                // The references are dropped so the collector can reclaim the closed forms. Two
                // collect-and-wait rounds also reclaim objects that became unreachable only after
                // the first round's finalizers ran.
                dialogs.Clear();
                for (int i = 0; i < 2; i++)
                {
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                }
                // The main window must still open About after the closed forms are reclaimed.
                Assert.Equal(new[] { "About" }, Ui.Run(() => Ui.Field<MenuItem>(form, "menuItem_Help_About").PerformClick()));
            }
            finally
            {
                Ui.Close(form);
            }
        }

        /// <summary>
        /// Help > General with a browser on PATH that writes down what it was given; returns the
        /// page's name and bookmark once the page is seen to stand in the program's folder.
        /// </summary>
        private static string OpenedHelp(Form1 form)
        {
            // A script named IExplore.exe is written into a temporary folder that is put first on
            // PATH, so the help command runs it instead of a browser.
            string folder = Path.Combine(Path.GetTempPath(), "help-browser");
            string opened = Path.Combine(folder, "opened");
            Directory.CreateDirectory(folder);
            File.Delete(opened);
            // The script writes its arguments to a side file and then renames it, so the polling
            // loop never reads a half-written result.
            File.WriteAllText(Path.Combine(folder, "IExplore.exe"), "#!/bin/sh\necho \"$*\" > " + opened + ".new && mv " + opened + ".new " + opened + "\n");
            Process.Start("chmod", "+x " + Path.Combine(folder, "IExplore.exe")).WaitForExit();
            string path = Environment.GetEnvironmentVariable("PATH");
            string workingFolder = Environment.CurrentDirectory;
            // The colon separator and the chmod above assume a Unix-style PATH and file
            // permissions.
            Environment.SetEnvironmentVariable("PATH", folder + ":" + path);
            // Help is asked for from another working folder than the program's.
            Environment.CurrentDirectory = folder;
            try
            {
                Ui.Field<MenuItem>(form, "menuItem_Help_General").PerformClick();
                // Polls up to 100 times at 50 ms, about 5 seconds, for the script to run.
                for (int i = 0; i < 100 && !File.Exists(opened); i++)
                    Ui.Pump(50);
            }
            finally
            {
                Environment.SetEnvironmentVariable("PATH", path);
                Environment.CurrentDirectory = workingFolder;
            }
            // The argument splits at '#' into the page path and its bookmark, for example
            // "…/help.htm" and "Home".
            string[] page = File.ReadAllText(opened).Trim().Split('#');
            Assert.True(File.Exists(page[0]), page[0]);
            // The page must lie beside the program's assembly, even though help was asked for from
            // another working folder.
            Assert.Equal(Path.GetDirectoryName(typeof(Form1).Assembly.Location), Path.GetDirectoryName(page[0]));
            return Path.GetFileName(page[0]) + "#" + page[1];
        }

        /// <summary>A row of the given type; control modules are stored at once.</summary>
        private static DatabaseRow AddRow(int table, string shortID, string type)
        {
            DatabaseRow row = new DatabaseRow();
            row.shortID = shortID;
            row[DatabaseRow.StandardColumn.data1] = type;
            // Control module rows (table 5) are inserted right away. Rows for other tables are
            // returned unsaved, so the caller can fill their fields before inserting them.
            if (table == 5)
                Assert.True(row.InsertStandardRow(5));
            return row;
        }
    }
}
